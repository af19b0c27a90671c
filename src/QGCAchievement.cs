/// <summary>
/// An achievement of the game, as the current player stands on it.
/// </summary>
public class QGCAchievement
{
	public QGCAchievement ()
	{
	}

	/// <summary>
	/// Achievement key as specified in the admin portal.
	/// </summary>
	public string AchievementCode { get; set; }

	/// <summary>
	/// Points needed to unlock it.
	/// </summary>
	public double AchievementUnlockPoints { get; set; }

	public bool AchievementUnlocked { get; set; }
}
