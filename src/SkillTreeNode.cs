/*
 * A skill tree button for one SkillId. It shows the tier count as current/max with a grey slash,
 * tints its icon with the parent dialog's Locked or UnLocked colour, and opens that dialog's info
 * panel through ShowSkillInfo.
 */
using UnityEngine;

using TMPro;

public class SkillTreeNode : MonoBehaviour {
	public int SkillId;
	public TextMeshPro SkillTierLabel;
	public UISprite SkillIcon;

	private SkillTreeDialogManager SkillTreeDialogManager;

	/// <summary>
	/// The parent dialog is found in Awake, which runs before Start, so UpdateLabels can read its
	/// colours.
	/// </summary>
	private void Awake() {
		SkillTreeDialogManager = GetComponentInParent<SkillTreeDialogManager>();
	}

	private void Start() {
		UpdateLabels();
	}

	public void ShowSkillInfo() {
		SkillTreeDialogManager.ShowSkillInfo(SkillId);
	}

	public void UpdateLabels() {
		SkillTierLabel.text = GlobalController.Instance.GetSkillTierNumber(SkillId) + "<#B2B2B2FF>/"
		+ GlobalController.Instance.GetMaxSkillTierNumber(SkillId);
		SkillIcon.spriteName = "s" + SkillId;

		if(GlobalController.Instance.IsSkillUnlocked(SkillId)) {
			SkillIcon.color = SkillTreeDialogManager.UnLocked;
		} else {
			SkillIcon.color = SkillTreeDialogManager.Locked;
		}
	}
}
