/*
 * Wraps a page of player scores with ErrorInfo.
 */
using System.Collections.Generic;

public class QGCAllScoresResponse
{
	public QGCAllScoresResponse (List<QGCPlayerScore> PlayerScores, QGCErrorInfo ErrorInfo)
	{
		this.objectContainer = PlayerScores;
		this.ErrorInfo = ErrorInfo;

		// A failed request passes null, so consumers get an empty list instead.
		if (objectContainer == null) {
			objectContainer = new List<QGCPlayerScore> ();
		}

	}

	public List<QGCPlayerScore> objectContainer { get; set; }

	public QGCErrorInfo ErrorInfo{get;set;}



}
