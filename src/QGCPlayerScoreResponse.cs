/// <summary>
/// Holds a call's player score and its error, which QGCGetPlayerScoreEvent copies into its own
/// properties.
/// </summary>
public class QGCPlayerScoreResponse
{
	public QGCPlayerScoreResponse (QGCPlayerScore PlayerScore, QGCErrorInfo ErrorInfo)
	{
		this.objectContainer = PlayerScore;
		this.ErrorInfo = ErrorInfo;
	}

	public QGCPlayerScore objectContainer { get; set; }

	public QGCErrorInfo ErrorInfo{get;set;}

}
