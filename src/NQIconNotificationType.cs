/// <summary>
/// Notification marks raised through SocialController.RaiseNotification.
/// </summary>
public enum NQIconNotificationType
{
    Missions,
    MissionsDone,
    Tutorial,
    AdsReady,
    CollectFbGold
}
