/// <summary>
/// Holds an achievement-progress payload with ErrorInfo. SendWWW builds one with a null payload
/// when a request fails.
/// </summary>
public class QGCAchievementProgressResponse
{
	public QGCAchievementProgressResponse (QGCAchievementProgress PlayerProgress, QGCErrorInfo ErrorInfo)
	{
		this.objectContainer = PlayerProgress;
		this.ErrorInfo = ErrorInfo;
	}

	public QGCAchievementProgress objectContainer { get; set; }

	public QGCErrorInfo ErrorInfo{get;set;}



}
