/// <summary>
/// The current player's progress on an achievement.
/// </summary>
public class QGCAchievementProgress
{
	public QGCAchievementProgress ()
	{
	}

	public string AchievementCode { get; set; }

	/// <summary>
	/// Points earned so far.
	/// </summary>
	public double AchievementPoints { get; set; }

	public bool AchievementUnlocked { get; set; }
}
