// Stand-in for the Android Native plug-in's Google Play sign-in (GooglePlayConnection, GooglePlayConnectionResult,
// GP_ConnectionResultCode, AN_GMSGeneralProxy, GooglePlusAPI): never signed in; a connect answers CANCELED.
using System;

public enum GP_ConnectionResultCode
{
    SUCCESS = 0,
    CANCELED = 13
}

public class GooglePlayConnectionResult
{
    public GP_ConnectionResultCode code { get; }

    public GooglePlayConnectionResult(GP_ConnectionResultCode code)
    {
        this.code = code;
    }
}

public class GooglePlayConnection
{
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
    public static event Action ActionPlayerConnected;
    public static event Action ActionPlayerDisconnected;

    public static GooglePlayConnection Instance { get; } = new GooglePlayConnection();

    // Whether a player is connected; with the stand-in never.
    public static bool CheckState() => false;

    public void Connect()
    {
        ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult(GP_ConnectionResultCode.CANCELED));
    }

    // Nothing is connected, so there is no one to disconnect.
    public void Disconnect()
    {
    }
}

public static class AN_GMSGeneralProxy
{
    public static void signOut()
    {
    }

    // Without a signed-in player no auth code is ever loaded.
    public static void GetGamesServerAuthCode(string serverClientId)
    {
    }
}

public class GooglePlusAPI
{
    public static GooglePlusAPI Instance { get; } = new GooglePlusAPI();

    public void ClearDefaultAccount()
    {
    }
}
