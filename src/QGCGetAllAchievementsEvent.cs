using System.Collections.Generic;

/// <summary>
/// Result of a call, built from the server's answer (or from the error of a failed call).
/// </summary>
public class QGCGetAllAchievementsEvent
{
	public QGCGetAllAchievementsEvent (QGCAllAchievementsResponse response)
	{
		Achievements = response.objectContainer;
		ErrorInfo = response.ErrorInfo;
	}

	public List<QGCAchievement> Achievements { get; private set; }

	public QGCErrorInfo ErrorInfo { get; private set; }
}
