/// <summary>
/// What a call's callback receives: the event of that call is set, the others are null.
/// </summary>
public class QGCActionData
{
	public QGCActionData ()
	{
	}

	public QGCLoginEvent QGCLoginEvent { get; set; }
	public QGCRegisterEvent QGCRegisterEvent { get; set; }
	public QGCUpdatePlayerEvent QGCUpdatePlayerEvent { get; set; }
	public QGCGetPlayerProfileEvent QGCGetPlayerProfileEvent { get; set; }
	public QGCUpdatePlayerProfileEvent QGCUpdatePlayerProfileEvent { get; set; }
	public QGCGetPlayerScoreEvent QGCGetPlayerScoreEvent { get; set; }
	public QGCGetAllScoresEvent QGCGetAllScoresEvent { get; set; }
	public QGCAchievementSubmitEvent QGCAchievementSubmitEvent { get; set; }
	public QGCAchievementUnlockedEvent QGCAchievementUnlockedEvent { get; set; }
	public QGCGetPlayerAchievementEvent QGCGetPlayerAchievementEvent { get; set; }
	public QGCGetAllAchievementsEvent QGCGetAllAchievementsEvent { get; set; }
	public QGCIapCheckEvent QGCIapCheckEvent { get; set; }
}
