using System.Collections.Generic;

/// <summary>
/// Result of a leaderboard page query, built from the server's answer (or from the error of a failed call).
/// </summary>
public class QGCGetAllScoresEvent
{
	public QGCGetAllScoresEvent (QGCAllScoresResponse response)
	{
		PlayerScores = response.objectContainer;
		ErrorInfo = response.ErrorInfo;
	}

	public List<QGCPlayerScore> PlayerScores { get; private set; }

	public QGCErrorInfo ErrorInfo { get; private set; }

	/// <summary>
	/// The leaderboard the scores belong to, named by the scores themselves (two boards may be asked at once);
	/// null for an empty page.
	/// </summary>
	public string LeaderboardId {
		get {
			return PlayerScores.Count > 0 ? PlayerScores [0].LeaderboardId : null;
		}
	}
}
