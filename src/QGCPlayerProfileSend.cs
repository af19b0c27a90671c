/// <summary>
/// Entity for sending a player profile.
/// </summary>
public class QGCPlayerProfileSend
{
	/// <summary>
	/// UpdatePlayerProfile passes GameKey as GameId. Profile length is not checked.
	/// </summary>
	public QGCPlayerProfileSend (string GameId, string Profile)
	{
        this.GameId = GameId;
        this.Profile = Profile;
	}
    /// <summary>
    /// Profile information. Max Length 2000.
    /// </summary>
    /// <value></value>
    public string Profile { get; set; }
    public string GameId { get; set; }

}
