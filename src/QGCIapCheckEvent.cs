/// <summary>
/// Result of a call, built from the server's answer (or from the error of a failed call).
/// </summary>
public class QGCIapCheckEvent
{
	public QGCIapCheckEvent (QGCIapCheckResponse response)
	{
		Answer = response.objectContainer;
		ErrorInfo = response.ErrorInfo;
	}

	public string Answer { get; private set; }

	public QGCErrorInfo ErrorInfo { get; private set; }
}
