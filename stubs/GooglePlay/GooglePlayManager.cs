// Stand-in for the Android Native plug-in's Google Play games (GooglePlayManager, GooglePlayResult,
// GooglePlayerTemplate): no player is signed in, so achievements and scores are not sent.
using System;

public class GooglePlayerTemplate
{
    public string playerId { get; }
}

public class GooglePlayResult
{
    public int Response { get; }
    public string Message { get; }
}

public class GooglePlayManager
{
    public static event Action<GooglePlayResult, string> ActionServerAuthCodeLoaded;

    public static GooglePlayManager Instance { get; } = new GooglePlayManager();

    // The signed-in player; null with the stand-in.
    public GooglePlayerTemplate player { get; }

    public void IncrementAchievementById(string achievementId, int numsteps)
    {
    }

    public void UnlockAchievementById(string achievementId)
    {
    }

    public void SubmitScoreById(string leaderboardId, long score)
    {
    }
}

public class GoogleCloudMessageService
{
    public static GoogleCloudMessageService Instance { get; } = new GoogleCloudMessageService();

    // No push service answers the stand-in, so the device never gets a registration id.
    public string registrationId { get; }

    public void Init()
    {
    }

    public void RgisterDevice()
    {
    }
}
