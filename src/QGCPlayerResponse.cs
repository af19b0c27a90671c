/// <summary>
/// Holds a call's player and its error, which the login, register and update-player events copy
/// out.
/// </summary>
public class QGCPlayerResponse
{
	public QGCPlayerResponse (QGCPlayer Player, QGCErrorInfo ErrorInfo)
	{
		this.objectContainer = Player;
		this.ErrorInfo = ErrorInfo;
	}

	public QGCPlayer objectContainer { get; set; }

	public QGCErrorInfo ErrorInfo{get;set;}

}
