// Stand-in for the channel sign-in SDK (ChannelSDK): no channel is present here, so Login() answers SDK_NOT_SUPPORT
// and isDebug is on, so that the login screen uses the name typed into it.

/// <summary>
/// Result of a sign-in.
/// </summary>
public enum ChannelSDKStatusCode
{
    SUCCEED,
    SDK_NOT_SUPPORT,
    LOGIN_CANCEL
}

/// <summary>
/// Game events reported to the channel.
/// </summary>
public enum ChannelSDKEvent
{
    Login
}

/// <summary>
/// The role's details reported to the channel with an event.
/// </summary>
public class ChannelUserInfo
{
}

/// <summary>
/// Called when a sign-in ends: status, message, and the channel's user id.
/// </summary>
public delegate void ChannelSDKLoginCallback(ChannelSDKStatusCode code, string msg, string uid);

/// <summary>
/// The channel SDK singleton.
/// </summary>
public class ChannelSDK
{
    private static ChannelSDK instance;

    private ChannelSDKLoginCallback loginCallback;

    /// <summary>
    /// Debug sign-in: the player's typed name is the user id.
    /// </summary>
    public bool isDebug = true;

    /// <summary>
    /// Channel the game was published on (0: none).
    /// </summary>
    public int channelType = 0;

    public static ChannelSDK Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ChannelSDK();
            }
            return instance;
        }
    }

    /// <summary>
    /// Platform of the SDK (0: none).
    /// </summary>
    public int getChannelSDKPlatform()
    {
        return 0;
    }

    public void setLoginCallback(ChannelSDKLoginCallback callback)
    {
        loginCallback = callback;
    }

    /// <summary>
    /// Signs in through the channel; with no channel SDK here, answers SDK_NOT_SUPPORT at once.
    /// </summary>
    public void Login()
    {
        if (loginCallback != null)
        {
            loginCallback(ChannelSDKStatusCode.SDK_NOT_SUPPORT, "channel sdk not supported", null);
        }
    }

    /// <summary>
    /// Reports a role event to the channel; there is no channel to tell.
    /// </summary>
    public void Event(ChannelUserInfo info)
    {
    }
}
