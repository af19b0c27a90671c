/// <summary>
/// Result of a call, built from the server's answer (or from the error of a failed call).
/// </summary>
public class QGCRegisterEvent
{
	public QGCRegisterEvent (QGCPlayerResponse response)
	{
		Player = response.objectContainer;
		ErrorInfo = response.ErrorInfo;
	}

	public QGCPlayer Player { get; private set; }

	public QGCErrorInfo ErrorInfo { get; private set; }
}
