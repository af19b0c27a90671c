/*
 * Wraps the Google Play plugin for one leaderboard: connecting, showing the leaderboard or
 * achievements, submitting scores and achievements, and filling GameScores. The public calls act
 * only while the connection state is STATE_CONNECTED; otherwise they do nothing. A successful
 * connect loads the leaderboards and the top all-time global scores, and each scores-loaded event
 * rebuilds GameScores. Every submit, whether or not it succeeds, requests the top scores again.
 * The object survives scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
using SA.Common.Models;
using SA.Common.Pattern;

public class GoogleGame : Singleton<GoogleGame> {
    /// <summary>
    /// Used by every show, submit and load call in this class; it is public, so it can be changed
    /// on the component.
    /// </summary>
    public string LEADERBOARD_ID = "CgkIsZq0oYsHEAIQBg";
    /// <summary>
    /// Used both as the count asked for and as the highest rank read back, so ranks 1 to 30 are
    /// requested and read.
    /// </summary>
    private static int SCORES_TO_LOAD = 30;
    public List<LBData> GameScores { get; set; }

    #region Unity Editor
    void OnEnable() {
        GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
        GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderBoardsLoaded;
        GooglePlayManager.ActionScoresListLoaded += OnScoresListLoaded;
        GooglePlayManager.ActionScoreSubmited += OnScoreSubmited;
    }
    void OnDisable() {
        GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
        GooglePlayManager.ActionLeaderboardsLoaded -= OnLeaderBoardsLoaded;
        GooglePlayManager.ActionScoresListLoaded -= OnScoresListLoaded;
        GooglePlayManager.ActionScoreSubmited -= OnScoreSubmited;
    }
    void Awake() {
        // Keeps the object across scene loads so the event subscriptions and GameScores persist.
        DontDestroyOnLoad(this);
        GameScores = new List<LBData>();
    }

    #endregion

    #region Public Methods

    public void Connect() {
        GooglePlayConnection.Instance.Connect(); //call it only one time per game session
    }

    public void ShowLeaderboard() {
        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
            GooglePlayManager.Instance.ShowLeaderBoardById(LEADERBOARD_ID);
        }
    }

    public void ShowAchievements() {
        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
            GooglePlayManager.Instance.ShowAchievementsUI();
        }
    }

    public void LoadLeaderboards() {
        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
            GooglePlayManager.Instance.LoadLeaderBoards();
        }
    }

    public void SubmitScore(int score) {
        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
            GooglePlayManager.Instance.SubmitScoreById(LEADERBOARD_ID, score);
        }
    }

    public void SubmitAchievement(string AchId) {
        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
            GooglePlayManager.Instance.UnlockAchievementById(AchId);
        }
    }
    #endregion
    #region EventHAndlers
    /// <summary>
    /// On failure the code is only logged and nothing is retried.
    /// </summary>
    void ActionConnectionResultReceived(GooglePlayConnectionResult result) {
        if (result.IsSuccess) {
            Debug.Log("GoogleGame: Connected to Google Play!");
            GooglePlayManager.Instance.LoadLeaderBoards();
            GooglePlayManager.Instance.LoadTopScores(LEADERBOARD_ID, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, SCORES_TO_LOAD);
        } else {
            Debug.Log("GoogleGame: Connection to Google Play failed with code: " + result.code);
        }
    }

    /// <summary>
    /// Only logs whether LEADERBOARD_ID is present; GameScores is filled in OnScoresListLoaded.
    /// </summary>
    void OnLeaderBoardsLoaded(GooglePlayResult result) {
        if (result.IsSucceeded) {
            GPLeaderBoard leaderboard = GooglePlayManager.Instance.GetLeaderBoard(LEADERBOARD_ID);
            if (leaderboard == null) {
                Debug.Log("GoogleGame: Leaderboard " + LEADERBOARD_ID + " not found in leader boards list");
                return;
            }
            Debug.Log("GoogleGame: Leaderboard:" + LEADERBOARD_ID + " loaded");
        } else {
            Debug.Log("GoogleGame: Leader-Boards Loaded error: " + result.Message);
        }
    }

    void OnScoresListLoaded(GooglePlayResult result) {
        if (result.IsSucceeded) {
            GPLeaderBoard leaderboard = GooglePlayManager.Instance.GetLeaderBoard(LEADERBOARD_ID);
            if (leaderboard == null) {
                Debug.Log("GoogleGame: Leaderboard " + LEADERBOARD_ID + " not found in leader boards list");
                return;
            }

            // The list is cleared only after a successful load that found the leaderboard, so
            // failures keep the previous scores.
            GameScores.Clear();

            // Ranks 1 to SCORES_TO_LOAD are read, all of the scores requested.
            for (int i = 1; i <= SCORES_TO_LOAD; i++) {

                GPScore curScore = leaderboard.GetScore(i, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
                // Ranks with no score are skipped, so fewer than 30 players give a shorter list.
                if (curScore != null) {
                    LBData data = new LBData();
                    data.UserPlatform = "ANDROID";
                    data.UserScore = curScore.LongScore.ToString();
                    // If the player's info is not loaded, the entry still gets its score but no
                    // name or picture.
                    GooglePlayerTemplate player = GooglePlayManager.Instance.GetPlayerById(curScore.playerId);
                    if (player != null) {
                        data.UserName = player.name;
                        if (player.icon != null) {
                            data.UserTexture = player.icon;
                        } else {
                            player.LoadIcon();
                            // The icon later arrives in the same LBData object already in
                            // GameScores; a null texture is ignored.
                            player.SmallPhotoLoaded += (Texture2D tex) => {
                                if (tex != null) {
                                    data.UserTexture = tex;
                                }
                            };
                        }
                    } else {
                        Debug.Log("GoogleGame: Player Info Not Yet Loaded");
                    }

                    GameScores.Add(data);
                }
            }
        } else {
            Debug.Log("GoogleGame: Leader-Boards Loaded error: " + result.Message);
        }
    }

    void OnScoreSubmited(GP_LeaderboardResult result) {
        if (result.IsSucceeded) {
            Debug.Log("GoogleGame: Score Submited");
        } else {
            Debug.Log("GoogleGame: Score Submit Fail:  " + result.Message);
        }
        // Scores are requested again whether the submit succeeded or failed.
        GooglePlayManager.Instance.LoadTopScores(LEADERBOARD_ID, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, SCORES_TO_LOAD);
    }
    #endregion
}
