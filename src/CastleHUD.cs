/*
 * Keeps a castle's HUD label pinned to its target on screen. Init projects the target through the
 * game camera's viewport into the UI camera's world space, and LateUpdate repeats this each frame
 * while the target is in view and the image container is shown. While the object is spawned,
 * GameController pause and resume events hide and show the container.
 */
using UnityEngine;

[System.Serializable]
public class CastleBonusNode {
	public GameObject BonusNode;
	public CastleBonusType CastleBonusType;
}

public class CastleHUD : MonoBehaviour {
	public TMPro.TextMeshPro ArmyNr;
	public UISprite ColorOverlay;
	public UISprite Capacity;

	public GameObject SelectionGlow;

	public UIGrid LGrid;
	public UIGrid RGrid;
	public CastleBonusNode[] CastleBonusNodes;

	public Transform cTransform {
		get;
		set;
	}

	public Transform Target;

	public Camera gameCamera;
	public Camera uiCamera;
	public GameObject imgContainer;
	public Vector3 targetOffset;
	public Vector3 hudOffset;
	Vector3 pos;

	float followSpeed = 1000f;

	/// <summary>
	/// The container starts hidden, and Init turns it on.
	/// </summary>
	void Awake() {
		cTransform = GetComponent<Transform>();
		imgContainer.SetActive(false);
	}

	public void Init(Transform Target) {
		SelectionGlow.SetActive(false);
		imgContainer.SetActive(true);
		for(int i = 0; i < CastleBonusNodes.Length; i++) {
			CastleBonusNodes[i].BonusNode.SetActive(false);
		}
		this.Target = Target;

		cTransform.localScale = Vector3.one;
		gameCamera = GameController.Instance.mainCamera;
		uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);

		pos = gameCamera.WorldToViewportPoint(Target.position + targetOffset);
		pos.z = 0.0f;

		cTransform.position = uiCamera.ViewportToWorldPoint(pos) + hudOffset;
	}

	/// <summary>
	/// With followSpeed 1000 and a 60 fps frame of about 0.0167 s, the Lerp factor is about 16.7.
	/// Vector3.Lerp clamps that to 1, so the HUD reaches the target point in a single frame.
	/// </summary>
	void LateUpdate() {
		Vector3 targetPos = gameCamera.WorldToViewportPoint(Target.position);

		// z above 0 means the target is in front of the camera, and x and y strictly between 0 and
		// 1 mean it is on screen.
		if((targetPos.z > 0
			&& targetPos.x > 0
			&& targetPos.x < 1
			&& targetPos.y > 0
			&& targetPos.y < 1)
			&& imgContainer.activeSelf) {
			pos = gameCamera.WorldToViewportPoint(Target.position + targetOffset);
			pos.z = 0.0f;
			cTransform.position = Vector3.Lerp(cTransform.position, uiCamera.ViewportToWorldPoint(pos) + hudOffset, followSpeed * Time.deltaTime);
		}
	}

	/// <summary>
	/// The container is hidden only while SelectedLevelId is above 0, whereas Show always turns it
	/// on.
	/// </summary>
	public void Hide() {
		if(GameController.Instance.SelectedLevelId > 0) {
			NGUITools.SetActive(imgContainer, false);
		}
	}

	public void Show() {
		NGUITools.SetActive(imgContainer, true);
	}

	/// <summary>
	/// Handlers are added on each spawn and removed on despawn, so a reused instance holds only one
	/// subscription to each event.
	/// </summary>
	void OnSpawned() {
		GameController.OnPause += OnPause;
		GameController.OnResume += OnResume;
	}

	void OnDespawned() {
		GameController.OnPause -= OnPause;
		GameController.OnResume -= OnResume;
	}

	private void OnPause() {
		Hide();
	}

	private void OnResume() {
		Show();
	}
}
