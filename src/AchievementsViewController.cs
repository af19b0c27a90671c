/*
 * Builds the achievements dialog list. Each time that dialog starts to show, the grid is emptied
 * and refilled with one prefab instance per game achievement. Each instance shows its unlocked or
 * locked layout according to the player's saved unlock state.
 */
using UnityEngine;
using System.Collections.Generic;
using DanielLochner.Assets;
using SmartLocalization;

public class AchievementsViewController : MonoBehaviour
{
	[Header("Setup")]
	public UIGrid AchGrid;
	public GameObject AchItemPrefab;

	void Start()
	{
		// Rebuilding on every show picks up achievements unlocked since the dialog was last
		// opened.
		UIWindow.GetWindow(DialogController.ACHIEVEMENTS_DLG).onShowBegin.Add(new EventDelegate(() => { LoadGrid(); }));
	}

	public void LoadGrid()
	{
		var children = new List<GameObject>();
		// Children are copied to a list first so the transform is not enumerated while its
		// children are being destroyed.
		foreach (Transform child in AchGrid.transform) children.Add(child.gameObject);
		for (int i = children.Count-1; i >= 0 ; i--) NGUITools.Destroy(children[i].gameObject);


		foreach (var item in Singleton<GlobalController>.Instance.GameAchievements)
		{
			var GoItem = NGUITools.AddChild(AchGrid.gameObject, AchItemPrefab);
			var itemView = GoItem.GetComponent<AchievementItemView>();

			if (Singleton<GlobalController>.Instance.PlayerConf.IsAchUnlocked(item.Id) )
			{
				itemView.ActiveGo.SetActive(true);
				itemView.LockedGo.SetActive(false);
				itemView.AchIco.spriteName = item.Id.ToString();
				itemView.AchName.text = LanguageManager.Instance.GetTextValue("AchName." + item.Id);
				itemView.AchDesc.text = LanguageManager.Instance.GetTextValue("AchDesc." + item.Id);
			}
			else
			{
				// Locked entries show only the localized name; the icon and description stay
				// unset.
				itemView.AchLockName.text = LanguageManager.Instance.GetTextValue("AchName." + item.Id);
				itemView.ActiveGo.SetActive(false);
				itemView.LockedGo.SetActive(true);
			}
		}
		AchGrid.Reposition();
	}

	public void ShowAchievements()
	{
		Singleton<SocialController>.Instance.ShownativeAchievements();
	}
}
