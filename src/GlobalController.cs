using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the game data (levels, skills, missions, achievements) and the player's saved profile;
/// both are loaded through <see cref="GameDB"/> on Awake.
/// </summary>
public class GlobalController : Singleton<GlobalController>
{
    /// <summary>
    /// Restarts without an ad before GameController.RestartGame shows one.
    /// </summary>
    public static int skipAd = 3;

    /// <summary>
    /// Experience of each player level: level 1 is 0 to 499 experience, level 2 is 500 to 999,
    /// level n starts at (n - 1) * 500.
    /// </summary>
    public const int ExpPerLevel = 500;

    public DataContainer DataContainer { get; set; }
    public Skills Skills { get; set; }
    public GameMissions GameMissionsContainer { get; set; }
    public List<GameAchievement> GameAchievements { get; set; }
    public PlayerConf PlayerConf { get; set; }

    public List<Mission> GameMissions
    {
        get { return GameMissionsContainer.Missions; }
    }

    public int PlayerCredits
    {
        get { return PlayerConf.Credits; }
    }

    public int PlayerGems
    {
        get { return PlayerConf.Gems; }
    }

    void Awake()
    {
        DataContainer = GameDB.LoadData<DataContainer>("Levels");
        Skills = GameDB.LoadData<Skills>("Skills");
        GameMissionsContainer = GameDB.LoadData<GameMissions>("Missions");
        GameAchievements = GameDB.LoadData<Achievements>("Achievements").GameAchievements;
        // A first start has no saved profile and begins with a new one.
        PlayerConf = GameDB.LoadPlayerConf() ?? new PlayerConf();
    }

    /// <summary>
    /// Tells that the profile is ready one frame after the start, once every scene object has
    /// subscribed and run its own Start.
    /// </summary>
    IEnumerator Start()
    {
        yield return null;
        Singleton<NQGame>.Instance.TriggerOnPrefsSave();
    }

    /// <summary>
    /// Adds credits and gems and saves.
    /// </summary>
    public void GameSource(int credits, int gems)
    {
        PlayerConf.Credits = (int)PlayerConf.Credits + credits;
        PlayerConf.Gems = (int)PlayerConf.Gems + gems;
        SaveState();
    }

    /// <summary>
    /// Spends credits and gems and saves; callers check that the player has them.
    /// </summary>
    public void GameSink(int credits, int gems)
    {
        PlayerConf.Credits = (int)PlayerConf.Credits - credits;
        PlayerConf.Gems = (int)PlayerConf.Gems - gems;
        SaveState();
    }

    public LevelModel GetLevelModel(int levelId)
    {
        for (int i = 0; i < DataContainer.LevelModels.Count; i++)
        {
            if (DataContainer.LevelModels[i].LevelId == levelId)
            {
                return DataContainer.LevelModels[i];
            }
        }
        return null;
    }

    public int GetLevelBestScore(int levelId)
    {
        PlayerLevel pl;
        return PlayerConf.PlayerLevels.TryGetValue(levelId, out pl) ? (int)pl.BestScore : 0;
    }

    /// <summary>
    /// Records the level in PlayerLevels (which unlocks the next level), keeping its better score
    /// and its most stars, and saves.
    /// </summary>
    public void SetLevelBestScore(int levelId, int score, int stars)
    {
        PlayerLevel pl;
        if (!PlayerConf.PlayerLevels.TryGetValue(levelId, out pl))
        {
            pl = new PlayerLevel();
            pl.LevelId = levelId;
            PlayerConf.PlayerLevels.Add(levelId, pl);
        }
        if (score > (int)pl.BestScore)
        {
            pl.BestScore = score;
        }
        if (stars > (int)pl.GainedStars)
        {
            pl.GainedStars = stars;
        }
        SaveState();
    }

    public int GetPlayerLevel()
    {
        return (int)PlayerConf.LevelProgress / ExpPerLevel + 1;
    }

    /// <summary>
    /// Progress within the current player level, 0 to 1.
    /// </summary>
    public float GetPlayerLevelProgress()
    {
        return ((int)PlayerConf.LevelProgress % ExpPerLevel) / (float)ExpPerLevel;
    }

    public int GetTotalScore()
    {
        return PlayerConf.GetPlayerScore();
    }

    /// <summary>
    /// Adds one match's statistics to the player's totals and saves.
    /// </summary>
    public void SetGameStatistics(GameStatistics gs)
    {
        PlayerConf.GamePlayStatistics.Append(gs);
        SaveState();
    }

    /// <summary>
    /// Learned tier of a skill, 0 when not learned.
    /// </summary>
    public int GetSkillTierNumber(int skillId)
    {
        int tier;
        return PlayerConf.UnlockedSkills.TryGetValue(skillId, out tier) ? tier : 0;
    }

    public int GetMaxSkillTierNumber(int skillId)
    {
        return Skills.GetSkill(skillId).SkillTiers.Count;
    }

    /// <summary>
    /// A skill can be learned when its ParentId names no skill (a root) or its parent is learned.
    /// </summary>
    public bool IsSkillUnlocked(int skillId)
    {
        Skill skill = Skills.GetSkill(skillId);
        return skill != null && (Skills.GetSkill(skill.ParentId) == null || IsSkillLearned(skill.ParentId));
    }

    public bool IsSkillLearned(int skillId)
    {
        return GetSkillTierNumber(skillId) > 0;
    }

    public void UnlockSkill(int skillId, int tier)
    {
        PlayerConf.UnlockedSkills[skillId] = tier;
    }

    public void SaveState()
    {
        GameDB.SavePlayerConf(PlayerConf);
    }

    /// <summary>
    /// Tablets have squarer screens: long side under 1.7 times the short one (4:3, 16:10), while
    /// phones are 16:9 or longer.
    /// </summary>
    public bool IsTablet()
    {
        return Mathf.Max(Screen.width, Screen.height) < 1.7f * Mathf.Min(Screen.width, Screen.height);
    }
}
