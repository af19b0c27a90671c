/// <summary>
/// Result of a call, built from the server's answer (or from the error of a failed call).
/// </summary>
public class QGCAchievementUnlockedEvent
{
	public QGCAchievementUnlockedEvent (QGCAchievementResponse response)
	{
		Achievement = response.objectContainer;
		ErrorInfo = response.ErrorInfo;
	}

	public QGCAchievement Achievement { get; private set; }

	public QGCErrorInfo ErrorInfo { get; private set; }
}
