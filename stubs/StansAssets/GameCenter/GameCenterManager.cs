// Stand-in for Stan's Assets' Game Center service (GameCenterManager and the GK_ types), written from this project's
// callers: Init authenticates the local player on a later frame, leaderboards by id hold the best reported score of
// each player, achievements keep their progress; the Show calls print what the native screens would show.
using System;
using System.Collections.Generic;
using System.Linq;
using SA.Common.Models;
using UnityEngine;

/// <summary>
/// Imitates Game Center in memory: Init signs in a player made from the machine's user name instead
/// of the device's Game Center account, leaderboards hold only the scores reported in this session,
/// and the Show calls write to the log where Game Center opens its native screens.
/// </summary>
public enum GK_TimeSpan { ALL_TIME }

public enum GK_CollectionType { FRIENDS }

public enum GK_PhotoSize { GKPhotoSizeSmall, GKPhotoSizeNormal }

public class GK_UserPhotoLoadResult : Result
{
    public Texture2D Photo { get; private set; }

    public GK_UserPhotoLoadResult(Texture2D photo)
    {
        Photo = photo;
    }
}

public class GK_Player
{
    public string Id { get; private set; }
    public string Alias { get; private set; }
    public string DisplayName { get; private set; }
    public Texture2D SmallPhoto { get; private set; }

    public event Action<GK_UserPhotoLoadResult> OnPlayerPhotoLoaded = delegate { };

    public GK_Player(string id, string alias)
    {
        Id = id;
        Alias = alias;
        DisplayName = alias;
    }

    /// <summary>Loads the player's picture (a blank placeholder here) and raises OnPlayerPhotoLoaded on a later frame.</summary>
    public void LoadPhoto(GK_PhotoSize size)
    {
        GameCenterManager.Instance.Later(() =>
        {
            // The photo is a blank texture here, unlike Game Center, which loads the player's
            // picture.
            Texture2D photo = size == GK_PhotoSize.GKPhotoSizeSmall ? new Texture2D(64, 64) : new Texture2D(128, 128);
            if (size == GK_PhotoSize.GKPhotoSizeSmall)
            {
                SmallPhoto = photo;
            }
            OnPlayerPhotoLoaded(new GK_UserPhotoLoadResult(photo));
        });
    }
}

public class GK_Score
{
    public GK_Player Player { get; internal set; }
    public string LeaderboardId { get; internal set; }
    public long LongScore { get; internal set; }
    public int Rank { get; internal set; }
}

public class GK_Leaderboard : SA.Common.Models.BestScoreBoard<GK_Player, GK_Score>
{
    private readonly string id;

    internal GK_Leaderboard(string id)
    {
        this.id = id;
    }

    protected override GK_Score MakeScore(GK_Player player, long score, int rank)
    {
        return new GK_Score { Player = player, LeaderboardId = id, LongScore = score, Rank = rank };
    }

    /// <summary>The score at a rank (1 is the best), or null. Only the local player plays here (no friends), so every
    /// time span and collection holds the same scores.</summary>
    public GK_Score GetScore(int rank, GK_TimeSpan timeSpan, GK_CollectionType collection)
    {
        return AtRank(rank);
    }

    /// <summary>The local player's score; a player who has reported none stands at 0, after the others.</summary>
    public GK_Score GetCurrentPlayerScore(GK_TimeSpan timeSpan, GK_CollectionType collection)
    {
        List<GK_Score> list = Ranked();
        return list.FirstOrDefault(s => s.Player == GameCenterManager.Player)
            ?? new GK_Score { Player = GameCenterManager.Player, LeaderboardId = id, Rank = list.Count + 1 };
    }
}

public class GK_LeaderboardResult : Result
{
    public GK_Leaderboard Leaderboard { get; private set; }

    public GK_LeaderboardResult(GK_Leaderboard leaderboard, Error error = null) : base(error)
    {
        Leaderboard = leaderboard;
    }
}

public class GK_AchievementTemplate
{
    public string Id { get; internal set; }
    public float Progress { get; internal set; }
}

public class GK_AchievementProgressResult : Result
{
    public GK_AchievementTemplate Achievement { get; private set; }

    public GK_AchievementProgressResult(GK_AchievementTemplate achievement)
    {
        Achievement = achievement;
    }
}

public class GameCenterManager : SA.Common.Pattern.Singleton<GameCenterManager>
{
    public static event Action<Result> OnAuthFinished = delegate { };
    public static event Action<GK_LeaderboardResult> OnScoreSubmitted = delegate { };
    public static event Action<Result> OnScoresListLoaded = delegate { };
    public static event Action<GK_LeaderboardResult> OnLeadrboardInfoLoaded = delegate { };
    public static event Action<Result> OnAchievementsLoaded = delegate { };
    public static event Action<GK_AchievementProgressResult> OnAchievementsProgress = delegate { };

