/// <summary>
/// Entity used to submit a score to a leaderboard.
/// </summary>
public class QGCPlayerScoreSend
{
	public QGCPlayerScoreSend ()
	{
	}

	/// <summary>
	/// Leaderboard key as specified in the admin portal.
	/// </summary>
	public string LeaderboardId { get; set; }

	/// <summary>
	/// Score, never negative.
	/// </summary>
	public int PlayerScore { get; set; }
}
