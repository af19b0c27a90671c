/// <summary>
/// Entity used to register or update a player.
/// </summary>
public class QGCPlayerSend
{
	public QGCPlayerSend ()
	{
	}

	public string PlayerUsername { get; set; }
	public string PlayerPassword { get; set; }
	public string PlayerDisplayName { get; set; }
	public string PlayerFirstname { get; set; }
	public string PlayerLastname { get; set; }
	public string PlayerEmail { get; set; }
	/// <summary>
	/// Birthdate as <c>yyyy-MM-dd</c>.
	/// </summary>
	public string PlayerBirthdate { get; set; }
	public string PlayerSex { get; set; }
	/// <summary>
	/// Picture as a base64 PNG.
	/// </summary>
	public string PlayerPicture { get; set; }
	/// <summary>
	/// Running platform, as QGCUtils.GetSystem gives it.
	/// </summary>
	public string PlayerPlatform { get; set; }
}