    private bool initialized, initStarted;
    private GK_Player player;
    private readonly Dictionary<string, GK_Leaderboard> leaderboards = new Dictionary<string, GK_Leaderboard>();
    private readonly List<GK_AchievementTemplate> achievements = new List<GK_AchievementTemplate>();

    public static bool IsInitialized { get { return HasInstance && Instance.initialized; } }

    /// <summary>The authenticated local player (null before Init answers).</summary>
    public static GK_Player Player { get { return HasInstance ? Instance.player : null; } }

    public static List<GK_AchievementTemplate> Achievements { get { return Instance.achievements; } }

    /// <summary>Authenticates the device's account (a stable id made from the user name) on a later frame.</summary>
    public static void Init()
    {
        GameCenterManager gc = Instance;
        if (gc.initStarted)
        {
            return;
        }
        gc.initStarted = true;
        gc.Later(() =>
        {
            string user = Environment.UserName;
            // The player id is derived from the user name here, whereas Game Center gives the id
            // of the signed-in account.
            gc.player = new GK_Player("G:" + (uint)user.Aggregate(17, (h, c) => h * 31 + c), user);
            gc.initialized = true;
            OnAuthFinished(new Result());
            OnAchievementsLoaded(new Result());
        });
    }

    public static GK_Leaderboard GetLeaderboard(string leaderboardId)
    {
        GK_Leaderboard board;
        if (!Instance.leaderboards.TryGetValue(leaderboardId, out board))
        {
            board = new GK_Leaderboard(leaderboardId);
            Instance.leaderboards[leaderboardId] = board;
        }
        return board;
    }

    private static Error NotAuthenticated()
    {
        return IsInitialized ? null : new Error(6, "The local player is not authenticated");
    }

    public static void ReportScore(long score, string leaderboardId)
    {
        GK_Leaderboard board = GetLeaderboard(leaderboardId);
        Error error = NotAuthenticated();
        if (error == null)
        {
            board.Submit(Player, score);
        }
        Instance.Later(() => OnScoreSubmitted(new GK_LeaderboardResult(board, error)));
    }

    public static void LoadLeaderboardInfo(string leaderboardId)
    {
        GK_Leaderboard board = GetLeaderboard(leaderboardId);
        Error error = NotAuthenticated();
        Instance.Later(() => OnLeadrboardInfoLoaded(new GK_LeaderboardResult(board, error)));
    }

    /// <summary>
    /// from, to, timeSpan and collection are ignored here; Game Center would load just that range
    /// of that board, while this stub only raises the event with the whole board.
    /// </summary>
    public static void LoadScore(string leaderboardId, int from, int to, GK_TimeSpan timeSpan, GK_CollectionType collection)
    {
        GK_Leaderboard board = GetLeaderboard(leaderboardId);
        Error error = NotAuthenticated();
        Instance.Later(() => OnScoresListLoaded(new GK_LeaderboardResult(board, error)));
    }

    public static void SubmitAchievement(float percent, string achievementId, bool notifyComplete)
    {
        if (!IsInitialized)
        {
            return;
        }
        GK_AchievementTemplate ach = Instance.achievements.FirstOrDefault(a => a.Id == achievementId);
        if (ach == null)
        {
            ach = new GK_AchievementTemplate { Id = achievementId };
            Instance.achievements.Add(ach);
        }
        ach.Progress = Math.Max(ach.Progress, percent);
        if (notifyComplete && ach.Progress >= 100f)
        {
            Debug.Log("[Game Center] achievement completed " + achievementId);
        }
        Instance.Later(() => OnAchievementsProgress(new GK_AchievementProgressResult(ach)));
    }

    public static void ShowLeaderboard(string leaderboardId)
    {
        string text = "[Game Center] leaderboard " + leaderboardId + ":";
        foreach (GK_Score score in GetLeaderboard(leaderboardId).Ranked())
        {
            text += "\n  " + score.Rank + ". " + score.Player.Alias + " " + score.LongScore;
        }
        Debug.Log(text);
    }

    public static void ShowAchievements()
    {
        string text = "[Game Center] achievements:";
        foreach (GK_AchievementTemplate ach in Instance.achievements)
        {
            text += "\n  " + ach.Id + " " + ach.Progress + "%";
        }
        Debug.Log(text);
    }
}
