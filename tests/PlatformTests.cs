using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 11, 12 and 14 on the platforms: Google Play, Game Center and Twitter.</summary>
public class PlatformTests : IDisposable
{
    static void Boot(string platform = null, string googleFail = null, string twitterRefuse = null)
    {
        Environment.SetEnvironmentVariable("GAME_PLATFORM", platform);
        Environment.SetEnvironmentVariable("GAME_GOOGLE_FAIL", googleFail);
        Environment.SetEnvironmentVariable("GAME_TWITTER_REFUSE", twitterRefuse);
        PlayerPrefs.DeleteAll();
        SceneBuilder.Build();
        FrameDriver.Run(1f);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_PLATFORM", null);
        Environment.SetEnvironmentVariable("GAME_GOOGLE_FAIL", null);
        Environment.SetEnvironmentVariable("GAME_TWITTER_REFUSE", null);
    }

    [Fact]
    public void AGoogleLoginRegistersOnTheScoreServerAndAScoreReachesTheAndroidGrid()
    {
        Boot();
        Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.State);
        Assert.True(NQGame.Instance.IsAuthed);

        SocialController.Instance.SubmitScore(4321);
        FrameDriver.Run(1f);
        LBData row = Assert.Single(GoogleGame.Instance.GameScores);
        Assert.Equal("4321", row.UserScore);
        Assert.Equal("ANDROID", row.UserPlatform);
        Assert.Equal(GooglePlayManager.Instance.player.name, row.UserName);
    }

    [Fact]
    public void ATweetIsCountedForTheMissions()
    {
        Boot();
        GameStatistics stats = GlobalController.Instance.PlayerConf.GamePlayStatistics;
        int before = (int)stats.TwitterShare;
        SocialController.Instance.ShareTwitter();
        FrameDriver.Run(1f);
        Assert.True(TwitterGame.Instance.IsAuthenticated);
        Assert.Equal(before + 1, (int)stats.TwitterShare);
    }

    [Fact]
    public void IosGameRegistersItsGameCenterHandlersWhileEnabled()
    {
        Boot("IPhonePlayer");
        Assert.True(GameCenterManager.IsInitialized);
        Assert.True(NQGame.Instance.IsAuthed);

        SocialController.Instance.SubmitScore(77);
        FrameDriver.Run(1f);
        Assert.Equal("77", Assert.Single(IosGame.Instance.GameScores).UserScore);

        IosGame.Instance.gameObject.SetActive(false);
        GameCenterManager.ReportScore(99, IosGame.Instance.LEADERBOARD_ID);
        GameCenterManager.LoadScore(IosGame.Instance.LEADERBOARD_ID, 1, 30, GK_TimeSpan.ALL_TIME, GK_CollectionType.FRIENDS);
        FrameDriver.Run(1f);
        Assert.Equal("77", Assert.Single(IosGame.Instance.GameScores).UserScore);
    }

    [Fact]
    public void GoogleCallsAreSkippedWhileNotConnected()
    {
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
        int before = (int)stats.TwitterShare;
        bool? answer = null;
        TwitterGame.Instance.PostFeed("hello", ok => answer = ok);
        SocialController.Instance.ShareTwitter();
        FrameDriver.Run(1f);
        Assert.False(answer);
        Assert.False(TwitterGame.Instance.IsAuthenticated);
        Assert.Equal(before, (int)stats.TwitterShare);
    }
}
