/*
 * Wraps Game Center for one leaderboard with a chain of calls. Connect initializes. Successful
 * authentication loads the leaderboard info, and that info in turn loads the top all-time friends
 * scores. Each loaded scores list rebuilds GameScores. Public calls do nothing until
 * GameCenterManager.IsInitialized is true, and each submitted score, whether accepted or not,
 * leads to a reload.
 */
using System.Collections.Generic;
using UnityEngine;

public class IosGame : Singleton<IosGame> {
    #region Properties

    public List<LBData> GameScores { get; set; }

    #endregion

    /// <summary>
    /// Used both as the count asked for and as the highest rank read back, ranks 1 to 30.
    /// </summary>
    private static int SCORES_TO_LOAD = 30;
    /// <summary>
    /// Holds the leaderboard read in the last successful scores load.
    /// </summary>
    private GK_Leaderboard loadedLeaderboard;
    public string LEADERBOARD_ID = "warlands.best_scores";
    public string MLEADERBOARD_ID = "warlands.best_scores";

    #region Unity Hooks

    void OnEnable() {
        GameCenterManager.OnAuthFinished += OnAuthFinished;
        GameCenterManager.OnScoresListLoaded += OnScoresListLoaded;
        GameCenterManager.OnAchievementsProgress += HandleOnAchievementsProgress;
        GameCenterManager.OnScoreSubmitted += OnScoreSubmitted;
        GameCenterManager.OnAchievementsLoaded += OnAchievementsLoaded;
        GameCenterManager.OnLeadrboardInfoLoaded += OnLeadrboardInfoLoaded;
    }
    void OnDisable() {
        GameCenterManager.OnAuthFinished -= OnAuthFinished;
        GameCenterManager.OnScoresListLoaded -= OnScoresListLoaded;
        GameCenterManager.OnAchievementsProgress -= HandleOnAchievementsProgress;
        GameCenterManager.OnScoreSubmitted -= OnScoreSubmitted;
        GameCenterManager.OnAchievementsLoaded -= OnAchievementsLoaded;
        GameCenterManager.OnLeadrboardInfoLoaded -= OnLeadrboardInfoLoaded;
    }
    void Awake() {
        // Keeps the object and its event subscriptions across scene loads.
        DontDestroyOnLoad(this);
        GameScores = new List<LBData>();
    }

    #endregion

    #region Public Methods

    public void Connect() {
        GameCenterManager.Init();
    }

    public void ShowLeaderboard() {
        if (GameCenterManager.IsInitialized) {
            GameCenterManager.ShowLeaderboard(LEADERBOARD_ID);
        }
    }

    public void SubmitScore(int hiScore) {
        if (GameCenterManager.IsInitialized) {
            // Converting an int to long always keeps the value.
            GameCenterManager.ReportScore(System.Convert.ToInt64(hiScore), LEADERBOARD_ID);
        }
    }

    public void SubmitAchievement(string ach) {
        if (GameCenterManager.IsInitialized) {
            // Progress 100 reports the achievement as fully complete in a single call.
            GameCenterManager.SubmitAchievement(100f, ach, true);
        }
    }

    public void LoadLeaderboards() {
        if (GameCenterManager.IsInitialized) {
            // Requests ranks 1 to SCORES_TO_LOAD among friends over all time, matching the lookups
            // in OnScoresListLoaded.
            GameCenterManager.LoadScore(LEADERBOARD_ID, 1, SCORES_TO_LOAD, GK_TimeSpan.ALL_TIME, GK_CollectionType.FRIENDS);
        }
    }

    #endregion

    #region GameCenter Hooks

    /// <summary>
    /// Only a successful authentication starts the chain, by loading leaderboard info; a failure is
    /// only logged.
    /// </summary>
    void OnAuthFinished(SA.Common.Models.Result res) {
        if (res.IsSucceeded) {
            Debug.Log("IosGame: Player authentication Ok -" + GameCenterManager.Player.Id + " Alias: " + GameCenterManager.Player.Alias);
            GameCenterManager.LoadLeaderboardInfo(LEADERBOARD_ID);
        } else {
            Debug.Log("IosGame: Player authentication failed:" + res.Error.Message);
        }
    }

