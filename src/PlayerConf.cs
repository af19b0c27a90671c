/*
 * Holds a player's persistent profile: currencies, ad setting, unlocked skills, level progress,
 * missions, statistics, invites, achievements, name and icon. The public constructor builds a
 * fresh profile, and the ISerializable members save and restore it key by key, converting obscured
 * fields to plain values. Query methods read the level, invite and achievement collections, and
 * GetPlayerStats layers each unlocked skill's tier modifiers over the base PlayerStats.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


[Serializable]
public class PlayerConf : ISerializable
{
    public ObscuredInt Version;
    public ObscuredInt Credits;
    public ObscuredInt Gems;
    public ObscuredInt MPScore;
    public ObscuredBool DisableAd;
    /// <summary>
    /// The key is passed to Skills.GetSkill and the value to GetTierNode.
    /// </summary>
    public Dictionary<int, int> UnlockedSkills;
    public Dictionary<int, PlayerLevel> PlayerLevels;
    public Dictionary<int, MissionTrack> PlayerMissions;
    public int DateOfMissions;
    public ObscuredInt NumOfSpins;
    public PlayerStats PlayerStats;
    public ObscuredInt LevelProgress;
    public GameStatistics GamePlayStatistics;
    public Dictionary<string, InvitedUser> InvitedUsers;
    public List<int> CompletedAchievements;
    public string PlayerName;
    public string PlayerIco;

    /// <summary>
    /// Seeding PlayerLevels with an entry under key 0 is what makes level 1 unlocked on a new
    /// profile.
    /// </summary>
    public PlayerConf()
    {
        Version = 0;
        PlayerStats = new PlayerStats();
        GamePlayStatistics = new GameStatistics();
        UnlockedSkills = new Dictionary<int, int>();
        PlayerLevels = new Dictionary<int, PlayerLevel>();
        PlayerMissions = new Dictionary<int, MissionTrack>();
        PlayerLevel pl = new PlayerLevel();
        InvitedUsers = new Dictionary<string, InvitedUser>();
        CompletedAchievements = new List<int>();

        pl.LevelId = 0;
        PlayerLevels.Add(0, pl);
        PlayerName = "Guest";
        PlayerIco = "29";
        DateOfMissions = 999;
        NumOfSpins = 0;
    }

    #region ISerializable implementation

    /// <summary>
    /// Runs instead of the public constructor, so every field, collections included, comes only
    /// from the stream; GetValue throws if any key is missing.
    /// </summary>
    private PlayerConf(SerializationInfo info, StreamingContext context)
    {
        Version = (int)info.GetValue("Version", typeof(int));
        Credits = (int)info.GetValue("Credits", typeof(int));
        Gems = (int)info.GetValue("Gems", typeof(int));
        MPScore = (int)info.GetValue("MPScore", typeof(int));
        DisableAd = (bool)info.GetValue("DisableAd", typeof(bool));
        LevelProgress = (int)info.GetValue("LevelProgress", typeof(int));
        PlayerStats = (PlayerStats)info.GetValue("PlayerStats", typeof(PlayerStats));
        GamePlayStatistics = (GameStatistics)info.GetValue("GamePlayStatistics", typeof(GameStatistics));
        UnlockedSkills = (Dictionary<int, int>)info.GetValue("UnlockedSkills", typeof(Dictionary<int, int>));
        PlayerLevels = (Dictionary<int, PlayerLevel>)info.GetValue("PlayerLevels", typeof(Dictionary<int, PlayerLevel>));

        PlayerMissions = (Dictionary<int, MissionTrack>)info.GetValue("PlayerMissions", typeof(Dictionary<int, MissionTrack>));

        InvitedUsers = (Dictionary<string, InvitedUser>)info.GetValue("InvitedUsers", typeof(Dictionary<string, InvitedUser>));
        CompletedAchievements = (List<int>)info.GetValue("CompletedAchievements", typeof(List<int>));
        PlayerName = (string)info.GetValue("PlayerName", typeof(string));
        PlayerIco = (string)info.GetValue("PlayerIco", typeof(string));
        DateOfMissions = (int)info.GetValue("DateOfMissions", typeof(int));
        NumOfSpins = (int)info.GetValue("NumOfSpins", typeof(int));
    }

    /// <summary>
    /// Collections and the nested PlayerStats and GameStatistics are added as objects for the
    /// formatter, which writes GameStatistics through its own GetObjectData.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("Version", (int)Version);
        info.AddValue("Credits", (int)Credits);
        info.AddValue("Gems", (int)Gems);
        info.AddValue("MPScore", (int)MPScore);
        info.AddValue("DisableAd", (bool)DisableAd);
        info.AddValue("PlayerStats", PlayerStats);
        info.AddValue("GamePlayStatistics", GamePlayStatistics);
        info.AddValue("UnlockedSkills", UnlockedSkills);
        info.AddValue("PlayerLevels", PlayerLevels);
		info.AddValue("PlayerMissions",PlayerMissions);
        info.AddValue("InvitedUsers", InvitedUsers);
        info.AddValue("CompletedAchievements", CompletedAchievements);
        info.AddValue("LevelProgress", (int)LevelProgress);
        info.AddValue("PlayerName", PlayerName);
        info.AddValue("PlayerIco", PlayerIco);
        info.AddValue("DateOfMissions", DateOfMissions);
        info.AddValue("NumOfSpins", (int)NumOfSpins);
    }

    #endregion

    /// <summary>
    /// Works on the object returned by PlayerStats.Clone. Each unlocked skill contributes every
    /// modifier of its tier: a typed modifier raises one stat, ALL adds the same value to all five,
    /// other types are ignored. Example: STR 2 plus ALL 1 raise Strength by 3 and the other four by
    /// 1.
    /// </summary>
    public PlayerStats GetPlayerStats()
    {
        PlayerStats pl = PlayerStats.Clone();
        foreach (KeyValuePair<int, int> kvp in UnlockedSkills)
        {
            Skill skill = GlobalController.Instance.Skills.GetSkill(kvp.Key);
            SkillTier tier = skill.GetTierNode(kvp.Value);
            for (int i = 0; i < tier.SkillModifiers.Count; i++)
            {
                switch (tier.SkillModifiers[i].SkillModifierType)
                {
                    case SkillModifierType.DEF:
                        pl.Defense = (float)pl.Defense + tier.SkillModifiers[i].Value; break;
                    case SkillModifierType.INJ:
                        pl.Morale = (float)pl.Morale + tier.SkillModifiers[i].Value; break;
                    case SkillModifierType.SPD:
                        pl.Speed = (float)pl.Speed + tier.SkillModifiers[i].Value; break;
                    case SkillModifierType.STR:
                        pl.Strength = (float)pl.Strength + tier.SkillModifiers[i].Value; break;
                    case SkillModifierType.VIT:
                        pl.HpRegen = (float)pl.HpRegen + tier.SkillModifiers[i].Value; break;
                    case SkillModifierType.ALL:
                        pl.Defense = (float)pl.Defense + tier.SkillModifiers[i].Value;
                        pl.Morale = (float)pl.Morale + tier.SkillModifiers[i].Value;
                        pl.Speed = (float)pl.Speed + tier.SkillModifiers[i].Value;
                        pl.Strength = (float)pl.Strength + tier.SkillModifiers[i].Value;
                        pl.HpRegen = (float)pl.HpRegen + tier.SkillModifiers[i].Value; break;
                }
            }
        }
        return pl;
    }

    public bool IsLevelUnlocked(int lvlId)
    {
        // Level n is unlocked when PlayerLevels has key n - 1; with only the seeded key 0, level 1
        // is unlocked and level 2 is not.
        if (lvlId == 0) return true;
        if (PlayerLevels.ContainsKey((lvlId - 1)))
        {
            return true;
        }
        return false;
    }

    public int GetGainedStars(int lvlId)
    {
        // Matches the stored LevelId, not the dictionary key, by a linear scan that returns the
        // first hit in enumeration order; 0 when nothing matches.
        foreach (KeyValuePair<int, PlayerLevel> kvp in PlayerLevels)
        {
            if ((int)kvp.Value.LevelId == lvlId)
            {
                return kvp.Value.GainedStars;
            }
        }
        return 0;
    }

    public int GetPlayerScore()
    {
        int score = 0;

        // Sums BestScore over every level entry; an empty dictionary gives 0.
        foreach (KeyValuePair<int, PlayerLevel> kvp in PlayerLevels)
        {
            score += kvp.Value.BestScore;
        }
        return score;
    }

    public GameColor GetPlayerColor()
    {
        return (GameColor)PlayerStats.Color;
    }


    public bool IsUserInvited(string UserId)
    {
        return InvitedUsers.ContainsKey(UserId);
    }

    public bool AddInvitedUser(string UserId, string RequestId)
    {
        // An already invited user keeps its entry and false is returned; a new entry starts with
        // both flags false.
        if (InvitedUsers.ContainsKey(UserId)) return false;
        InvitedUser invU = new InvitedUser(UserId, RequestId, false, false);
        InvitedUsers.Add(UserId, invU);
        return true;
    }

    public bool IsAchUnlocked(int achId)
    {
        return CompletedAchievements.Contains(achId);
    }
}
