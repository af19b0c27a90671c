using System;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1, 17 and 20: boot with data and the saved profile, the profile editor, the Windows name; and the
/// rules of GlobalController and GameDB they rest on.</summary>
public class BootTests : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "boot-tests-" + Guid.NewGuid().ToString("N") + ".txt");

    public BootTests()
    {
        // A preferences file, so that a profile survives a rebuilt scene as it survives a restart.
        Environment.SetEnvironmentVariable("GAME_PREFS", prefs);
        Environment.SetEnvironmentVariable("GAME_PLATFORM", null);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_PREFS", null);
        Environment.SetEnvironmentVariable("GAME_PLATFORM", null);
        File.Delete(prefs);
    }

    static SceneBuilder Start()
    {
        SceneBuilder scene = SceneBuilder.Build();
        FrameDriver.Run(0.5f);
        return scene;
    }

    [Fact]
    public void BootLoadsTheDataAndANewProfileAndTheHeaderShowsIt()
    {
        SceneBuilder scene = Start();
        GlobalController g = GlobalController.Instance;
        Assert.Equal(2, g.GetLevelModel(0).Players);
        Assert.Equal(6, g.Skills.SkillTree.Count);
        Assert.Equal(21, g.GameMissions.Count);
        Assert.Equal(8, g.GameAchievements.Count);
        Assert.Equal(MissionType.TUTORIAL, g.GameMissionsContainer.GetMission(10).MissionType);
        Assert.Equal("Guest", g.PlayerConf.PlayerName);
        Assert.Equal(0, g.PlayerCredits);
        Assert.Contains("-- header: Guest (icon 29), credits 0, gems 0, score 0, level 1 (0%)", scene.Screen());
        Assert.Empty(FrameDriver.Errors);
    }

    [Fact]
    public void TheProfileEditorSavesNameAndIconForTheNextStart()
    {
        Start();
        GameObject.Find("Profile/Input").SendMessage("Type", "Bob");
        GameObject.Find("Profile/Icon3").SendMessage("UpdateIco");
        GameObject.Find("Profile").SendMessage("Save");
        GlobalController.Instance.GameSource(250, 2);

        SceneBuilder scene = Start();
        Assert.Equal("Bob", GlobalController.Instance.PlayerConf.PlayerName);
        Assert.Equal("3", GlobalController.Instance.PlayerConf.PlayerIco);
        Assert.Equal("Bob", GameObject.Find("Profile/Input/Label").GetComponent<UILabel>().text);
        Assert.Contains("-- header: Bob (icon 3), credits 250, gems 2,", scene.Screen());
    }

    [Fact]
    public void OnWindowsThePlayerNameComesFromThePreferences()
    {
        Environment.SetEnvironmentVariable("GAME_PLATFORM", "WindowsPlayer");
        ObscuredPrefs.SetString("pp_nickname", "Winnie");
        Start();
        Assert.Equal("Winnie", GlobalController.Instance.PlayerConf.PlayerName);
    }

    [Fact]
    public void APlayerConfRoundTripsThroughGameDB()
    {
        Start();
        PlayerConf conf = new PlayerConf();
        conf.Credits = 1234;
        conf.LevelProgress = 777;
        conf.PlayerName = "Ann";
        conf.UnlockedSkills.Add(1, 2);
        conf.PlayerLevels.Add(1, new PlayerLevel(1, 300));
        conf.PlayerMissions.Add(10, new MissionTrack(GlobalController.Instance.GameMissionsContainer.GetMission(10)));
        conf.AddInvitedUser("u1", "r1");
        conf.CompletedAchievements.Add(4);
        conf.GamePlayStatistics.UnitsKilled = 55;
        GameDB.SavePlayerConf(conf);

        PlayerConf loaded = GameDB.LoadPlayerConf();
        Assert.Equal(1234, (int)loaded.Credits);
        Assert.Equal(777, (int)loaded.LevelProgress);
        Assert.Equal("Ann", loaded.PlayerName);
        Assert.Equal(2, loaded.UnlockedSkills[1]);
        Assert.Equal(300, (int)loaded.PlayerLevels[1].BestScore);
        Assert.Equal(MissionType.TUTORIAL, loaded.PlayerMissions[10].MissionType);
        Assert.Equal(1, (int)loaded.PlayerMissions[10].MaxValue);
        Assert.Equal("r1", loaded.InvitedUsers["u1"].RequestId);
        Assert.Equal(new[] { 4 }, loaded.CompletedAchievements);
        Assert.Equal(55, (int)loaded.GamePlayStatistics.UnitsKilled);
    }

    [Fact]
    public void PlayerLevelsTakeFiveHundredExperienceEach()
    {
        Start();
        GlobalController g = GlobalController.Instance;
        g.PlayerConf.LevelProgress = 499;
        Assert.Equal(1, g.GetPlayerLevel());
        Assert.Equal(499f / 500f, g.GetPlayerLevelProgress(), 4);
        g.PlayerConf.LevelProgress = 500;
        Assert.Equal(2, g.GetPlayerLevel());
        Assert.Equal(0f, g.GetPlayerLevelProgress());
        g.PlayerConf.LevelProgress = 1250;
        Assert.Equal(3, g.GetPlayerLevel());
        Assert.Equal(0.5f, g.GetPlayerLevelProgress(), 4);
    }

    [Fact]
    public void ASkillOpensWhenItIsARootOrItsParentIsLearned()
    {
        Start();
        GlobalController g = GlobalController.Instance;
        Assert.True(g.IsSkillUnlocked(1));
        Assert.False(g.IsSkillUnlocked(2));
        Assert.False(g.IsSkillLearned(1));
        g.UnlockSkill(1, 1);
        Assert.True(g.IsSkillLearned(1));
        Assert.True(g.IsSkillUnlocked(2));
        Assert.False(g.IsSkillUnlocked(3));
        Assert.Equal(1, g.GetSkillTierNumber(1));
        Assert.Equal(3, g.GetMaxSkillTierNumber(1));
        Assert.Equal(0.05f, (float)g.PlayerConf.GetPlayerStats().Strength, 4);
    }

    [Fact]
    public void SetLevelBestScoreKeepsTheBetterResultAndUnlocksTheNextLevel()
    {
        Start();
        GlobalController g = GlobalController.Instance;
        Assert.False(g.PlayerConf.IsLevelUnlocked(2));
        g.SetLevelBestScore(1, 300, 2);
        Assert.True(g.PlayerConf.IsLevelUnlocked(2));
        g.SetLevelBestScore(1, 200, 3);
        Assert.Equal(300, g.GetLevelBestScore(1));
        Assert.Equal(3, g.PlayerConf.GetGainedStars(1));
        Assert.Equal(300, g.GetTotalScore());
        Start();
        Assert.Equal(300, GlobalController.Instance.GetLevelBestScore(1));
    }
}