    void OnScoresListLoaded(SA.Common.Models.Result res) {
        if (res.IsSucceeded) {

            loadedLeaderboard = GameCenterManager.GetLeaderboard(LEADERBOARD_ID);
            // Cleared only after a successful load, so a failed load keeps the previous list.
            GameScores.Clear();
            // As on Google Play, ranks 1 to SCORES_TO_LOAD are read.
            for (int i = 1; i <= SCORES_TO_LOAD; i++) {
                GK_Score curScore = loadedLeaderboard.GetScore(i, GK_TimeSpan.ALL_TIME, GK_CollectionType.FRIENDS);
                // Ranks with no score are skipped, so the list may hold fewer than 30 entries.
                if (curScore != null) {
                    LBData data = new LBData();
                    data.UserPlatform = QGCUtils.GetSystem();
                    // A photo already loaded is used at once; otherwise a normal-size photo is
                    // requested and sent through PictureLoaded into the same entry.
                    if (curScore.Player.SmallPhoto != null) {
                        data.UserTexture = curScore.Player.SmallPhoto;
                    } else {
                        curScore.Player.LoadPhoto(GK_PhotoSize.GKPhotoSizeNormal);
                        curScore.Player.OnPlayerPhotoLoaded += (GK_UserPhotoLoadResult obj) => {
                            if (obj.IsSucceeded) {
                                Debug.Log("IosGame: GK_UserPhotoLoadResult Ok");
                                data.PictureLoaded(obj.Photo);
                            } else if (obj.HasError) {
                                Debug.Log("IosGame: GK_UserPhotoLoadResult Fail:" + obj.Error);
                            } else {
                                Debug.Log("IosGame: GK_UserPhotoLoadResult Fail: NoError");
                            }
                        };
                    }
                    // The name and score are set whether or not the photo is ready.
                    data.UserName = curScore.Player.Alias;
                    data.UserScore = System.Convert.ToString(curScore.LongScore);
                    GameScores.Add(data);
                }
            }
            Debug.Log("IosGame: Scores loaded");
        } else {
            Debug.Log("IosGame: Failed to load scores:" + res.Error.Message);
        }
    }

    /// <summary>
    /// Only logs the progress of each achievement update.
    /// </summary>
    void HandleOnAchievementsProgress(GK_AchievementProgressResult result) {
        if (result.IsSucceeded) {
            GK_AchievementTemplate ach = result.Achievement;
            Debug.Log(ach.Id + ":  " + ach.Progress);
        }
    }

    /// <summary>
    /// The logged score is the current player's all-time friends score.
    /// </summary>
    void OnScoreSubmitted(GK_LeaderboardResult result) {
        if (result.IsSucceeded) {
            GK_Score curScore = result.Leaderboard.GetCurrentPlayerScore(GK_TimeSpan.ALL_TIME, GK_CollectionType.FRIENDS);
            Debug.Log("IosGame: Score Submited - " + curScore.LongScore + " Rank:" + curScore.Rank);
        } else {
            Debug.Log("IosGame: Score Submit Fail " + result.Error.Code + " " + result.Error.Message);
        }
        // As on Google Play, the scores are reloaded after a submit.
        LoadLeaderboards();
    }

    /// <summary>
    /// Only logs each achievement's id and progress.
    /// </summary>
    void OnAchievementsLoaded(SA.Common.Models.Result result) {
        Debug.Log("IosGame: OnAchievementsLoaded");

        if (result.IsSucceeded) {
            Debug.Log("IosGame: Achievements were loaded from iOS IosGame");

            foreach (GK_AchievementTemplate ach in GameCenterManager.Achievements) {
                Debug.Log(ach.Id + ":  " + ach.Progress);
            }
        }
    }

    /// <summary>
    /// On failure nothing is loaded, so the scores stay empty until LoadLeaderboards is called.
    /// </summary>
    void OnLeadrboardInfoLoaded(GK_LeaderboardResult result) {
        if (result.IsSucceeded) {
            GK_Score curScore = result.Leaderboard.GetCurrentPlayerScore(GK_TimeSpan.ALL_TIME, GK_CollectionType.FRIENDS);
            Debug.Log("IosGame: Leaderboard " + curScore.LeaderboardId + " Score: " + curScore.LongScore + " Rank:" + curScore.Rank);
            // Makes the same request as LoadLeaderboards, but without the IsInitialized check.
            GameCenterManager.LoadScore(LEADERBOARD_ID, 1, SCORES_TO_LOAD, GK_TimeSpan.ALL_TIME, GK_CollectionType.FRIENDS);
        }
    }

    #endregion
}
