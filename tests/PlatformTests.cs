/*
 * Tests of the platform layers, each run on SceneTest's fresh-device start. Boot sets three
 * environment settings before Start builds the scene: the platform, a Google failure and a Twitter
 * refusal. Each test therefore fixes its platform and failure mode up front. The tests drive the
 * game through scene messages or singletons and let FrameDriver run a second so the callbacks
 * land. They then check counters in the player's statistics, the mission table and the score lists
 * of the platform singletons.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Twitter, and the platform rules of Game Center and Google Play.</summary>
public class PlatformTests : SceneTest
{
    /// <summary>
    /// Passing null clears a setting, so an omitted argument leaves its default. All three are set
    /// before Start, so the scene built by Start already sees them.
    /// </summary>
    static void Boot(string platform = null, string googleFail = null, string twitterRefuse = null)
    {
        Environment.SetEnvironmentVariable("GAME_PLATFORM", platform);
        Environment.SetEnvironmentVariable("GAME_GOOGLE_FAIL", googleFail);
        Environment.SetEnvironmentVariable("GAME_TWITTER_REFUSE", twitterRefuse);
        Start(1f);
    }

    [Fact]
    public void ATweetIsCountedForTheMissions()
    {
        Boot();
        // Mission 14 is put into the player's table by hand so that the bonuses window lists a row
        // for it. The row is then picked out by that id.
        Conf.PlayerMissions[14] = new MissionTrack(Global.GameMissionsContainer.GetMission(14));
        UIWindow.GetWindow(DialogController.BONUSES_DLG).Show();
        MissionView row = UnityEngine.Object.FindObjectsOfType<MissionView>().Single(r => r.MissionModel.MissionId == 14);
        // OnClick is what a tap sends. The second of frames that follows lets the sign-in and the
        // post finish before the share counter and the mission are read.
        row.ActionButton.SendMessage("OnClick");
        FrameDriver.Run(1f);
        Assert.True(TwitterGame.Instance.IsAuthenticated);
        Assert.Equal(1, (int)Conf.GamePlayStatistics.TwitterShare);
        Assert.True((bool)Conf.PlayerMissions[14].IsCompleted);

        // A later sign-in posts nothing again.
        TwitterGame.Instance.Login();
        FrameDriver.Run(1f);
        Assert.Equal(1, (int)Conf.GamePlayStatistics.TwitterShare);
    }

    [Fact]
    public void IosGameRegistersItsGameCenterHandlersWhileEnabled()
    {
        Boot("IPhonePlayer");
        Assert.True(GameCenterManager.IsInitialized);
        Assert.True(NQGame.Instance.IsAuthed);

        SocialController.Instance.SubmitScore(77);
        FrameDriver.Run(1f);
        // Assert.Single checks that the list has exactly one entry and returns it. Loading the
        // boards again must not add a second entry.
        Assert.Equal("77", Assert.Single(IosGame.Instance.GameScores).UserScore);
        IosGame.Instance.LoadLeaderboards();
        FrameDriver.Run(1f);
        Assert.Single(IosGame.Instance.GameScores);

        // After the object is deactivated, a score reported and loaded straight through
        // GameCenterManager must not reach GameScores. GameScores still holds only the 77
        // submitted while it was active.
        IosGame.Instance.gameObject.SetActive(false);
        GameCenterManager.ReportScore(99, IosGame.Instance.LEADERBOARD_ID);
        GameCenterManager.LoadScore(IosGame.Instance.LEADERBOARD_ID, 1, 30, GK_TimeSpan.ALL_TIME, GK_CollectionType.FRIENDS);
        FrameDriver.Run(1f);
        Assert.Equal("77", Assert.Single(IosGame.Instance.GameScores).UserScore);
    }

    [Fact]
    public void GoogleCallsAreSkippedWhileNotConnected()
    {
        // With the Google failure set, the connection stays disconnected and no player exists. The
        // score and achievement calls that follow must leave the leaderboard and GameScores empty,
        // and Dispose's check of frame errors catches any error they raise.
        Boot(googleFail: "1");
        Assert.Equal(GPConnectionState.STATE_DISCONNECTED, GooglePlayConnection.State);
        Assert.Null(GooglePlayManager.Instance.player);

        SocialController.Instance.SubmitScore(500);
        Singleton<GoogleGame>.Instance.SubmitAchievement("CgkIach");
        FrameDriver.Run(1f);
        Assert.Null(GooglePlayManager.Instance.GetLeaderBoard(GoogleGame.Instance.LEADERBOARD_ID).GetScore(1, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL));
        Assert.Empty(GoogleGame.Instance.GameScores);
    }

    [Fact]
    public void ARefusedTwitterLoginPostsNothingAndCountsNothing()
    {
        Boot(twitterRefuse: "1");
        GameStatistics stats = GlobalController.Instance.PlayerConf.GamePlayStatistics;
        // The counter is read before the calls, so the test holds whatever value the start left
        // rather than assuming zero.
        int before = (int)stats.TwitterShare;
        bool? answer = null;
        // answer stays null until the callback runs. Assert.False on a bool? also fails on null,
        // so it proves the callback ran and gave false.
        TwitterGame.Instance.PostFeed("hello", ok => answer = ok);
        SocialController.Instance.ShareTwitter();
        FrameDriver.Run(1f);
        Assert.False(answer);
        Assert.False(TwitterGame.Instance.IsAuthenticated);
        Assert.Equal(before, (int)stats.TwitterShare);
    }
}
