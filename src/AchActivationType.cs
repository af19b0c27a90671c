/// <summary>
/// Statistic of <see cref="GameStatistics"/> that earns a <see cref="GameAchievement"/> once it
/// reaches ActivationAmmount (SocialController.CalculateAchievements). BasesLost is the one
/// compared the other way: a won match losing at most ActivationAmmount castles.
/// </summary>
public enum AchActivationType
{
    GameWins,
    AccumulatedWins,
    UnitsKilled,
    UnitsSpawned,
    BasesCaptured,
    CapturedAll,
    BasesLost,
    UpgradesMade
}
