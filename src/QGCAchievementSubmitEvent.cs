/// <summary>
/// Result of a call, built from the server's answer (or from the error of a failed call).
/// </summary>
public class QGCAchievementSubmitEvent
{
	public QGCAchievementSubmitEvent (QGCAchievementProgressResponse response)
	{
		AchievementProgress = response.objectContainer;
		ErrorInfo = response.ErrorInfo;
	}

	public QGCAchievementProgress AchievementProgress { get; private set; }

	public QGCErrorInfo ErrorInfo { get; private set; }
}
