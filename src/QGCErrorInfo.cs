/// <summary>
/// Error of a failed call: the server's or the connection's message.
/// </summary>
public class QGCErrorInfo
{
	public QGCErrorInfo (string ErrorMessage)
	{
		this.ErrorMessage = ErrorMessage;
	}

	public string ErrorMessage { get; set; }
}
