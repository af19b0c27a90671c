/// <summary>
/// Kind of request sent to the score server; tells SendWWW how to read the answer.
/// </summary>
public enum QGCCategoryType
{
	QGC_Login,
	QGC_Register,
	QGC_UpdatePlayer,
	QGC_GetPlayerProfile,
	QGC_UpdatePlayerProfile,
	QGC_SubmitScore,
	QGC_GetPlayerScore,
	QGC_GetAllScores,
	QGC_SubmitAchievement,
	QGC_UnlockAchievement,
	QGC_GetAchievemnt,
	QGC_GetAllAchievements,
	QGC_IAPCheck
}
