// Stand-in for Stan's Assets' Google Play games service (GooglePlayManager, GPLeaderBoard, GPScore, GooglePlayerTemplate,
// GooglePlayResult, GP_LeaderboardResult, GPBoardTimeSpan, GPCollectionType), written from this project's callers: the
// signed-in local player, leaderboards by id holding the best submitted score of each player, unlocked achievements;
// the Show calls print what the native screens would show.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPBoardTimeSpan { ALL_TIME }

public enum GPCollectionType { GLOBAL }

public class GooglePlayResult
{
    public bool IsSucceeded { get; private set; }
    public string Message { get; private set; }

    public GooglePlayResult(bool succeeded, string message)
    {
        IsSucceeded = succeeded;
        Message = message;
    }
}

public class GP_LeaderboardResult : GooglePlayResult
{
    public GP_LeaderboardResult(bool succeeded, string message) : base(succeeded, message) { }
}

public class GooglePlayerTemplate
{
    public string playerId;
    public string name;
    public bool hasIconImage = true;
    public Texture2D icon;

    public event Action<Texture2D> SmallPhotoLoaded = delegate { };

    /// <summary>Loads the player's picture (a blank placeholder here) and raises SmallPhotoLoaded on a later frame.</summary>
    public void LoadIcon()
    {
        GooglePlayManager.Instance.Later(() =>
        {
            if (icon == null)
            {
                icon = new Texture2D(48, 48);
            }
            SmallPhotoLoaded(icon);
        });
    }
}

public class GPScore
{
    public string playerId;
    public long LongScore;
    internal int rank;
}

public class GPLeaderBoard : SA.Common.Models.BestScoreBoard<string, GPScore>
{
    protected override GPScore MakeScore(string playerId, long score, int rank)
    {
        return new GPScore { playerId = playerId, rank = rank, LongScore = score };
    }

    /// <summary>The score at a rank (1 is the best), or null. Only the signed-in player plays here, so every time span
    /// and collection holds the same scores.</summary>
    public GPScore GetScore(int rank, GPBoardTimeSpan timeSpan, GPCollectionType collection)
    {
        return AtRank(rank);
    }
}

public class GooglePlayManager : SA.Common.Pattern.Singleton<GooglePlayManager>
{
    public static event Action<GooglePlayResult> ActionLeaderboardsLoaded = delegate { };
    public static event Action<GooglePlayResult> ActionScoresListLoaded = delegate { };
    public static event Action<GP_LeaderboardResult> ActionScoreSubmited = delegate { };

    private readonly Dictionary<string, GPLeaderBoard> leaderBoards = new Dictionary<string, GPLeaderBoard>();
    private readonly Dictionary<string, GooglePlayerTemplate> players = new Dictionary<string, GooglePlayerTemplate>();
    private readonly List<string> achievements = new List<string>();

    /// <summary>The signed-in local player (null before the connection succeeds).</summary>
    public GooglePlayerTemplate player { get; private set; }

    /// <summary>Signs in the device's account, a stable id made from the user name (called by GooglePlayConnection).</summary>
    internal void SignIn()
    {
        string user = Environment.UserName;
        ulong hash = 14695981039346656037UL;
        foreach (char c in user)
        {
            hash = (hash ^ c) * 1099511628211UL;
        }
        player = new GooglePlayerTemplate { playerId = (hash % 100000000000000000UL).ToString(), name = user };
        players[player.playerId] = player;
    }

    private bool Connected(string call)
    {
        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            return true;
        }
        Debug.Log("GooglePlayManager: " + call + " refused, not connected");
        return false;
    }

    public GPLeaderBoard GetLeaderBoard(string leaderboardId)
    {
        GPLeaderBoard board;
        if (!leaderBoards.TryGetValue(leaderboardId, out board))
        {
            board = new GPLeaderBoard();
            leaderBoards[leaderboardId] = board;
        }
        return board;
    }

    public GooglePlayerTemplate GetPlayerById(string playerId)
    {
        GooglePlayerTemplate p;
        return players.TryGetValue(playerId, out p) ? p : null;
    }

    public void LoadLeaderBoards()
    {
        bool ok = Connected("LoadLeaderBoards");
        Later(() => ActionLeaderboardsLoaded(new GooglePlayResult(ok, ok ? "" : "not connected")));
    }

    public void LoadTopScores(string leaderboardId, GPBoardTimeSpan span, GPCollectionType collection, int maxResults)
    {
        bool ok = Connected("LoadTopScores");
        Later(() => ActionScoresListLoaded(new GooglePlayResult(ok, ok ? "" : "not connected")));
    }

    public void SubmitScoreById(string leaderboardId, long score)
    {
        GPLeaderBoard board = GetLeaderBoard(leaderboardId);
        bool ok = Connected("SubmitScoreById");
        if (ok)
        {
            board.Submit(player.playerId, score);
        }
        Later(() => ActionScoreSubmited(new GP_LeaderboardResult(ok, ok ? "" : "not connected")));
    }

    public void UnlockAchievementById(string achievementId)
    {
        if (Connected("UnlockAchievementById") && !achievements.Contains(achievementId))
        {
            achievements.Add(achievementId);
            Debug.Log("GooglePlayManager: achievement unlocked " + achievementId);
        }
    }

    public void ShowLeaderBoardById(string leaderboardId)
    {
        string text = "[Google Play] leaderboard " + leaderboardId + ":";
        foreach (GPScore score in GetLeaderBoard(leaderboardId).Ranked())
        {
            GooglePlayerTemplate p = GetPlayerById(score.playerId);
            text += "\n  " + score.rank + ". " + (p != null ? p.name : score.playerId) + " " + score.LongScore;
        }
        Debug.Log(text);
    }

    public void ShowAchievementsUI()
    {
        Debug.Log("[Google Play] achievements unlocked: " + (achievements.Count == 0 ? "none" : string.Join(", ", achievements)));
    }
}
