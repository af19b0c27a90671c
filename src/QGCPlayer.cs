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
	public string PlayerFirstname { get; set; }
	public string PlayerLastname { get; set; }
	public string PlayerEmail { get; set; }
	public string PlayerBirthdate { get; set; }
	public string PlayerSex { get; set; }
	public string PlayerPicture { get; set; }
	public string PlayerPlatform { get; set; }
}
