/// <summary>
/// The current player's profile for one game (a JSON string of at most 2000 chars).
/// </summary>
public class QGCPlayerProfile
{
	public QGCPlayerProfile ()
	{
	}

	public string Profile { get; set; }
}
