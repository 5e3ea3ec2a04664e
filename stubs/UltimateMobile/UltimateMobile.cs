// Stand-in for the Ultimate Mobile plug-in (UM_* types, UltimateMobileSettings) and its bundled iOS Native
// GameCenterManager: leaderboards are registered, no player is signed in, local notifications are kept
// in a list and printed as they are scheduled and cancelled.
using System;
using System.Collections.Generic;

public enum UM_TimeSpan
{
    ALL_TIME
}

public enum UM_CollectionType
{
    GLOBAL
}

public class UM_Score
{
}

public class UM_Leaderboard
{
    public string id;
    public string IOSId;
    public string AndroidId;
}

public class UltimateMobileSettings
{
    public static UltimateMobileSettings Instance { get; } = new UltimateMobileSettings();

    public List<UM_Leaderboard> Leaderboards = new List<UM_Leaderboard>();

    public void AddLeaderboard(UM_Leaderboard leaderboard) => Leaderboards.Add(leaderboard);
}

public class UM_GameServiceManager
{
    public static UM_GameServiceManager Instance { get; } = new UM_GameServiceManager();

    // No player is signed in, so there is no score to give.
    public UM_Score GetCurrentPlayerScore(string leaderboardId, UM_TimeSpan timeSpan, UM_CollectionType collection) => null;
}

public class UM_NotificationController
{
    public static UM_NotificationController Instance { get; } = new UM_NotificationController();

    readonly Dictionary<int, (string title, string message, DateTime fireTime)> scheduled = new();
    int lastId;

    // What is scheduled, by id: nothing is shown, the device would show it at its time.
    public IReadOnlyDictionary<int, (string title, string message, DateTime fireTime)> Scheduled => scheduled;

    public int ScheduleLocalNotification(string title, string message, int seconds)
    {
        scheduled[++lastId] = (title, message, DateTime.UtcNow.AddSeconds(seconds));
        UnityEngine.Debug.Log("Notification " + lastId + " scheduled in " + seconds + " s: " + title + ": " + message);
        return lastId;
    }

    public void CancelLocalNotification(int id)
    {
        if (scheduled.Remove(id)) UnityEngine.Debug.Log("Notification " + id + " cancelled");
    }
}

public static class GameCenterManager
{
    public static void SubmitAchievement(float percent, string achievementId)
    {
    }

    public static void ReportScore(long score, string leaderboardId, long context)
    {
    }
}
