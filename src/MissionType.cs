/// <summary>
/// Kind of a daily mission; MissionViewController reads the matching GameStatistics value.
/// </summary>
public enum MissionType
{
    TUTORIAL,
    FB_CONNECT,
    FB_SHARE,
    FB_INVITE_10,
    TWITTER_SHARE,
    BASECAPTURED_100,
    DAILY_PLAY,
    MULTIPLAYER_PLAY,
    MULTIPLAYER_WIN_10,
    UNITSKILLED_1000,
    WIN_10,
    WIN_ROW_5,
    WIN_FAST,
    NO_BASE_LOOSE,
    PLAY_LEVEL_5,
    PLAY_LEVEL_7,
    PLAY_LEVEL_10,
    PLAY_LEVEL_12,
    PLAY_LEVEL_15,
    PLAY_LEVEL_17,
    PLAY_LEVEL_20
}
