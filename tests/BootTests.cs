/*
 * Each fact boots the scene with SceneTest's Start and then checks what GlobalController and
 * GameDB hold. A second Start in the same fact reads back what the first run saved, so the
 * persistence checks depend on saving before restarting. The later facts call the level, skill and
 * best-score rules directly on Global, and Start only supplies loaded data and a fresh profile.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>Boot with data and the saved profile, the profile editor, the Windows name; and the
/// rules of GlobalController and GameDB they rest on.</summary>
public class BootTests : SceneTest
{
    [Fact]
    public void BootLoadsTheDataAndANewProfileAndTheHeaderShowsIt()
    {
        SceneBuilder scene = Start();
        // These counts and the tutorial mission at id 10 are the values the loaded game data is
        // expected to contain; the round-trip fact below reuses mission 10.
        Assert.Equal(2, Global.GetLevelModel(0).Players);
        Assert.Equal(6, Global.Skills.SkillTree.Count);
        Assert.Equal(21, Global.GameMissions.Count);
        Assert.Equal(8, Global.GameAchievements.Count);
        Assert.Equal(MissionType.TUTORIAL, Global.GameMissionsContainer.GetMission(10).MissionType);
        // A new profile shows up in the header as Guest with icon 29, no currency and level 1 at
        // 0%.
        Assert.Contains("-- header: Guest (icon 29), credits 0, gems 0, score 0, level 1 (0%)", scene.Screen());
    }

    [Fact]
    public void TheProfileEditorSavesNameAndIconForTheNextStart()
    {
        Start();
        // The editor is driven by UI messages: type the name, pick icon 3, then Save.
        // GameSource(250, 2) changes credits and gems, and the second Start must show those values
        // in the header.
        GameObject.Find("Profile/Input").SendMessage("Type", "Bob");
        GameObject.Find("Profile/Icon3").SendMessage("UpdateIco");
        GameObject.Find("Profile").SendMessage("Save");
        Global.GameSource(250, 2);

        SceneBuilder scene = Start();
        Assert.Equal("Bob", Global.PlayerConf.PlayerName);
        // The icon is kept as the string "3", not as a number.
        Assert.Equal("3", Global.PlayerConf.PlayerIco);
        Assert.Equal("Bob", GameObject.Find("Profile/Input/Label").GetComponent<UILabel>().text);
        Assert.Contains("-- header: Bob (icon 3), credits 250, gems 2,", scene.Screen());
    }

    [Fact]
    public void OnWindowsThePlayerNameComesFromThePreferences()
    {
        // Both values are set before Start, so the boot takes the Windows path and reads the name
        // from the pp_nickname preference.
        Environment.SetEnvironmentVariable("GAME_PLATFORM", "WindowsPlayer");
        ObscuredPrefs.SetString("pp_nickname", "Winnie");
        Start();
        Assert.Equal("Winnie", Global.PlayerConf.PlayerName);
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
        conf.PlayerMissions.Add(10, new MissionTrack(Global.GameMissionsContainer.GetMission(10)));
        conf.AddInvitedUser("u1", "r1");
        conf.CompletedAchievements.Add(4);
        conf.GamePlayStatistics.UnitsKilled = 55;
        // Saves and loads straight through GameDB with no restart, so only the serialization of
        // each collection and counter is tested.
        GameDB.SavePlayerConf(conf);

        PlayerConf loaded = GameDB.LoadPlayerConf();
        Assert.Equal(1234, (int)loaded.Credits);
        Assert.Equal(777, (int)loaded.LevelProgress);
        Assert.Equal("Ann", loaded.PlayerName);
        Assert.Equal(2, loaded.UnlockedSkills[1]);
        Assert.Equal(300, (int)loaded.PlayerLevels[1].BestScore);
        Assert.Equal(MissionType.TUTORIAL, loaded.PlayerMissions[10].MissionType);
        // MaxValue 1 comes from mission 10's definition and is carried through the MissionTrack.
        Assert.Equal(1, (int)loaded.PlayerMissions[10].MaxValue);
        Assert.Equal("r1", loaded.InvitedUsers["u1"].RequestId);
        Assert.Equal(new[] { 4 }, loaded.CompletedAchievements);
        Assert.Equal(55, (int)loaded.GamePlayStatistics.UnitsKilled);
    }

    [Fact]
    public void PlayerLevelsTakeFiveHundredExperienceEach()
    {
        Start();
        // At 500 experience per level: 499 gives level 1 at 499/500; 500 gives level 2 at 0; 1250
        // is 2.5 levels, so level 3 at 0.5.
        Global.PlayerConf.LevelProgress = 499;
        Assert.Equal(1, Global.GetPlayerLevel());
        Assert.Equal(499f / 500f, Global.GetPlayerLevelProgress(), 4);
        Global.PlayerConf.LevelProgress = 500;
        Assert.Equal(2, Global.GetPlayerLevel());
        Assert.Equal(0f, Global.GetPlayerLevelProgress());
        Global.PlayerConf.LevelProgress = 1250;
        Assert.Equal(3, Global.GetPlayerLevel());
        Assert.Equal(0.5f, Global.GetPlayerLevelProgress(), 4);
    }

    [Fact]
    public void ASkillOpensWhenItIsARootOrItsParentIsLearned()
    {
        Start();
        // Skill 1 is open as a root before anything is learned, while skill 2 waits for it.
        // Learning tier 1 of skill 1 opens skill 2 but not skill 3, and skill 1 has three tiers in
        // the data.
        Assert.True(Global.IsSkillUnlocked(1));
        Assert.False(Global.IsSkillUnlocked(2));
        Assert.False(Global.IsSkillLearned(1));
        Global.UnlockSkill(1, 1);
        Assert.True(Global.IsSkillLearned(1));
        Assert.True(Global.IsSkillUnlocked(2));
        Assert.False(Global.IsSkillUnlocked(3));
        Assert.Equal(1, Global.GetSkillTierNumber(1));
        Assert.Equal(3, Global.GetMaxSkillTierNumber(1));
    }

    [Fact]
    public void SetLevelBestScoreKeepsTheBetterResultAndUnlocksTheNextLevel()
    {
        Start();
        Assert.False(Global.PlayerConf.IsLevelUnlocked(2));
        // A score of 300 with 2 stars unlocks level 2. A later 200 with 3 stars keeps the best
        // score at 300 but raises the stars to 3, so score and stars each keep their own best. The
        // total score is the sum of best scores, here only level 1's 300.
        Global.SetLevelBestScore(1, 300, 2);
        Assert.True(Global.PlayerConf.IsLevelUnlocked(2));
        Global.SetLevelBestScore(1, 200, 3);
        Assert.Equal(300, Global.GetLevelBestScore(1));
        Assert.Equal(3, Global.PlayerConf.GetGainedStars(1));
        Assert.Equal(300, Global.GetTotalScore());
        // Restarting shows that the best score was saved, not just held in memory.
        Start();
        Assert.Equal(300, Global.GetLevelBestScore(1));
    }
}
