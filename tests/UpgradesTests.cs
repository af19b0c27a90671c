/*
 * Tests of stat upgrades and the skill tree. Boot starts a fresh game, sets LevelProgress for the
 * wanted player level and adds currency through GameSource. The tests press buttons by sending
 * messages to the Upgrades and SkillTree objects. They then check the credits and gems, the stats,
 * the dialogs and labels, and the profile reloaded by GameDB.LoadPlayerConf to see that it was
 * saved.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Stat upgrades for credits and the skill tree.</summary>
public class UpgradesTests : SceneTest
{
    static PlayerStats Stats { get { return Global.PlayerConf.PlayerStats; } }
    /// <summary>
    /// These are looked up on each access, so they find the objects of the scene started last.
    /// </summary>
    static UpgradesManager Upgrades { get { return Object.FindObjectOfType<UpgradesManager>(); } }
    static SkillTreeDialogManager Tree { get { return Object.FindObjectOfType<SkillTreeDialogManager>(); } }

    /// <summary>A fresh profile that got credits and gems the way rewards give them.</summary>
    static void Boot(int credits, int gems = 0, int level = 1)
    {
        Start();
        // Each level takes ExpPerLevel points, so level 1 sets 0 and level 3 sets twice
        // ExpPerLevel.
        Global.PlayerConf.LevelProgress = (level - 1) * GlobalController.ExpPerLevel;
        Global.GameSource(credits, gems);
    }

    static string TierLabel(int skillId)
    {
        return GameObject.Find("SkillTree/Skill" + skillId).GetComponent<SkillTreeNode>().SkillTierLabel.text;
    }

    [Fact]
    public void AnUpgradeIsBought()
    {
        Boot(2000);
        // Two strength upgrades from 2000 credits leave 500, so together they cost 1500. Strength
        // goes to 0.2, the bar shows 0.2 and the next upgrade is priced 1500.
        Send("Upgrades", "UpgradeStr");
        Send("Upgrades", "UpgradeStr");
        Assert.Equal(500, Global.PlayerCredits);
        // Stats are compared as tenths rounded to ints, so float error in the 0.1 steps does not
        // matter.
        Assert.Equal(2, Mathf.RoundToInt((float)Stats.Strength * 10));
        Assert.Equal(2, (int)Global.PlayerConf.GamePlayStatistics.UpgradesMade);
        Assert.Equal(0.2f, Upgrades.upgradeSTR.progresssBar.value, 3);
        Assert.Equal("1500", Upgrades.upgradeSTR.coinsTxt.text);
        // STRObjs holds one set of visual objects per step. Index 1 shows at the second step while
        // index 0 is hidden.
        Assert.True(Upgrades.STRObjs[1].UpgradeObjects[0].activeSelf);
        Assert.False(Upgrades.STRObjs[0].UpgradeObjects[0].activeSelf);
        Assert.Equal(2, Mathf.RoundToInt((float)GameDB.LoadPlayerConf().PlayerStats.Strength * 10));
    }

    [Fact]
    public void ShortCreditsOpenTheNoFundsDialogWithTheShortfall()
    {
        Boot(1500);
        // With Defense at 0.3 and the view refreshed, the next upgrade costs 2000. With 1500
        // credits, the no-funds dialog shows the 500 shortfall, and the credits and Defense stay
        // unchanged.
        Stats.Defense = 0.3f;
        Upgrades.UpdateVisualStats();
        Assert.Equal("2000", Upgrades.upgradeDEF.coinsTxt.text);
        Send("Upgrades", "UpgradeDef");
        Assert.True(UIWindow.IsShown(DialogController.NO_FUNDS_DLG));
        Assert.Contains(" 500  <sprite=1> ", DialogController.Instance.NofundsMsg);
        Assert.Equal(1500, Global.PlayerCredits);
        Assert.Equal(3, Mathf.RoundToInt((float)Stats.Defense * 10));
    }

    [Fact]
    public void AMaxedStatHidesItsButton()
    {
        Boot(5000);
        // From 0.9 one upgrade reaches the top and uses all 5000 credits. The button hides, the
        // bar fills, the price is cleared and the last visual object, index 9, shows.
        Stats.Morale = 0.9f;
        Send("Upgrades", "UpgradeMorale");
        Assert.Equal(0, Global.PlayerCredits);
        Assert.False(Upgrades.upgradeMORALE.upgradeButton.activeSelf);
        Assert.Equal(1f, Upgrades.upgradeMORALE.progresssBar.value);
        Assert.Equal(string.Empty, Upgrades.upgradeMORALE.coinsTxt.text);
        Assert.True(Upgrades.MORALEObjs[9].UpgradeObjects[0].activeSelf);
    }

    [Fact]
    public void ChangeColorCyclesFiveColours()
    {
        Boot(0);
        Assert.Equal(GameColor.RoyalBlue, Global.PlayerConf.GetPlayerColor());
        // Each press moves to the next of five colours, applies it to WallMat and saves it. Five
        // presses come back to RoyalBlue.
        Send("Upgrades", "ChangeColor");
        Assert.Equal(GameColor.Red, Global.PlayerConf.GetPlayerColor());
        Assert.Equal(GameController.Instance.GetRealColor(GameColor.Red), Upgrades.WallMat.GetColor("_Color"));
        Assert.Equal((int)GameColor.Red, GameDB.LoadPlayerConf().PlayerStats.Color);
        for (int i = 0; i < 4; i++) Send("Upgrades", "ChangeColor");
        Assert.Equal(GameColor.RoyalBlue, Global.PlayerConf.GetPlayerColor());
    }

    [Fact]
    public void ASkillTierIsLearned()
    {
        Boot(1000);
        Assert.False(Global.IsSkillUnlocked(2));
        // Skill 1's first tier costs 1000 credits at a 100% chance. Learning it unlocks skill 2,
        // and the tier label shows 1 of 3.
        Send("SkillTree/Skill1", "ShowSkillInfo");
        Assert.True(Tree.LearnButtonGO.activeSelf);
        Assert.Equal("100%", Tree.SkillChance.text);
        Send("SkillTree", "LearnSkilll");
        Assert.Equal(1, Global.GetSkillTierNumber(1));
        Assert.Equal(0, Global.PlayerCredits);
        Assert.Equal("1<#B2B2B2FF>/3", TierLabel(1));
        Assert.True(Global.IsSkillUnlocked(2));
        Assert.Equal(Tree.UnLocked, GameObject.Find("SkillTree/Skill2").GetComponent<SkillTreeNode>().SkillIcon.color);
        Assert.Equal(1, GameDB.LoadPlayerConf().UnlockedSkills[1]);

        // The next match starts with the skill's +5% strength.
        Send("Map/Level1", "LevelClick");
        // One frame after the level click, the match's player already carries the tier's +5%
        // strength on a stored base of 0.
        FrameDriver.Step(1f / 30f);
        Assert.Equal(0.05f, (float)GameController.Instance.RealPlayer.PlayerStats.Strength, 4);
    }

    [Fact]
    public void AFailedRollKeepsTheTierButSpendsTheCost()
    {
        // At level 2 with tier 1 learned, the second tier's chance is 80%. Setting the FSM's
        // enchantChance to 0 forces a failed roll, which still spends all 3000 credits and 10
        // gems.
        Boot(3000, 10, 2);
        Global.UnlockSkill(1, 1);
        Send("SkillTree/Skill1", "ShowSkillInfo");
        Assert.Equal("80%", Tree.SkillChance.text);
        Tree.SkillInfoFSM.FsmVariables.GetFsmFloat("enchantChance").Value = 0f;
        Send("SkillTree", "LearnSkilll");
        Assert.Equal(1, Global.GetSkillTierNumber(1));
        Assert.Equal(0, Global.PlayerCredits);
        Assert.Equal(0, Global.PlayerGems);
    }

    /// <summary>
    /// Each row is short of 3000 credits and 10 gems in a different way. 1000 credits and 10 gems
    /// lack only 2000 credits. 3000 credits and 4 gems lack only 6 gems. With nothing, both are
    /// listed. notShown is the currency sprite that must not appear, or null when both must.
    /// </summary>
    [Theory]
    [InlineData(1000, 10, " 2000  <sprite=1> ", "<sprite=0>")]
    [InlineData(3000, 4, " 6  <sprite=0> ", "<sprite=1>")]
    [InlineData(0, 0, " 3000  <sprite=1> ", null)]
    public void LearningShortOfCurrencyShowsEachShortfall(int credits, int gems, string shown, string notShown)
    {
        // Skill 1's second tier costs 3000 credits and 10 gems.
        Boot(credits, gems, 2);
        Global.UnlockSkill(1, 1);
        Send("SkillTree/Skill1", "ShowSkillInfo");
        Send("SkillTree", "LearnSkilll");
        Assert.True(UIWindow.IsShown(DialogController.NO_FUNDS_DLG));
        string msg = DialogController.Instance.NofundsMsg;
        Assert.Contains(shown, msg);
        if (notShown != null) Assert.DoesNotContain(notShown, msg);
        else Assert.Contains(" 10  <sprite=0> ", msg);
        // Nothing is spent and the tier stays at 1.
        Assert.Equal(credits, Global.PlayerCredits);
        Assert.Equal(gems, Global.PlayerGems);
        Assert.Equal(1, Global.GetSkillTierNumber(1));
    }

    [Fact]
    public void ATierAboveThePlayerLevelShowsTheBlocker()
    {
        // At player level 2, tier 3 of skill 1 needs level 3, so the blocker replaces the learn
        // button. Its chance is 50%, and the description compares the current +10% with the next
        // +20%.
        Boot(100000, 100, 2);
        Global.UnlockSkill(1, 2);
        Send("SkillTree/Skill1", "ShowSkillInfo");
        Assert.True(Tree.CannotLearnGO.activeSelf);
        Assert.False(Tree.LearnButtonGO.activeSelf);
        Assert.Equal("3", Tree.SkillLvl.text);
        Assert.Equal("50%", Tree.SkillChance.text);
        Assert.Contains("+10%  <sprite=2><#00FF00> +20%", Tree.SkillDesc.text);

        // Skill 6's second tier adds a Strength modifier, which shows beside the compared one.
        Global.UnlockSkill(6, 1);
        Send("SkillTree/Skill6", "ShowSkillInfo");
        Assert.Contains("All stats +5%  <sprite=2><#00FF00> +10%", Tree.SkillDesc.text);
        Assert.Contains(" +5% Strength", Tree.SkillDesc.text);
    }

    [Fact]
    public void PlayerStatsAddEachSkillModifierOnACopy()
    {
        Boot(0);
        // A skill 99 with one tier holding one modifier of each type is added and unlocked. With
        // stored Strength at 0, GetPlayerStats gives 0 + 0.1 for STR + 1 for ALL = 1.1. VIT lands
        // in HpRegen and INJ in Morale.
        SkillTier tier = new SkillTier { SkillTierId = 1, SkillModifiers = new List<SkillModifier>() };
        SkillModifierType[] types = { SkillModifierType.STR, SkillModifierType.DEF, SkillModifierType.SPD, SkillModifierType.VIT, SkillModifierType.INJ, SkillModifierType.ALL };
        float[] values = { 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 1f };
        for (int i = 0; i < types.Length; i++)
        {
            tier.SkillModifiers.Add(new SkillModifier { SkillModifierType = types[i], Value = values[i] });
        }
        Global.Skills.SkillTree.Add(new Skill { SkillId = 99, ParentId = -1, SkillTiers = new List<SkillTier> { tier } });
        Global.UnlockSkill(99, 1);
        PlayerStats stats = Global.PlayerConf.GetPlayerStats();
        Assert.Equal(1.1f, (float)stats.Strength, 4);
        Assert.Equal(1.2f, (float)stats.Defense, 4);
        Assert.Equal(1.3f, (float)stats.Speed, 4);
        Assert.Equal(1.4f, (float)stats.HpRegen, 4);
        Assert.Equal(1.5f, (float)stats.Morale, 4);
        // The stored Strength stays 0, so the modifiers were added to a copy.
        Assert.Equal(0f, (float)Stats.Strength);
    }
}
