/// <summary>
/// An achievement of the game, as the current player stands on it.
/// </summary>
public class QGCAchievement
{
	public QGCAchievement ()
	{
	}

	public bool AchievementUnlocked { get; set; }
}
