/*
 * Drives the skill info dialog of the skill tree. ShowSkillInfo loads a skill by id, and
 * UpdateInfo fills in the title, modifier text, cost, level and chance from the player's current
 * and next tier. LearnSkilll checks funds and either spends them and sends doEnchant to the
 * PlayMaker FSM, or opens the insufficient funds view. SkillLearned raises the stored tier, saves,
 * and refreshes the dialog and every SkillTreeNode below this object.
 */
using UnityEngine;
using System.Collections.Generic;

using TMPro;
using SmartLocalization;

using HutongGames.PlayMaker;

public class SkillTreeDialogManager : MonoBehaviour {
	public GameObject SkillInfoGO;
	public PlayMakerFSM SkillInfoFSM;

	public GameObject SkillInfoReqGrpGO;
	public GameObject LearnButtonGO;
	public GameObject CannotLearnGO;

	public TextMeshPro SkillTitle;
	public TextMeshPro SkillDesc;
	public TextMeshPro SkillLvl;
	public TextMeshPro SkillChance;
	public TextMeshPro ResearchText;

	public UISprite SkillIco;

	public Color Locked;
	public Color UnLocked;

	private Skill Skill;

	private SkillTier SkillTierNode;
	private SkillTier PrevSkillTierNode;
	private SkillTier NextSkillTierNode;

	private List<SkillTreeNode> SkillTreeNodes;

	private int skillTierNr;

	/// <summary>
	/// Collects the child SkillTreeNode components once and reuses the list, refilling it only
	/// while it is null or empty.
	/// </summary>
	public void UpdateNodes() {
		if(SkillTreeNodes == null || SkillTreeNodes.Count == 0) {
			SkillTreeNodes = new List<SkillTreeNode>(GetComponentsInChildren<SkillTreeNode>());
		}
	}

	public void ShowSkillInfo(int SkillId) {
		// UpdateInfo reads Skill straight away, so the id must be one that GetSkill can find.
		Skill = GlobalController.Instance.Skills.GetSkill(SkillId);
		UpdateInfo();
		SkillInfoGO.SetActive(true);
	}

	public void HideSkillInfo() {
		SkillInfoGO.SetActive(false);
	}

	public void UpdateInfo() {
		CannotLearnGO.SetActive(false);
		// The stored tier number also serves as a SkillTierId. The current node is that id and its
		// neighbours are the ids one below and one above; GetTierNode returns null for an id that
		// has no tier.
		skillTierNr = GlobalController.Instance.GetSkillTierNumber(Skill.SkillId);

		SkillTierNode = Skill.GetTierNode(skillTierNr);
		PrevSkillTierNode = Skill.GetTierNode(skillTierNr - 1);
		NextSkillTierNode = Skill.GetTierNode(skillTierNr + 1);

		SkillIco.spriteName = "s" + Skill.SkillId.ToString();
		// The next node is read only while tiers remain; at SkillTiers.Count these fields keep
		// their previous text. The percent is rounded up, so an UpgradeChance of 0.755 shows as
		// 76%.
		if(skillTierNr < Skill.SkillTiers.Count) {
			SkillLvl.text = NextSkillTierNode.RequiredLevel.ToString();
			SkillInfoFSM.FsmVariables.GetFsmFloat("enchantChance").Value = NextSkillTierNode.UpgradeChance;
			SkillChance.text = Mathf.CeilToInt(NextSkillTierNode.UpgradeChance * 100.0f) + "%";
		}

		string newTitle = LanguageManager.Instance.GetTextValue("Skill" + Skill.SkillId);
		string newDesc = string.Empty;

		// At the top tier, the current modifiers are listed and the requirement and learn controls
		// are hidden. At tier 0, the modifiers of tier id 1 are shown as +1. Otherwise the next
		// tier is compared with the current one, so tier 2 shows +3 with tier 3 values beside the
		// tier 2 values.
		if(skillTierNr == Skill.SkillTiers.Count) {
			newTitle += " <#00FF00>+" + skillTierNr;

			for(int i = 0; i < SkillTierNode.SkillModifiers.Count; i++) {
				newDesc += SkillTierNode.SkillModifiers[i].GetDescription();
				newDesc += "\n";
			}

			SkillInfoReqGrpGO.SetActive(false);
			LearnButtonGO.SetActive(false);
		} else if(skillTierNr == 0) {
			newTitle += " <#00FF00>+1";

			for(int i = 0; i < NextSkillTierNode.SkillModifiers.Count; i++) {
				newDesc += NextSkillTierNode.SkillModifiers[i].GetDescription();
				newDesc += "\n";
			}

			SkillInfoReqGrpGO.SetActive(true);
		} else if(skillTierNr > 0) {
			newTitle += " <#00FF00>+" + (skillTierNr + 1);

			for(int i = 0; i < NextSkillTierNode.SkillModifiers.Count; i++) {
				string compared = NextSkillTierNode.SkillModifiers[i].GetComparedDescription(SkillTierNode.SkillModifiers);
				// A modifier new in the next tier has nothing to compare with and shows on its own.
				newDesc += compared != string.Empty ? compared : NextSkillTierNode.SkillModifiers[i].GetDescription();
				newDesc += "\n";
			}

			SkillInfoReqGrpGO.SetActive(true);
		}

		SkillTitle.text = newTitle;
		SkillDesc.text = newDesc;

		// The cost line and learn button appear only for an unlocked skill with a tier left. The
		// button also needs the player level to be at least the next tier's RequiredLevel;
		// otherwise CannotLearnGO is shown instead.
		if(GlobalController.Instance.IsSkillUnlocked(Skill.SkillId)
		   && skillTierNr < Skill.SkillTiers.Count) {
			ResearchText.text = LanguageManager.Instance.GetTextValue("Skill.Research") + " - " + NextSkillTierNode.CreditsUpgradeCost + "  <sprite=1> " + NextSkillTierNode.GemsUpgradeCost + "  <sprite=0>";
			if(GlobalController.Instance.GetPlayerLevel() >= NextSkillTierNode.RequiredLevel) {
				LearnButtonGO.SetActive(true);
				CannotLearnGO.SetActive(false);
			} else {
				CannotLearnGO.SetActive(true);
				LearnButtonGO.SetActive(false);
			}
		} else {
			CannotLearnGO.SetActive(false);
			LearnButtonGO.SetActive(false);
		}
	}

