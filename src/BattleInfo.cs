/*
 * Shows a floating icon over a world point on the NGUI layer. The point is projected through the
 * game camera into viewport space and placed there on the UI camera, then the icon fades from
 * opaque to transparent while rising by yOffset over fadeTime seconds.
 */
using UnityEngine;

public class BattleInfo : MonoBehaviour {
	public UISprite Ico;
	public float fadeTime = 1.5f;
	public float yOffset = 0.5f;

	public Camera gameCamera;
	public Camera uiCamera;

	Transform cTransform;

	void Awake()
	{
		cTransform = GetComponent<Transform> ();
	}

	Vector3 pos;
	public void Init(Vector3 Target)
	{
		// Alpha and scale are reset so a reused instance starts fully visible at normal size.
		Ico.alpha = 1f;
		cTransform.localScale = Vector3.one;
		gameCamera = GameController.Instance.mainCamera;
		uiCamera = NGUITools.FindCameraForLayer (gameObject.layer);

		pos = gameCamera.WorldToViewportPoint(Target);
		pos.z = 0;
		cTransform.position = uiCamera.ViewportToWorldPoint(pos);

		LeanTween.value (1.0f, 0f, fadeTime).setOnUpdate (delegate(float val) {
			Ico.alpha = val;
		});

		LeanTween.moveY (gameObject, cTransform.position.y + yOffset, fadeTime);



	}

}
