/*
 * Maps a castle bonus type, read from XML as an attribute, to a fractional bonus value. Each base
 * kind (Attack, Defence, Regen, Speed) gives 0.05 and each Ench variant gives 0.1, so a castle
 * with AttackEnch contributes twice the Attack value.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Castle bonus.
/// </summary>
public class CastleBonus
{
    /// <summary>
    /// ID of the bonus.
    /// </summary>
    [XmlAttribute("CastleBonusType")]
    public CastleBonusType CastleBonusType { get; set; }

    /// <summary>
    /// Gets the bonus value.
    /// </summary>
    /// <returns>The bonus value.</returns>
    public float GetBonusValue()
    {
        // Stays 0 for any type that no case below matches, including an enum value not listed
        // here.
        float value = 0.00f;
        switch (CastleBonusType)
        {
            case CastleBonusType.Attack:
                value = 0.05f;
                break;
            case CastleBonusType.AttackEnch:
                value = 0.1f;
                break;
            case CastleBonusType.Defence:
                value = 0.05f;
                break;
            case CastleBonusType.DefenceEnch:
                value = 0.1f;
                break;
            case CastleBonusType.Regen:
                value = 0.05f;
                break;
            case CastleBonusType.RegenEnch:
                value = 0.1f;
                break;
            case CastleBonusType.Speed:
                value = 0.05f;
                break;
            case CastleBonusType.SpeedEnch:
                value = 0.1f;
                break;
            default:
                break;
        }

        return value;
    }
}
