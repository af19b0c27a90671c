using System;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;

/// <summary>
/// Joins the game to the platform services (Google Play, Game Center, Facebook, Twitter, the score
/// server), raises notifications and mission recalculation, pays mission rewards and earns
/// achievements.
/// </summary>
public class SocialController : Singleton<SocialController>
{
    public static event Action DoCalculateMissions = delegate { };
    public static event Action<NQIconNotificationType> DoShowNotification = delegate { };
    /// <summary>
    /// Raised after a reward is paid, with the mission id (-1 for rewards of no mission).
    /// </summary>
    public static event Action<int> RewardGrantged = delegate { };

    /// <summary>
    /// Login of the Windows player (the Windows object).
    /// </summary>
    public WindowsGame WindowsGame;

    /// <summary>
    /// The ending match that CalculateAchievements has counted.
    /// </summary>
    GameStatistics countedMatch;

    public string GoogleURL
    {
        get { return "https://play.google.com/store/apps/details?id=" + Application.identifier; }
    }

    void OnEnable()
    {
        NQFacebook.OnLoginComplete += OnFbLoginComplete;
        NQFacebook.OnLoadSelfData += OnFbLoadSelfData;
        NQFacebook.OnShareLink += OnFbShareLink;
        NQFacebook.OnSendInvite += OnFbSendInvite;
        GooglePlayConnection.ActionConnectionResultReceived += OnGoogleConnectionResult;
        GameCenterManager.OnAuthFinished += OnGameCenterAuthFinished;
    }

    void OnDisable()
    {
        NQFacebook.OnLoginComplete -= OnFbLoginComplete;
        NQFacebook.OnLoadSelfData -= OnFbLoadSelfData;
        NQFacebook.OnShareLink -= OnFbShareLink;
        NQFacebook.OnSendInvite -= OnFbSendInvite;
        GooglePlayConnection.ActionConnectionResultReceived -= OnGoogleConnectionResult;
        GameCenterManager.OnAuthFinished -= OnGameCenterAuthFinished;
    }

