/// <summary>
/// The current player's progress on an achievement.
/// </summary>
public class QGCAchievementProgress
{
	public QGCAchievementProgress ()
	{
	}

	public bool AchievementUnlocked { get; set; }
}
