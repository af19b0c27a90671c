/*
 * Tests of daily missions, achievements, notification marks and the rate popup, each on a freshly
 * started game. Missions and Row find the mission controller and one listed row in the scene. The
 * tests set statistics in the player's profile and ask SocialController or MissionViewController
 * to recount. They then read the profile, the credits and gems, and the UI. Some tests call Start
 * again to check what the preferences file keeps across a restart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>Daily missions, achievements, notification marks, the rate popup; and the rules of
/// MissionViewController and SocialController they rest on.</summary>
public class SocialTests : SceneTest
{
    static GameStatistics Stats => Conf.GamePlayStatistics;
    /// <summary>
    /// Looked up on each use, so after a restart it finds the controller of the new scene.
    /// </summary>
    static MissionViewController Missions => UnityEngine.Object.FindObjectOfType<MissionViewController>();

    static MissionView Row(int missionId)
    {
        // FirstOrDefault gives null once a mission's row is gone, which the tests use to check
        // that a collected mission leaves the grid.
        return Missions.MissionsGrid.GetComponentsInChildren<MissionView>().FirstOrDefault(r => r.MissionModel.MissionId == missionId);
    }

    [Fact]
    public void MissionsOfTheDayAreListedAndADoneOneIsCollected()
    {
        Start();
        // A fresh profile gets five missions for the day, including the tutorial mission 10, and
        // the grid lists one row for each.
        Assert.Equal(5, Conf.PlayerMissions.Count);
        Assert.True(Conf.PlayerMissions.ContainsKey(10));
        Assert.Equal(5, Missions.MissionsGrid.GetComponentsInChildren<MissionView>().Length);
        Assert.Equal("0 / 1", Row(10).StatusLabel.text);

        // Finishing the tutorial marks mission 10 done when the bonuses window opens.
        Stats.Tutorial = 1;
        UIWindow.GetWindow(DialogController.BONUSES_DLG).Show();
        Assert.True(Row(10).IsCompleted);
        Assert.True(Row(10).CollectButton.gameObject.activeSelf);

        // Collecting pays 500 credits and 5 gems, removes the row and marks the reward received.
        // It also shows the purchase-executed dialog titled with the mission's name.
        Row(10).CollectButton.SendMessage("OnClick");
        FrameDriver.Run(0.1f);
        Assert.Equal(500, GlobalController.Instance.PlayerCredits);
        Assert.Equal(5, GlobalController.Instance.PlayerGems);
        Assert.Null(Row(10));
        Assert.True((bool)Conf.PlayerMissions[10].RewardRecieved);
        Assert.True(UIWindow.IsShown(DialogController.PURCHASE_EXECUTED_DLG));
        Assert.Equal("Finish the tutorial", DialogController.Instance.RewardTitle);

        // A restart reads the saved profile. The credits stay 500 and the collected mission is not
        // listed again.
        Start();
        Assert.Equal(500, GlobalController.Instance.PlayerCredits);
        Assert.Null(Row(10));
    }

    [Fact]
    public void AWonMatchEarnsAchievementsThatTheWindowListsUnlocked()
    {
        Start();
        WinLevel(1);
        // The won match held 2 castles (Conqueror) and lost none (Flawless).
        Assert.Equal(new[] { 1, 7 }, Conf.CompletedAchievements.OrderBy(i => i));
        // The menu FSM's GainedAchs and Ach1Name variables carry the count of achievements won and
        // the name of the first.
        PlayMakerFSM fsm = GameController.Instance.MenuFSM;
        Assert.Equal(2, fsm.FsmVariables.GetFsmInt("GainedAchs").Value);
        Assert.Equal("Conqueror", fsm.FsmVariables.GetFsmString("Ach1Name").Value);
        // Win 200 (first win bonus included) plus the rewards of the two achievements.
        Assert.Equal(200 + 500 + 1000, GlobalController.Instance.PlayerCredits);

        // The window lists all eight achievements, and only the two earned rows show their active
        // object. rows[0] is the earned Conqueror. rows[1], the locked Slayer, fills AchLockName
        // instead of AchName.
        UIWindow.GetWindow(DialogController.ACHIEVEMENTS_DLG).Show();
        AchievementItemView[] rows = UnityEngine.Object.FindObjectOfType<AchievementsViewController>().AchGrid.GetComponentsInChildren<AchievementItemView>();
        Assert.Equal(8, rows.Length);
        Assert.Equal(2, rows.Count(r => r.ActiveGo.activeSelf));
        Assert.Equal("Conqueror", rows[0].AchName.text);
        Assert.Equal("Slayer", rows[1].AchLockName.text);
        Assert.False(rows[1].ActiveGo.activeSelf);
    }

    [Fact]
    public void ARaisedMarkPulsesUntilItsButtonIsTapped()
    {
        Start();
        // The mark starts hidden, at alpha 0.
        UISprite mark = GameObject.Find("Notifications/MissionsDone/Mark").GetComponent<UISprite>();
        Assert.Equal(0f, mark.alpha);
        // Finishing the tutorial completes its mission, which raises the mark.
        Stats.Tutorial = 1;
        // Two seconds of frames, 60 steps of 1/30 s, are sampled for the highest alpha. A pulse
        // moves the alpha up and down, so a single reading could land low.
        SocialController.Instance.TriggerCalculateMissions();
        float max = 0;
        for (int i = 0; i < 60; i++)
        {
            FrameDriver.Step(1f / 30f);
            max = Math.Max(max, mark.alpha);
        }
        Assert.True(max > 0.5f);
        // Another notification's mark stays at 0, so only the raised one pulses.
        Assert.Equal(0f, GameObject.Find("Notifications/CollectFbGold/Mark").GetComponent<UISprite>().alpha);

        // Tapping the mark's button and a second of frames bring its alpha back to 0.
        GameObject.Find("Notifications/MissionsDone/Button").SendMessage("OnClick");
        FrameDriver.Run(1f);
        Assert.Equal(0f, mark.alpha);
    }

    [Fact]
    public void TheRatePopupComesAfterTenLaunchesAndRemindStartsTheCountAgain()
    {
        // Each of the first ten starts adds one to appStart. The count carries across restarts
        // because the test keeps the same preferences file.
        for (int launch = 1; launch <= 10; launch++)
        {
            Start();
            FrameDriver.Run(3f);
            Assert.Equal(launch, ObscuredPrefs.GetInt("appStart", 0));
        }
        // The eleventh launch shows the popup; "remind me" (the default answer) restarts the count.
        Start();
        FrameDriver.Run(3f);
        Assert.Equal(0, ObscuredPrefs.GetInt("appStart", 0));
        Assert.Equal(0, (int)Stats.RateOnStore);

        // With the count put back to 10, the next start shows the popup and GAME_RATE_ANSWER
        // answers it RATED. RateOnStore becomes 1 and the count is not reset, ending at 11 after
        // the two starts.
        ObscuredPrefs.SetInt("appStart", 10);
        Environment.SetEnvironmentVariable("GAME_RATE_ANSWER", "RATED");
        Start();
        FrameDriver.Run(3f);
        Start();
        FrameDriver.Run(3f);
        Assert.Equal(1, (int)Stats.RateOnStore);
        Assert.Equal(11, ObscuredPrefs.GetInt("appStart", 0));
    }

    [Fact]
    public void ANewDayDropsCollectedAndUnfinishedRepeatablesAndOpensChildren()
    {
        Start();
        // Every mission but the tutorial's is treated as repeatable. The first is set collected,
        // the second left unfinished and the third done but not collected.
        List<int> repeatables = Conf.PlayerMissions.Keys.Where(k => k != 10).ToList();
        MissionTrack collected = Conf.PlayerMissions[repeatables[0]];
        collected.IsCompleted = true;
        collected.RewardRecieved = true;
        MissionTrack unfinished = Conf.PlayerMissions[repeatables[1]];
        MissionTrack uncollected = Conf.PlayerMissions[repeatables[2]];
        uncollected.IsCompleted = true;
        // MaxMissions is raised so the recount is not capped. On the same day, mission 11 is still
        // not added although the tutorial is done.
        Missions.MaxMissions = 100;
        Stats.Tutorial = 1;
        Missions.CalculateMissions();
        MissionTrack tutorial = Conf.PlayerMissions[10];
        Assert.True((bool)tutorial.IsCompleted);
        Assert.False(Conf.PlayerMissions.ContainsKey(11));

        // The value picks 1 or 2, whichever is not today's day of the month, so the stored date no
        // longer matches and the recount starts a new day.
        Conf.DateOfMissions = DateTime.Now.Day == 1 ? 2 : 1;
        Missions.CalculateMissions();
        // GetValueOrDefault gives null when the key is gone, so these pass whether the mission was
        // dropped or replaced by a new track.
        Assert.NotSame(collected, Conf.PlayerMissions.GetValueOrDefault(repeatables[0]));
        Assert.NotSame(unfinished, Conf.PlayerMissions.GetValueOrDefault(repeatables[1]));
        Assert.Same(tutorial, Conf.PlayerMissions[10]);
        Assert.Same(uncollected, Conf.PlayerMissions[repeatables[2]]);
        // Children of the done tutorial open; the children of Facebook Connect wait for it.
        Assert.True(Conf.PlayerMissions.ContainsKey(11));
        Assert.True(Conf.PlayerMissions.ContainsKey(15));
        Assert.False(Conf.PlayerMissions.ContainsKey(13));
        // The stored date becomes today as a yyyyMMdd number.
        int today = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
        Assert.Equal(today, Conf.DateOfMissions);

        // A reward collected after the date changed refreshes the day inside the grant.
        Conf.DateOfMissions = 1;
        // The bonus is paid with the stale date stored. The mission is still marked received and
        // the date is set back to today.
        SocialController.Instance.AddMissionBonus(500, 5, "Tutorial", 10);
        Assert.True((bool)tutorial.RewardRecieved);
        Assert.Equal(today, Conf.DateOfMissions);
    }

    [Fact]
    public void ProgressIsClampedAtMaxValue()
    {
        Start();
        // Mission 5 is added by hand and counts DailyUnitsKilled. A value of 400 is stored as it
        // is and leaves the mission open. A value of 5000 is clamped to the maximum of 1000 and
        // completes it.
        Conf.PlayerMissions[5] = new MissionTrack(GlobalController.Instance.GameMissionsContainer.GetMission(5));
        Stats.DailyUnitsKilled = 400;
        SocialController.Instance.TriggerCalculateMissions();
        Assert.Equal(400, (int)Conf.PlayerMissions[5].CurrValue);
        Assert.False((bool)Conf.PlayerMissions[5].IsCompleted);
        Stats.DailyUnitsKilled = 5000;
        SocialController.Instance.TriggerCalculateMissions();
        Assert.Equal(1000, (int)Conf.PlayerMissions[5].CurrValue);
        Assert.True((bool)Conf.PlayerMissions[5].IsCompleted);
    }

    [Fact]
    public void AMissionRewardIsPaidOnce()
    {
        Start();
        int granted = 0;
        Action<int> count = id => granted++;
        // The handler is on a static event, so finally removes it to keep it from counting in
        // other tests.
        SocialController.RewardGrantged += count;
        try
        {
            Stats.Tutorial = 1;
            SocialController.Instance.TriggerCalculateMissions();
            // The second call for mission 10 pays nothing and raises no event, since the first
            // marked the track received.
            SocialController.Instance.AddMissionBonus(500, 5, "Tutorial", 10);
            SocialController.Instance.AddMissionBonus(500, 5, "Tutorial", 10);
            Assert.Equal(500, GlobalController.Instance.PlayerCredits);
            Assert.Equal(1, granted);
            // Rewards of no mission (a friend who joined) are paid each time.
            SocialController.Instance.AddMissionBonus(1000, 100, "Friend");
            Assert.Equal(1500, GlobalController.Instance.PlayerCredits);
            // RewardMsg lists credits then gems. Each amount is followed by its sprite tag: sprite
            // 1 after credits and sprite 0 after gems.
            Assert.Equal("1000  <color=white><sprite=1></color>  100  <color=white><sprite=0></color>", DialogController.Instance.RewardMsg);
        }
        finally
        {
            SocialController.RewardGrantged -= count;
        }
    }

    [Fact]
    public void EachAchievementTypeComparesItsStatistic()
    {
        Start();
        // These values are one short of their thresholds, 199 kills and 9 wins, so no achievement
        // is earned.
        Stats.UnitsKilled = 199;
        Stats.GameWins = 9;
        Stats.BasesLost = 0;
        Assert.Empty(SocialController.Instance.CalculateAchievements());
        Stats.UnitsKilled = 200;
        Stats.GameWins = 10;
        Stats.AccumulatedWins = 5;
        Stats.UnitsSpawned = 1000;
        Stats.BasesCaptured = 2;
        Stats.UpgradesMade = 5;
        Stats.CapturedAll = true;
        // Outside a match the counted statistics and CapturedAll earn; BasesLost needs a won match.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 8 }, SocialController.Instance.CalculateAchievements().Select(a => a.Id).OrderBy(i => i));
        // A second call returns nothing, since the earned achievements are stored in
        // CompletedAchievements and not earned twice.
        Assert.Empty(SocialController.Instance.CalculateAchievements());
        Assert.Equal(7, Conf.CompletedAchievements.Count);
    }

    [Fact]
    public void ATutorialWinEarnsNoAchievement()
    {
        Start();
        // Winning level 0 sets Tutorial to 1 but earns no achievement.
        WinLevel(0);
        Assert.Equal(1, (int)Stats.Tutorial);
        Assert.Empty(Conf.CompletedAchievements);
    }
}
