/// <summary>
/// Result of a call, built from the server's answer (or from the error of a failed call).
/// </summary>
public class QGCGetPlayerScoreEvent
{
	public QGCGetPlayerScoreEvent (QGCPlayerScoreResponse response)
	{
		PlayerScore = response.objectContainer;
		ErrorInfo = response.ErrorInfo;
	}

	public QGCPlayerScore PlayerScore { get; private set; }

	public QGCErrorInfo ErrorInfo { get; private set; }
}
