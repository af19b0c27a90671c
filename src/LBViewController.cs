/*
 * Fills the leaderboard grids each time the leaderboards window is shown. Start hooks the window's
 * show event. OnShowLeaderboards writes the score hint and picks which grids to fill by runtime
 * platform. LoadPlatformGrid empties a grid and adds one prefab row per LBData. The rows come from
 * lists cached on the platform singletons, so each showing re-renders whatever those lists hold at
 * that moment and requests no fresh scores.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class LBViewController : MonoBehaviour
{
    [Header("Setup")]
	public UIGrid AndroidGrid;
	public UIGrid IOSGrid;
	public UIGrid FBGrid;
    public UIGrid GlobalGrid;
    public UIGrid MPGrid;
	public GameObject LBItemPrefab;
	public TextMeshPro ScoresHint;

    void Start()
    {
		UIWindow.GetWindow (DialogController.LEADERBOARDS_DLG).onShowWindow += OnShowLeaderboards;
    }

	public void OnShowLeaderboards()
	{
		ScoresHint.text = SmartLocalization.LanguageManager.Instance.GetTextValue ("Leaderboard.Hint")+"<color=#00EAFFFF>"+Singleton<GlobalController>.Instance.GetTotalScore();
		// Android fills the Google, Facebook and global grids, and iPhone swaps Google for iOS.
		// WebGL fills Facebook, global and the MP grid, and the macOS editor fills all five. On
		// any other platform only the hint text changes.
		switch (Application.platform) {
		case RuntimePlatform.Android:
			LoadPlatformGrid (AndroidGrid, Singleton<GoogleGame>.Instance.GameScores);
			LoadPlatformGrid (FBGrid, Singleton<FacebookGame>.Instance.GameScores);
            LoadPlatformGrid(GlobalGrid, Singleton<NQGame>.Instance.GameScores);
            break;
		case RuntimePlatform.IPhonePlayer:
            LoadPlatformGrid (IOSGrid, Singleton<IosGame>.Instance.GameScores);
			LoadPlatformGrid (FBGrid, Singleton<FacebookGame>.Instance.GameScores);
            LoadPlatformGrid(GlobalGrid, Singleton<NQGame>.Instance.GameScores);
            break;
		case RuntimePlatform.WebGLPlayer:
            LoadPlatformGrid (FBGrid, Singleton<FacebookGame>.Instance.GameScores);
            LoadPlatformGrid(GlobalGrid, Singleton<NQGame>.Instance.GameScores);
            LoadPlatformGrid(MPGrid, Singleton<NQGame>.Instance.GameMScores);
            break;
		case RuntimePlatform.OSXEditor:
			LoadPlatformGrid (AndroidGrid, Singleton<GoogleGame>.Instance.GameScores);
            LoadPlatformGrid (IOSGrid, Singleton<IosGame>.Instance.GameScores);
            LoadPlatformGrid (FBGrid, Singleton<FacebookGame>.Instance.GameScores);
            LoadPlatformGrid(GlobalGrid, Singleton<NQGame>.Instance.GameScores);
            LoadPlatformGrid(MPGrid, Singleton<NQGame>.Instance.GameMScores);
            break;
		}
	}


	void LoadPlatformGrid (UIGrid grid, List<LBData> scores)
	{
		List<GameObject> gridItems = new List<GameObject> ();

		// Children are copied to a list first so the hierarchy is not altered while it is being
		// enumerated.
		foreach (Transform child in grid.transform) {
			gridItems.Add (child.gameObject);
		}
		for (int i = gridItems.Count - 1; i >= 0; i--)
		{
			NGUITools.Destroy(gridItems[i].gameObject);
		}

		// Rows are added in list order, and an empty list leaves the grid with no rows.
		foreach (LBData data in scores) {
			GameObject go = NGUITools.AddChild(grid.gameObject, LBItemPrefab);
			LBViewItem item = go.GetComponent<LBViewItem>();

			item.UserData = data;
			item.Init();
		}

		grid.Reposition ();

	}

	public void ShowLeaderboard()
	{
		Singleton<SocialController>.Instance.ShownativeLeaderboard ();
	}
}
