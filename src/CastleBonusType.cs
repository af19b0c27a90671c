/// <summary>
/// Bonus a castle gives its owner; each plain bonus has an enchanted (Ench) variant worth twice
/// as much (see <see cref="CastleBonus.GetBonusValue"/>).
/// </summary>
public enum CastleBonusType
{
    Attack,
    AttackEnch,
    Defence,
    DefenceEnch,
    Regen,
    RegenEnch,
    Speed,
    SpeedEnch
}