	/// <summary>
	/// A learned skill pays the next tier's costs, while an unlearned skill is checked and charged
	/// against the costs of tier id 1.
	/// </summary>
	public void LearnSkilll() {
		if(GlobalController.Instance.IsSkillLearned(Skill.SkillId)) {
			if(GlobalController.Instance.PlayerCredits >= NextSkillTierNode.CreditsUpgradeCost
			   && GlobalController.Instance.PlayerGems >= NextSkillTierNode.GemsUpgradeCost) {
				// The tier number is not raised here; SkillLearned does that.
				GlobalController.Instance.GameSink(NextSkillTierNode.CreditsUpgradeCost, NextSkillTierNode.GemsUpgradeCost);
				SkillInfoFSM.SendEvent("doEnchant");
			} else {
				// Only the currencies that fall short are passed as shortfalls. For example, a
				// cost of 500 credits with 300 held and enough gems gives
				// ShowInsufficientFunds(200, 0).
				if(GlobalController.Instance.PlayerCredits < NextSkillTierNode.CreditsUpgradeCost
					&& GlobalController.Instance.PlayerGems < NextSkillTierNode.GemsUpgradeCost) {
					StoreProxy.ShowInsufficientFunds(NextSkillTierNode.CreditsUpgradeCost - GlobalController.Instance.PlayerCredits, NextSkillTierNode.GemsUpgradeCost - GlobalController.Instance.PlayerGems);
				} else if(GlobalController.Instance.PlayerCredits < NextSkillTierNode.CreditsUpgradeCost) {
					StoreProxy.ShowInsufficientFunds(NextSkillTierNode.CreditsUpgradeCost - GlobalController.Instance.PlayerCredits, 0);
				} else if(GlobalController.Instance.PlayerGems < NextSkillTierNode.GemsUpgradeCost) {
					StoreProxy.ShowInsufficientFunds(0, NextSkillTierNode.GemsUpgradeCost - GlobalController.Instance.PlayerGems);
				}
			}
		} else {
			if(GlobalController.Instance.PlayerCredits >= Skill.GetTierNode(1).CreditsUpgradeCost
				&& GlobalController.Instance.PlayerGems >= Skill.GetTierNode(1).GemsUpgradeCost) {
				GlobalController.Instance.GameSink(Skill.GetTierNode(1).CreditsUpgradeCost, Skill.GetTierNode(1).GemsUpgradeCost);
				SkillInfoFSM.SendEvent("doEnchant");
			} else {
				if(GlobalController.Instance.PlayerCredits < NextSkillTierNode.CreditsUpgradeCost
					&& GlobalController.Instance.PlayerGems < NextSkillTierNode.GemsUpgradeCost) {
					StoreProxy.ShowInsufficientFunds(NextSkillTierNode.CreditsUpgradeCost - GlobalController.Instance.PlayerCredits, NextSkillTierNode.GemsUpgradeCost - GlobalController.Instance.PlayerGems);
				} else if(GlobalController.Instance.PlayerCredits < NextSkillTierNode.CreditsUpgradeCost) {
					StoreProxy.ShowInsufficientFunds(NextSkillTierNode.CreditsUpgradeCost - GlobalController.Instance.PlayerCredits, 0);
				} else if(GlobalController.Instance.PlayerGems < NextSkillTierNode.GemsUpgradeCost) {
					StoreProxy.ShowInsufficientFunds(0, NextSkillTierNode.GemsUpgradeCost - GlobalController.Instance.PlayerGems);
				}
			}
		}
	}

	/// <summary>
	/// Raises the stored tier by one, so tier 2 becomes 3, and saves. It then refreshes this dialog
	/// and each node's labels, calling UpdateNodes first so the list exists before the loop.
	/// </summary>
	public void SkillLearned() {
		int SkillTierNr = GlobalController.Instance.GetSkillTierNumber(Skill.SkillId);
		SkillTierNr++;
		GlobalController.Instance.UnlockSkill(Skill.SkillId, SkillTierNr);
		GlobalController.Instance.SaveState();
		UpdateInfo();
		UpdateNodes();
		for(int i = 0; i < SkillTreeNodes.Count; i++) {
			SkillTreeNodes[i].UpdateLabels();
		}
	}
}
