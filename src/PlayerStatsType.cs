/// <summary>
/// Stat types of GameController.GetPlayerStat; the int values are its StatType argument.
/// </summary>
public enum PlayerStatsType
{
    Str = 0,
    Def = 1,
    Regen = 2,
    Speed = 3
}
