/// <summary>
/// Request body for unlocking an achievement, carrying only its code.
/// </summary>
public class QGCAchievementUnlockSend
{
	public QGCAchievementUnlockSend ()
	{
	}

	public string AchievementCode { get; set; }
}
