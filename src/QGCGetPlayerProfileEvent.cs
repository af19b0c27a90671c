/// <summary>
/// Result of a call, built from the server's answer (or from the error of a failed call).
/// </summary>
public class QGCGetPlayerProfileEvent
{
	public QGCGetPlayerProfileEvent (QGCPlayerProfileResponse response)
	{
		PlayerProfile = response.objectContainer;
		ErrorInfo = response.ErrorInfo;
	}

	public QGCPlayerProfile PlayerProfile { get; private set; }

	public QGCErrorInfo ErrorInfo { get; private set; }
}