    /// <summary>
    /// Starts the services of the running platform.
    /// </summary>
    public void Init()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                Singleton<GoogleGame>.Instance.Connect();
                NQFacebook.Instance.Init();
                Singleton<TwitterGame>.Instance.Init();
                break;
            case RuntimePlatform.IPhonePlayer:
                Singleton<IosGame>.Instance.Connect();
                NQFacebook.Instance.Init();
                Singleton<TwitterGame>.Instance.Init();
                break;
            case RuntimePlatform.WebGLPlayer:
                NQFacebook.Instance.Init();
                break;
            case RuntimePlatform.WindowsPlayer:
                WindowsGame.LoginPlayer();
                break;
        }
    }

    public void RaiseNotification(NQIconNotificationType type)
    {
        DoShowNotification(type);
    }

    public void TriggerCalculateMissions()
    {
        DoCalculateMissions();
    }

    public void AddMissionBonus(int gold, int gems, string title)
    {
        AddMissionBonus(gold, gems, title, -1);
    }

    /// <summary>
    /// Pays a reward, shows it in the reward dialog, raises RewardGrantged and saves. A mission's
    /// reward is paid once: a collected mission pays nothing.
    /// </summary>
    public void AddMissionBonus(int gold, int gems, string title, int missionId)
    {
        MissionTrack track;
        if (GlobalController.Instance.PlayerConf.PlayerMissions.TryGetValue(missionId, out track) && (bool)track.RewardRecieved)
        {
            return;
        }
        GlobalController.Instance.GameSource(gold, gems);

        string msg = string.Empty;
        if (gold > 0)
        {
            msg += gold + "  <color=white><sprite=1></color>  ";
        }
        if (gems > 0)
        {
            msg += gems + "  <color=white><sprite=0></color>";
        }
        Singleton<DialogController>.Instance.RewardTitle = title;
        Singleton<DialogController>.Instance.RewardMsg = msg.Trim();
        Singleton<DialogController>.Instance.RewardSprite = gold > 0 ? "GoldIco" : "diamond";
        UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show();

        RewardGrantged(missionId);
        GlobalController.Instance.SaveState();
    }

    /// <summary>
    /// Earns every achievement not yet in PlayerConf.CompletedAchievements whose statistic reaches
    /// its ActivationAmmount, sends it to the services that are up and returns the earned ones.
    /// </summary>
    public List<GameAchievement> CalculateAchievements()
    {
        PlayerConf conf = GlobalController.Instance.PlayerConf;
        GameStatistics match = EndingMatchStatistics();
        List<GameAchievement> earned = new List<GameAchievement>();
        foreach (GameAchievement ach in GlobalController.Instance.GameAchievements)
        {
            if (!conf.IsAchUnlocked(ach.Id) && IsAchieved(ach, conf.GamePlayStatistics, match))
            {
                conf.CompletedAchievements.Add(ach.Id);
                earned.Add(ach);
                SendAchievement(ach);
            }
        }
        if (earned.Count > 0)
        {
            GlobalController.Instance.SaveState();
        }
        return earned;
    }

    /// <summary>
    /// Statistics of the won match that GameController.EndGame is ending, which it has not yet
    /// appended to the totals (it calls CalculateAchievements before SetGameStatistics): the
    /// match is over, the human alive and the match not counted here before. Null otherwise: no
    /// match, one running, one lost or quit (EndGame appends a loss at once, StopGame clears
    /// Players), or one already counted and so appended.
    /// </summary>
    GameStatistics EndingMatchStatistics()
    {
        GameController gc = Singleton<GameController>.Instance;
        if (gc.RealPlayer == null || !gc.Players.Contains(gc.RealPlayer) || gc.GameState != GameState.Idle
            || !gc.RealPlayer.IsAlive || gc.RealPlayer.PlayerGameStats == countedMatch)
        {
            return null;
        }
        countedMatch = gc.RealPlayer.PlayerGameStats;
        return countedMatch;
    }

    /// <summary>
    /// Counted statistics compare the totals plus the ending match with at least
    /// ActivationAmmount; CapturedAll is earned by a match taking all castles but at most one;
    /// BasesLost by a won match losing at most ActivationAmmount castles.
    /// </summary>
    static bool IsAchieved(GameAchievement ach, GameStatistics total, GameStatistics match)
    {
        switch (ach.AchActivationType)
        {
            case AchActivationType.CapturedAll:
                return (bool)total.CapturedAll || (match != null && (int)match.BasesCaptured >= (int)match.BasesAtGameStart - 1);
            case AchActivationType.BasesLost:
                return match != null && (int)match.BasesLost <= ach.ActivationAmmount;
            default:
                return GetStatistic(ach.AchActivationType, total) + (match == null ? 0 : GetStatistic(ach.AchActivationType, match)) >= ach.ActivationAmmount;
        }
    }

    static int GetStatistic(AchActivationType type, GameStatistics gs)
    {
        switch (type)
        {
            case AchActivationType.GameWins: return (int)gs.GameWins;
            case AchActivationType.AccumulatedWins: return (int)gs.AccumulatedWins;
            case AchActivationType.UnitsKilled: return (int)gs.UnitsKilled;
            case AchActivationType.UnitsSpawned: return (int)gs.UnitsSpawned;
            case AchActivationType.BasesCaptured: return (int)gs.BasesCaptured;
            case AchActivationType.UpgradesMade: return (int)gs.UpgradesMade;
            default: return 0;
        }
    }

    void SendAchievement(GameAchievement ach)
    {
        if (Singleton<NQGame>.Instance.IsAuthed)
        {
            Singleton<NQGameCeneter>.Instance.UnlockAchievement(ach.Id.ToString());
        }
        if (NQFacebook.Instance.IsLoggedIn)
        {
            Singleton<FacebookGame>.Instance.UnlockAchievement(ach.FacebookID);
        }
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                Singleton<GoogleGame>.Instance.SubmitAchievement(ach.AndroidID);
                break;
            case RuntimePlatform.IPhonePlayer:
                Singleton<IosGame>.Instance.SubmitAchievement(ach.IosID);
                break;
        }
    }

    public void SubmitScore(int score)
    {
        if (Singleton<NQGame>.Instance.IsAuthed)
        {
            Singleton<NQGame>.Instance.SubmitScore(score);
        }
        if (NQFacebook.Instance.IsLoggedIn)
        {
            Singleton<FacebookGame>.Instance.SubmitScore(score);
        }
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                Singleton<GoogleGame>.Instance.SubmitScore(score);
                break;
            case RuntimePlatform.IPhonePlayer:
                Singleton<IosGame>.Instance.SubmitScore(score);
                break;
        }
    }

    public void ShownativeLeaderboard()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                Singleton<GoogleGame>.Instance.ShowLeaderboard();
                break;
            case RuntimePlatform.IPhonePlayer:
                Singleton<IosGame>.Instance.ShowLeaderboard();
                break;
        }
    }

    public void ShownativeAchievements()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                Singleton<GoogleGame>.Instance.ShowAchievements();
                break;
            case RuntimePlatform.IPhonePlayer:
                GameCenterManager.ShowAchievements();
                break;
        }
    }

    public void FbLogin()
    {
        Singleton<FacebookGame>.Instance.Login();
    }

    /// <summary>
    /// Shares the game's link on Facebook; a shared link counts for the share missions.
    /// </summary>
    public void ShareFbLink()
    {
        Singleton<FacebookGame>.Instance.ShareLink();
    }

    /// <summary>
    /// Tweets the game's message; a posted tweet counts for the tweet missions.
    /// </summary>
    public void ShareTwitter()
    {
        Singleton<TwitterGame>.Instance.PostFeed(LanguageManager.Instance.GetTextValue("Social.TweetMessage"), (ok) =>
        {
            if (ok)
            {
                GlobalController.Instance.PlayerConf.GamePlayStatistics.TwitterShare = (int)GlobalController.Instance.PlayerConf.GamePlayStatistics.TwitterShare + 1;
                CountedSocialAction();
            }
        });
    }

    /// <summary>
    /// Saves a changed social counter and recalculates the missions that read it.
    /// </summary>
    void CountedSocialAction()
    {
        GlobalController.Instance.SaveState();
        TriggerCalculateMissions();
    }

    #region Handlers

    void OnFbLoginComplete(FBResult res)
    {
        if (string.IsNullOrEmpty(res.Error) && NQFacebook.Instance.IsLoggedIn)
        {
            GlobalController.Instance.PlayerConf.GamePlayStatistics.FbConnect = (int)GlobalController.Instance.PlayerConf.GamePlayStatistics.FbConnect + 1;
            CountedSocialAction();
        }
    }

    void OnFbLoadSelfData(FBUserInfoResult res)
    {
        Singleton<NQGame>.Instance.LoginWithFacebook(res);
    }

    void OnFbShareLink(FBShareLinkResult res)
    {
        if (res.IsSucceeded)
        {
            GlobalController.Instance.PlayerConf.GamePlayStatistics.FbShare = (int)GlobalController.Instance.PlayerConf.GamePlayStatistics.FbShare + 1;
            CountedSocialAction();
        }
    }

    /// <summary>
    /// Each friend newly invited is kept in PlayerConf.InvitedUsers with the request id and counts
    /// for the invite missions.
    /// </summary>
    void OnFbSendInvite(FBAppRequestResult res)
    {
        if (!string.IsNullOrEmpty(res.Error))
        {
            return;
        }
        foreach (string userId in res.To)
        {
            if (GlobalController.Instance.PlayerConf.AddInvitedUser(userId, res.RequestId))
            {
                GlobalController.Instance.PlayerConf.GamePlayStatistics.FbInvites = (int)GlobalController.Instance.PlayerConf.GamePlayStatistics.FbInvites + 1;
            }
        }
        CountedSocialAction();
    }

    void OnGoogleConnectionResult(GooglePlayConnectionResult result)
    {
        if (result.IsSuccess)
        {
            Singleton<NQGame>.Instance.LoginWithGoogle(GooglePlayManager.Instance.player);
        }
    }

    void OnGameCenterAuthFinished(SA.Common.Models.Result res)
    {
        if (res.IsSucceeded)
        {
            Singleton<NQGame>.Instance.LoginWithIos(GameCenterManager.Player);
        }
    }

    #endregion
}
