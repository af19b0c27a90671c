/// <summary>
/// Player stat that a <see cref="SkillModifier"/> raises (see PlayerConf.GetPlayerStats).
/// </summary>
public enum SkillModifierType
{
    DEF,
    INJ,
    SPD,
    STR,
    VIT,
    ALL
}
