// Stand-in for the Ultimate Mobile plug-in's game service, notifications and sharing
// (UM_GameServiceManager, UM_NotificationController, UM_ShareUtility): not signed in, unless a
// test calls UM_GameServiceManager.Instance.TestSignIn; the player's unlocked achievements are
// kept while the game runs; notifications are only recorded.
using System;
using System.Collections.Generic;
using UnityEngine;
using SA.Common.Pattern;

/// <summary>
/// Only UnlockAchievement and TestSignIn change anything beyond logging. TestSignIn stores the
/// player and sets the manager connected, and from then on Connect also raises the static
/// OnPlayerConnected. GetPlayer finds only that signed-in player. Achievement progress is 100 for
/// ids passed to UnlockAchievement and 0 for others. Notifications get ids counting up from 1 and
/// stay in Scheduled until cancelled by id.
/// </summary>
public enum UM_TimeSpan { ALL_TIME }

public enum UM_CollectionType { FRIENDS }

public class UM_Player
{
    public string PlayerId { get; set; }
    public Texture2D SmallPhoto { get; set; }
}

public class UM_Score
{
    public long LongScore { get; set; }
}

public class UM_GameServiceManager : Singleton<UM_GameServiceManager>
{
    public static event Action OnPlayerConnected = delegate { };

    public bool IsConnected { get; private set; }
    public UM_Player Player { get; private set; }
    private readonly HashSet<string> unlocked = new HashSet<string>();

    // A sign-in attempt fails unless a test signed in.
    public void Connect()
    {
        Debug.Log("UM_GameServiceManager.Connect: " + (IsConnected ? "signed in" : "failed, not signed in"));
        if (IsConnected)
        {
            OnPlayerConnected();
        }
    }

    // Test hook: signs this player in and raises OnPlayerConnected.
    public void TestSignIn(UM_Player player)
    {
        Player = player;
        IsConnected = true;
        OnPlayerConnected();
    }

    public UM_Player GetPlayer(string playerId)
    {
        return Player != null && Player.PlayerId == playerId ? Player : null;
    }

    public void ShowAchievementsUI()
    {
        Debug.Log("UM_GameServiceManager.ShowAchievementsUI");
    }

    public void ShowLeaderBoardsUI()
    {
        Debug.Log("UM_GameServiceManager.ShowLeaderBoardsUI");
    }

    public void ShowLeaderBoardUI(string leaderboardId)
    {
        Debug.Log("UM_GameServiceManager.ShowLeaderBoardUI " + leaderboardId);
    }

    public void UnlockAchievement(string id)
    {
        unlocked.Add(id);
        Debug.Log("UM_GameServiceManager.UnlockAchievement " + id);
    }

    public void RevealAchievement(string id)
    {
        Debug.Log("UM_GameServiceManager.RevealAchievement " + id);
    }

    // In percent: an unlocked achievement is complete.
    public float GetAchievementProgress(string id)
    {
        return unlocked.Contains(id) ? 100f : 0f;
    }

    // No remote scores.
    public UM_Score GetCurrentPlayerScore(string leaderboardId, UM_TimeSpan span, UM_CollectionType collection)
    {
        return null;
    }

    public void SubmitScore(string leaderboardId, long score)
    {
        Debug.Log("UM_GameServiceManager.SubmitScore " + leaderboardId + " " + score);
    }
}

public class UM_NotificationController : Singleton<UM_NotificationController>
{
    public class Notification
    {
        public int Id;
        public string Title;
        public string Message;
        public int Seconds;
    }

    // The notifications scheduled and not cancelled.
    public readonly List<Notification> Scheduled = new List<Notification>();
    private int lastId;

    public int ScheduleLocalNotification(string title, string message, int seconds)
    {
        Notification n = new Notification { Id = ++lastId, Title = title, Message = message, Seconds = seconds };
        Scheduled.Add(n);
        Debug.Log("Notification " + n.Id + " scheduled in " + seconds + " s: " + title + " / " + message);
        return n.Id;
    }

    public void CancelLocalNotification(int id)
    {
        Scheduled.RemoveAll(n => n.Id == id);
        Debug.Log("Notification " + id + " cancelled");
    }
}

public static class UM_ShareUtility
{
    public static void ShareMedia(string title, string text, Texture2D texture = null)
    {
        Debug.Log("UM_ShareUtility.ShareMedia: " + title + " / " + text + (texture != null ? " (image)" : ""));
    }
}
