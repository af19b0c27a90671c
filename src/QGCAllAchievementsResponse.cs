/*
 * Wraps the list of all achievements with ErrorInfo. On request failure, SendWWW builds it with a
 * null list.
 */
using System.Collections.Generic;

public class QGCAllAchievementsResponse
{
	public QGCAllAchievementsResponse (List<QGCAchievement> PlayerAchievements, QGCErrorInfo ErrorInfo)
	{
		this.objectContainer = PlayerAchievements;
		this.ErrorInfo = ErrorInfo;
	}

	public List<QGCAchievement> objectContainer { get; set; }

	public QGCErrorInfo ErrorInfo{get;set;}



}
