using UnityEngine;

/// <summary>
/// The match HUD: castles owned of the level's total and the human's castle bonuses.
/// </summary>
public class HUDController : MonoBehaviour
{
    public UILabel CastlesNr;
    public UILabel AttackBonus;
    public UILabel DefenceBonus;
    public UILabel RegenBonus;
    public UILabel SpeedBonus;

    /// <summary>
    /// Shows "owned/total" and each bonus as a percentage: two Attack castles (0.05 each) show
    /// "+10%".
    /// </summary>
    public void UpdateHUD(int OwnedCastles, int TotalCastles, PlayerBonus Bonus)
    {
        CastlesNr.text = OwnedCastles + "/" + TotalCastles;
        AttackBonus.text = FormatBonus(Bonus.GetBonusValue((int)PlayerStatsType.Str));
        DefenceBonus.text = FormatBonus(Bonus.GetBonusValue((int)PlayerStatsType.Def));
        RegenBonus.text = FormatBonus(Bonus.GetBonusValue((int)PlayerStatsType.Regen));
        SpeedBonus.text = FormatBonus(Bonus.GetBonusValue((int)PlayerStatsType.Speed));
    }

    private string FormatBonus(float value)
    {
        return "+" + Mathf.RoundToInt(value * 100f) + "%";
    }
}
