/*
 * Bundles the coin text, progress bar and upgrade button of one upgrade row so they can be
 * assigned in the inspector.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;

[System.Serializable]
public class UpgradeUiNode{
	public TextMeshPro coinsTxt;
	public UIProgressBar progresssBar;
	public GameObject upgradeButton;
}
