/*
 * Draws a level marker on the UI layer that follows a world Target. OnEnable fills in the level
 * number, the locked or unlocked state and the earned stars from the player config. Init attaches
 * the marker to its target and cameras, and LateUpdate projects the target every frame, hiding the
 * marker when the target is not in front of the camera. Clicking an unlocked marker stores that
 * level as the selected one and tells the menu state machine to hide level selection.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;

public class LevelHUD : MonoBehaviour {
	public int LevelId = 1;
	public Transform cTransform { get; set; }

	public Transform Target;

	public Camera gameCamera;
	public Camera uiCamera;

	public GameObject imgContainer;
	public Vector3 targetOffset;
	public Vector3 hudOffset;

	public TextMeshPro LevelNr;
	public GameObject LockedGrp;
	public GameObject UnLockedGrp;
	public GameObject Star1;
	public GameObject Star2;
	public GameObject Star3;

	public float followSpeed = 10f;


	void Awake()
	{
		cTransform = GetComponent<Transform> ();
		// Because the marker starts hidden, its first visible LateUpdate snaps it into place
		// instead of sliding it in.
		imgContainer.SetActive (false);
	}

	void OnEnable()
	{
		// Level 0 is labelled "T" instead of with its number.
		if(LevelId == 0)
		{
			LevelNr.text = "T";
		} else {
			LevelNr.text = LevelId.ToString ();
		}

		if(GlobalController.Instance.PlayerConf.IsLevelUnlocked(LevelId))
		{
			LockedGrp.SetActive(false);
			UnLockedGrp.SetActive(true);

			// All stars are cleared first, so the switch only has to turn stars on; a count of 0,
			// or anything above 3, shows no stars.
			Star1.SetActive(false);
			Star2.SetActive(false);
			Star3.SetActive(false);
			switch(GlobalController.Instance.PlayerConf.GetGainedStars(LevelId))
			{
				case 1:
					Star1.SetActive(true);
				break;
				case 2:
					Star1.SetActive(true);
					Star2.SetActive(true);
				break;
				case 3:
					Star1.SetActive(true);
					Star2.SetActive(true);
					Star3.SetActive(true);
					break;
			}
		}else{
			LockedGrp.SetActive(true);
			UnLockedGrp.SetActive(false);
		}

	}


	Vector3 pos;
	public void Init(Transform Target)
	{
		this.Target = Target;

		gameCamera = GameController.Instance.mainCamera;
		uiCamera = NGUITools.FindCameraForLayer (gameObject.layer);

		pos = gameCamera.WorldToViewportPoint(Target.position + targetOffset);
		pos.z = 0;
		// Unlike LateUpdate, this first placement does not add hudOffset.
		cTransform.position = uiCamera.ViewportToWorldPoint(pos);

		cTransform.localScale = Vector3.one;
	}

	/// <summary>
	/// Needs Target, gameCamera and uiCamera, which Init sets.
	/// </summary>
	void LateUpdate()
	{
		// A dot product of zero or less means the target is beside or behind the camera, so the
		// marker is hidden instead of being projected.
		float dotProduct = Vector3.Dot((Target.position - gameCamera.transform.position).normalized, gameCamera.transform.forward) ;
		if( dotProduct <= 0)
		{
			imgContainer.SetActive(false);
			return;
		}

		if(imgContainer.activeSelf)
		{
			pos = gameCamera.WorldToViewportPoint(Target.position + targetOffset);
			pos.z = 0;
			// Each frame the marker moves a fraction followSpeed * deltaTime of the remaining
			// distance, for example 10 * 0.02 = 0.2 at 50 fps, which smooths the follow.
			cTransform.position = Vector3.Lerp(cTransform.position, uiCamera.ViewportToWorldPoint(pos) + hudOffset, followSpeed * Time.deltaTime);

			return;
		}
		
		// When the marker becomes visible, it snaps straight to the target position before
		// showing, so it does not glide in from where it was hidden.
		pos = gameCamera.WorldToViewportPoint(Target.position + targetOffset);
		pos.z = 0;
		cTransform.position = uiCamera.ViewportToWorldPoint(pos) + hudOffset;
		
		imgContainer.SetActive(true);
	}

	public void LevelClick()
	{
		// Clicks on locked levels do nothing.
		if(GlobalController.Instance.PlayerConf.IsLevelUnlocked(LevelId))
		{
			GameController.Instance.MenuFSM.Fsm.GetFsmInt("menuId").Value = 3;
			GameController.Instance.MenuFSM.SendEvent("HideLevelSelectMenu");
			

			GameController.Instance.SelectedLevelId = (ObscuredInt)LevelId;
		}
	}



}
