/*
 * Keeps a player's castle bonuses in a list and sums their values for one stat category at a time;
 * AddBonus and RemoveBonus maintain the list that GetBonusValue reads.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerBonus
{
    /// <summary>
    /// May hold the same bonus more than once; each copy counts in the sums.
    /// </summary>
    public List<CastleBonus> CastleBonuses;

    public PlayerBonus()
    {
        CastleBonuses = new List<CastleBonus>();
    }

    /// <summary>
    /// StatType 0 to 3 selects attack, defence, regen or speed, each together with its Ench
    /// variant; any other value, or an empty list, returns 0. Example: an Attack bonus returning 2
    /// and an AttackEnch bonus returning 1.5 give 3.5 for StatType 0.
    /// </summary>
    public float GetBonusValue(int StatType)
    {
        float ret = 0;
        switch(StatType)
        {
            case 0:
                {
                    for (int i = 0; i < CastleBonuses.Count; i++)
                    {
                        if (CastleBonuses[i].CastleBonusType == CastleBonusType.Attack || CastleBonuses[i].CastleBonusType == CastleBonusType.AttackEnch)
                        {
                            ret += CastleBonuses[i].GetBonusValue();
                        }
                    }
                    break;
                }
            case 1:
                {
                    for (int i = 0; i < CastleBonuses.Count; i++)
                    {
                        if (CastleBonuses[i].CastleBonusType == CastleBonusType.Defence || CastleBonuses[i].CastleBonusType == CastleBonusType.DefenceEnch)
                        {
                            ret += CastleBonuses[i].GetBonusValue();
                        }
                    }
                    break;
                }
            case 2:
                {
                    for (int i = 0; i < CastleBonuses.Count; i++)
                    {
                        if (CastleBonuses[i].CastleBonusType == CastleBonusType.Regen || CastleBonuses[i].CastleBonusType == CastleBonusType.RegenEnch)
                        {
                            ret += CastleBonuses[i].GetBonusValue();
                        }
                    }
                    break;
                }
            case 3:
                {
                    for (int i = 0; i < CastleBonuses.Count; i++)
                    {
                        if (CastleBonuses[i].CastleBonusType == CastleBonusType.Speed || CastleBonuses[i].CastleBonusType == CastleBonusType.SpeedEnch)
                        {
                            ret += CastleBonuses[i].GetBonusValue();
                        }
                    }
                    break;
                }
        }
        return ret;
    }

    public void AddBonus(CastleBonus Bonus)
    {
        CastleBonuses.Add(Bonus);
    }

    public void RemoveBonus(CastleBonus Bonus)
    {
        // List.Remove drops only the first equal entry and does nothing if the bonus isn't
        // present.
        CastleBonuses.Remove(Bonus);
    }
}
