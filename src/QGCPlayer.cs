/// <summary>
/// A player as the server keeps it (the password is never sent back).
/// </summary>
public class QGCPlayer
{
	public QGCPlayer ()
	{
	}

	public string PlayerUsername { get; set; }
	public string PlayerDisplayName { get; set; }
	public string PlayerPlatform { get; set; }
}
