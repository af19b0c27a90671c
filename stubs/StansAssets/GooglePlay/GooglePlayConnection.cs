// Stand-in for Stan's Assets' Google Play connection (GooglePlayConnection, GPConnectionState, GooglePlayConnectionResult),
// written from this project's callers: Connect signs the local player in on a later frame, or fails with GAME_GOOGLE_FAIL=1.
using System;

public enum GPConnectionState
{
    STATE_UNCONFIGURED,
    STATE_DISCONNECTED,
    STATE_CONNECTING,
    STATE_CONNECTED
}

public enum GP_ConnectionResultCode
{
    SUCCESS = 0,
    SIGN_IN_FAILED = 17
}

public class GooglePlayConnectionResult
{
    public GP_ConnectionResultCode code;

    public bool IsSuccess { get { return code == GP_ConnectionResultCode.SUCCESS; } }
}

public class GooglePlayConnection : SA.Common.Pattern.Singleton<GooglePlayConnection>
{
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived = delegate { };

    private GPConnectionState state = GPConnectionState.STATE_UNCONFIGURED;

    /// <summary>The state of the Google Play connection of this session.</summary>
    public static GPConnectionState State
    {
        get { return HasInstance ? Instance.state : GPConnectionState.STATE_UNCONFIGURED; }
    }

    public void Connect()
    {
        if (state == GPConnectionState.STATE_CONNECTED || state == GPConnectionState.STATE_CONNECTING)
        {
            return;
        }
        state = GPConnectionState.STATE_CONNECTING;
        Later(() =>
        {
            GooglePlayConnectionResult result = new GooglePlayConnectionResult();
            if (Setting("GAME_GOOGLE_FAIL") == "1")
            {
                state = GPConnectionState.STATE_DISCONNECTED;
                result.code = GP_ConnectionResultCode.SIGN_IN_FAILED;
                ActionConnectionResultReceived(result);
                return;
            }
            GooglePlayManager.Instance.SignIn();
            state = GPConnectionState.STATE_CONNECTED;
            result.code = GP_ConnectionResultCode.SUCCESS;
            ActionConnectionResultReceived(result);
        });
    }

}
