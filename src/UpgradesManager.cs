/*
 * Runs the upgrade popup, where the player spends credits to raise five stats in steps of 0.1 and
 * sees a preview character change with them. Each button handler passes a type number to
 * UpgradeStats, which checks the price, charges it, raises the stat, refreshes the bars and the
 * preview, then saves and recalculates achievements. The price of the next level is
 * RoundToInt(stat * 10 + 1) * 500, so a stat at 0.3 costs 4 * 500 = 2000 credits. OnEnable
 * refreshes the bars, the preview parts and the wall color from PlayerConf each time the popup
 * opens.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SmartLocalization;
using HutongGames.PlayMaker;
using UnityEngine.SocialPlatforms;
using Facebook.Unity;
using Lean.Touch;

/// <summary>
/// For managing the Upgrades Popup.
/// </summary>
public class UpgradesManager : MonoBehaviour
{
    /// <summary>
    /// One UI node per stat, each with an upgrade button, a progress bar and a price text, all
    /// filled by UpdateVisualStats.
    /// </summary>
    [Header("Labels & Elements")]
    public UpgradeUiNode upgradeSTR;
    public UpgradeUiNode upgradeDEF;
    public UpgradeUiNode upgradeSPEED;
    public UpgradeUiNode upgradeHP;
    public UpgradeUiNode upgradeMORALE;


    /// <summary>
    /// The preview body whose material UpdatePreviewChar picks from MATERIALSObjs according to the
    /// sum of all five stat levels.
    /// </summary>
    [Header("CharacetrPreview")]
    [Space(5)]
    public SkinnedMeshRenderer Character;
    /// <summary>
    /// Its _Color is set to the player's color by UpdatePreviewColor. Because this is the Material
    /// itself, every renderer sharing it shows the change.
    /// </summary>
    public Material WallMat;
    /// <summary>
    /// Needs at least three entries: index 0, 1 and 2 are the body tiers chosen by
    /// UpdatePreviewChar.
    /// </summary>
    public Material[] MATERIALSObjs;
    /// <summary>
    /// Element i of each per-stat array is shown only when that stat's level (stat * 10, rounded)
    /// equals i + 1, so only indices 0 to 9 are ever switched.
    /// </summary>
    public UpgradeCharacterNode[] STRObjs;
    public UpgradeCharacterNode[] DEFObjs;
    public UpgradeCharacterNode[] SPEEDObjs;
    public UpgradeCharacterNode[] HPObjs;
    public UpgradeCharacterNode[] MORALEObjs;




    /// <summary>
    /// Refreshes on every enable, so the popup reflects PlayerConf changes made while it was
    /// hidden.
    /// </summary>
    private void OnEnable()
    {
        UpdateVisualStats();
        UpdatePreviewChar();
        UpdatePreviewColor();
    }

    /// <summary>
    /// The handlers use fixed type numbers that UpgradeStats switches on: 1 Strength, 2 Defense, 3
    /// Speed, 4 HpRegen, 5 Morale.
    /// </summary>
    public void UpgradeStr()
    {
        UpgradeStats(1);
    }
    public void UpgradeDef()
    {
        UpgradeStats(2);
    }
    public void UpgradeSpeed()
    {
        UpgradeStats(3);
    }
    public void UpgradeHp()
    {
        UpgradeStats(4);
    }

    public void UpgradeMorale()
    {
        UpgradeStats(5);
    }

    /// <summary>
    /// Steps the saved color to the next integer value, wrapping from Crimson back to RoyalBlue. It
    /// then saves the profile and recolors the wall material right away.
    /// </summary>
    public void ChangeColor()
    {
        int newColor;
        newColor = Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Color;
        if (newColor == (int)GameColor.Crimson)
        {
            newColor = (int)GameColor.RoyalBlue;
        }
        else
        {
            newColor++;
        }

        Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Color = newColor;
        Singleton<GlobalController>.Instance.SaveState();
        UpdatePreviewColor();
    }

    #region Upgrades





    /// <summary>
    /// Only 1 to 5 match a case. Any other value changes nothing, but the save and the achievement
    /// check after the switch still run. Those two calls also run when credits were short.
    /// </summary>
    private void UpgradeStats(int type)
    {
        switch (type)
        {
            case 1://upgradeStr
                // The stat goes up by 0.1f at each purchase, so float error can build up.
                // RoundToInt absorbs it: 0.3000001 * 10 + 1 = 4.000001 becomes 4, so the price is
                // 4 * 500 = 2000. At 0 the first level costs 500, and at 0.9 the last costs 10 *
                // 500 = 5000.
                if (Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Strength * 10 + 1) * 500 <= Singleton<GlobalController>.Instance.PlayerCredits)
                {
                    // Charges the same price the check used. It is computed again from the stat
                    // before the increase, so both values agree.
                    Singleton<GlobalController>.Instance.GameSink(Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Strength * 10 + 1) * 500, 0);
                    // The stat rises only after the charge, so the price read afterwards is 500
                    // higher for the next level.
                    Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Strength = Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Strength + (0.1f);
                    // Counts each successful purchase; a purchase refused for lack of credits does
                    // not count.
                    Singleton<GlobalController>.Instance.PlayerConf.GamePlayStatistics.UpgradesMade = Singleton<GlobalController>.Instance.PlayerConf.GamePlayStatistics.UpgradesMade + 1;
                    UpdateVisualStats();
                    UpdatePreviewChar();
                }
                else
                {
                    // Passes the shortfall, price minus credits, which is positive because the
                    // check failed. For example, a price of 2000 with 1500 credits gives 500.
                    StoreProxy.ShowInsufficientFunds(Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Strength * 10 + 1) * 500 - Singleton<GlobalController>.Instance.PlayerCredits, 0);
                }
                break;
            // Same price rule, charge, increase and refresh as Strength, applied to Defense.
            case 2://upgradeDef
                if (Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Defense * 10 + 1) * 500 <= Singleton<GlobalController>.Instance.PlayerCredits)
                {
                    Singleton<GlobalController>.Instance.GameSink(Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Defense * 10 + 1) * 500, 0);
                    Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Defense = Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Defense + (0.1f);
                    Singleton<GlobalController>.Instance.PlayerConf.GamePlayStatistics.UpgradesMade = Singleton<GlobalController>.Instance.PlayerConf.GamePlayStatistics.UpgradesMade + 1;
                    UpdateVisualStats();
                    UpdatePreviewChar();
                }
                else
                {
                    StoreProxy.ShowInsufficientFunds(Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Defense * 10 + 1) * 500 - Singleton<GlobalController>.Instance.PlayerCredits, 0);

                }
                break;
            // Same steps applied to Speed.
            case 3://upgradeSpeed
                if (Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Speed * 10 + 1) * 500 <= Singleton<GlobalController>.Instance.PlayerCredits)
                {
                    Singleton<GlobalController>.Instance.GameSink(Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Speed * 10 + 1) * 500, 0);
                    Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Speed = Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Speed + (0.1f);
                    Singleton<GlobalController>.Instance.PlayerConf.GamePlayStatistics.UpgradesMade = Singleton<GlobalController>.Instance.PlayerConf.GamePlayStatistics.UpgradesMade + 1;
                    UpdateVisualStats();
                    UpdatePreviewChar();
                }
                else
                {
                    StoreProxy.ShowInsufficientFunds(Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Speed * 10 + 1) * 500 - Singleton<GlobalController>.Instance.PlayerCredits, 0);

                }

                break;
            // Same steps applied to HpRegen, which the HP button and the upgradeHP node represent.
            case 4://upgradeHp
                if (Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.HpRegen * 10 + 1) * 500 <= Singleton<GlobalController>.Instance.PlayerCredits)
                {
                    Singleton<GlobalController>.Instance.GameSink(Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.HpRegen * 10 + 1) * 500, 0);
                    Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.HpRegen = Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.HpRegen + (0.1f);
                    Singleton<GlobalController>.Instance.PlayerConf.GamePlayStatistics.UpgradesMade = Singleton<GlobalController>.Instance.PlayerConf.GamePlayStatistics.UpgradesMade + 1;
                    UpdateVisualStats();
                    UpdatePreviewChar();
                }
                else
                {
                    StoreProxy.ShowInsufficientFunds(Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.HpRegen * 10 + 1) * 500 - Singleton<GlobalController>.Instance.PlayerCredits, 0);

                }

                break;

            // Same steps applied to Morale.
            case 5://upgradeMorale
                if (Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Morale * 10 + 1) * 500 <= Singleton<GlobalController>.Instance.PlayerCredits)
                {
                    Singleton<GlobalController>.Instance.GameSink(Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Morale * 10 + 1) * 500, 0);
                    Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Morale = Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Morale + (0.1f);
                    Singleton<GlobalController>.Instance.PlayerConf.GamePlayStatistics.UpgradesMade = Singleton<GlobalController>.Instance.PlayerConf.GamePlayStatistics.UpgradesMade + 1;
                    UpdateVisualStats();
                    UpdatePreviewChar();
                }
                else
                {
                    StoreProxy.ShowInsufficientFunds(Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Morale * 10 + 1) * 500 - Singleton<GlobalController>.Instance.PlayerCredits, 0);

                }

                break;

        }

        // The stat rises after GameSink has saved, so the profile is saved again.
        Singleton<GlobalController>.Instance.SaveState();

        // Runs after the save on every call, so achievements tied to stats or to UpgradesMade are
        // checked against the stored values.
        Singleton<SocialController>.Instance.CalculateAchievements();

    }


    /// <summary>
    /// Converts the player's GameColor to a displayable color through GameController and writes it
    /// to the shared wall material.
    /// </summary>
    private void UpdatePreviewColor()
    {
        GameColor colorPlayerHelmet = Singleton<GlobalController>.Instance.PlayerConf.GetPlayerColor();
        WallMat.SetColor("_Color", Singleton<GameController>.Instance.GetRealColor(colorPlayerHelmet));
    }


    /// <summary>
    /// Turns each stat into a level with RoundToInt(stat * 10), so 0.3 becomes 3. The sum of the
    /// five levels picks the body tier: 50 or more uses MATERIALSObjs[2], 31 to 49 uses [1], and 6
    /// to 30 uses [0]. A sum of 0 to 5 leaves the current material as it is. Five stats at level 3
    /// sum to 15 and get tier 0.
    /// </summary>
    public void UpdatePreviewChar()
    {
        int str;
        int Def;
        int Speed;
        int Hp;
        int Morale;
        str = Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Strength * 10);
        Def = Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Defense * 10);
        Speed = Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Speed * 10);
        Hp = Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.HpRegen * 10);
        Morale = Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Morale * 10);
        int Sum = str + Def + Speed + Hp + Morale;

        if (Sum >= 50)
        {
            Character.material = MATERIALSObjs[2];
        }
        else if (Sum > 30)
        {
            Character.material = MATERIALSObjs[1];
        }
        else if (Sum > 5)
        {
            Character.material = MATERIALSObjs[0];
        }

        // Only the element at index level - 1 is active, so at most one part per stat shows. Level
        // 0 hides them all, and level 10 shows element 9. Elements beyond index 9 match no case
        // and keep their state.
        for (int i = 0; i < STRObjs.Length; i++)
        {
            switch (i)
            {
                case 0:
                    STRObjs[i].SetActive(str == 1);
                    break;
                case 1:
                    STRObjs[i].SetActive(str == 2);
                    break;
                case 2:
                    STRObjs[i].SetActive(str == 3);
                    break;
                case 3:
                    STRObjs[i].SetActive(str == 4);
                    break;
                case 4:
                    STRObjs[i].SetActive(str == 5);
                    break;
                case 5:
                    STRObjs[i].SetActive(str == 6);
                    break;
                case 6:
                    STRObjs[i].SetActive(str == 7);
                    break;
                case 7:
                    STRObjs[i].SetActive(str == 8);
                    break;
                case 8:
                    STRObjs[i].SetActive(str == 9);
                    break;
                case 9:
                    STRObjs[i].SetActive(str == 10);
                    break;

            }
        }
        // Same one-part rule for the Defense level.
        for (int i = 0; i < DEFObjs.Length; i++)
        {
            switch (i)
            {
                case 0:
                    DEFObjs[i].SetActive(Def == 1);
                    break;
                case 1:
                    DEFObjs[i].SetActive(Def == 2);
                    break;
                case 2:
                    DEFObjs[i].SetActive(Def == 3);
                    break;
                case 3:
                    DEFObjs[i].SetActive(Def == 4);
                    break;
                case 4:
                    DEFObjs[i].SetActive(Def == 5);
                    break;
                case 5:
                    DEFObjs[i].SetActive(Def == 6);
                    break;
                case 6:
                    DEFObjs[i].SetActive(Def == 7);
                    break;
                case 7:
                    DEFObjs[i].SetActive(Def == 8);
                    break;
                case 8:
                    DEFObjs[i].SetActive(Def == 9);
                    break;
                case 9:
                    DEFObjs[i].SetActive(Def == 10);
                    break;

            }
        }
        // Same one-part rule for the Speed level.
        for (int i = 0; i < SPEEDObjs.Length; i++)
        {
            switch (i)
            {
                case 0:
                    SPEEDObjs[i].SetActive(Speed == 1);
                    break;
                case 1:
                    SPEEDObjs[i].SetActive(Speed == 2);
                    break;
                case 2:
                    SPEEDObjs[i].SetActive(Speed == 3);
                    break;
                case 3:
                    SPEEDObjs[i].SetActive(Speed == 4);
                    break;
                case 4:
                    SPEEDObjs[i].SetActive(Speed == 5);
                    break;
                case 5:
                    SPEEDObjs[i].SetActive(Speed == 6);
                    break;
                case 6:
                    SPEEDObjs[i].SetActive(Speed == 7);
                    break;
                case 7:
                    SPEEDObjs[i].SetActive(Speed == 8);
                    break;
                case 8:
                    SPEEDObjs[i].SetActive(Speed == 9);
                    break;
                case 9:
                    SPEEDObjs[i].SetActive(Speed == 10);
                    break;


            }
        }
        // Same one-part rule for the HpRegen level.
        for (int i = 0; i < HPObjs.Length; i++)
        {
            switch (i)
            {
                case 0:
                    HPObjs[i].SetActive(Hp == 1);
                    break;
                case 1:
                    HPObjs[i].SetActive(Hp == 2);
                    break;
                case 2:
                    HPObjs[i].SetActive(Hp == 3);
                    break;
                case 3:
                    HPObjs[i].SetActive(Hp == 4);
                    break;
                case 4:
                    HPObjs[i].SetActive(Hp == 5);
                    break;
                case 5:
                    HPObjs[i].SetActive(Hp == 6);
                    break;
                case 6:
                    HPObjs[i].SetActive(Hp == 7);
                    break;
                case 7:
                    HPObjs[i].SetActive(Hp == 8);
                    break;
                case 8:
                    HPObjs[i].SetActive(Hp == 9);
                    break;
                case 9:
                    HPObjs[i].SetActive(Hp == 10);
                    break;


            }
        }

        // Same one-part rule for the Morale level.
        for (int i = 0; i < MORALEObjs.Length; i++)
        {
            switch (i)
            {
                case 0:
                    MORALEObjs[i].SetActive(Morale == 1);
                    break;
                case 1:
                    MORALEObjs[i].SetActive(Morale == 2);
                    break;
                case 2:
                    MORALEObjs[i].SetActive(Morale == 3);
                    break;
                case 3:
                    MORALEObjs[i].SetActive(Morale == 4);
                    break;
                case 4:
                    MORALEObjs[i].SetActive(Morale == 5);
                    break;
                case 5:
                    MORALEObjs[i].SetActive(Morale == 6);
                    break;
                case 6:
                    MORALEObjs[i].SetActive(Morale == 7);
                    break;
                case 7:
                    MORALEObjs[i].SetActive(Morale == 8);
                    break;
                case 8:
                    MORALEObjs[i].SetActive(Morale == 9);
                    break;
                case 9:
                    MORALEObjs[i].SetActive(Morale == 10);
                    break;


            }
        }








    }


    /// <summary>
    /// Updates each stat row the same way. At 1 or more the button is hidden, the bar is filled and
    /// the price is cleared, and hiding the button is what stops buying past 1. Below 1 the button
    /// shows, the bar takes the raw stat value and the price text uses the same formula as
    /// UpgradeStats. Speed at 0.4 gives a bar of 0.4 and the text "2500".
    /// </summary>
    public void UpdateVisualStats()
    {
        if (Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Strength >= 1)
        {
            upgradeSTR.upgradeButton.SetActive(false);
            upgradeSTR.progresssBar.value = 1;
            upgradeSTR.coinsTxt.text = string.Empty;

        }
        else
        {
            upgradeSTR.upgradeButton.SetActive(true);
            upgradeSTR.progresssBar.value = Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Strength;
            upgradeSTR.coinsTxt.text = (Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Strength * 10 + 1) * 500).ToString();
        }

        // Same row rule for Defense.
        if (Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Defense >= 1)
        {
            upgradeDEF.upgradeButton.SetActive(false);
            upgradeDEF.progresssBar.value = 1;
            upgradeDEF.coinsTxt.text = string.Empty;

        }
        else
        {
            upgradeDEF.upgradeButton.SetActive(true);
            upgradeDEF.progresssBar.value = Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Defense;
            upgradeDEF.coinsTxt.text = (Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Defense * 10 + 1) * 500).ToString();
        }

        // Same row rule for Speed.
        if (Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Speed >= 1)
        {
            upgradeSPEED.upgradeButton.SetActive(false);
            upgradeSPEED.progresssBar.value = 1;
            upgradeSPEED.coinsTxt.text = string.Empty;

        }
        else
        {
            upgradeSPEED.upgradeButton.SetActive(true);
            upgradeSPEED.progresssBar.value = Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Speed;
            upgradeSPEED.coinsTxt.text = (Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Speed * 10 + 1) * 500).ToString();
        }
        // Same row rule for HpRegen.
        if (Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.HpRegen >= 1)
        {
            upgradeHP.upgradeButton.SetActive(false);
            upgradeHP.progresssBar.value = 1;
            upgradeHP.coinsTxt.text = string.Empty;

        }
        else
        {
            upgradeHP.upgradeButton.SetActive(true);
            upgradeHP.progresssBar.value = Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.HpRegen;
            upgradeHP.coinsTxt.text = (Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.HpRegen * 10 + 1) * 500).ToString();
        }
        // Same row rule for Morale, the last row refreshed.
        if (Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Morale >= 1)
        {
            upgradeMORALE.upgradeButton.SetActive(false);
            upgradeMORALE.progresssBar.value = 1;
            upgradeMORALE.coinsTxt.text = string.Empty;

        }
        else
        {
            upgradeMORALE.upgradeButton.SetActive(true);
            upgradeMORALE.progresssBar.value = Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Morale;
            upgradeMORALE.coinsTxt.text = (Mathf.RoundToInt((float)Singleton<GlobalController>.Instance.PlayerConf.PlayerStats.Morale * 10 + 1) * 500).ToString();
        }
    }
    #endregion
}
