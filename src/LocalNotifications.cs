using System.Collections.Generic;
using Welrinor;
using rowIds = Google2u.Localization.rowIds;

/// <summary>
/// Schedules the "lives full" and "free spin ready" reminders through the device's notification
/// service, only while the player's notification setting is on.
/// </summary>
public class LocalNotifications : WelrinorSingleton<LocalNotifications>
{
    private readonly List<int> scheduled = new List<int>();

    /// <summary>
    /// Applies the notification setting: with notifications off, pending reminders are cancelled.
    /// </summary>
    public void Initialize()
    {
        if (!IsOn)
        {
            foreach (int id in scheduled)
            {
                UM_NotificationController.Instance.CancelLocalNotification(id);
            }
            scheduled.Clear();
        }
    }

    private bool IsOn
    {
        get { return WelrinorSingleton<WelrinorSetting>.Instance.userSetting.notificationOn; }
    }

    /// <summary>
    /// Returns the notification id, or -1 when notifications are off.
    /// </summary>
    public int ScheduleFullLife(int seconds)
    {
        return Schedule(TextStrings.Get(rowIds.ID_LIFE_FULL), TextStrings.Get(rowIds.ID_LIFE_FULL_NOTIFICATION), seconds);
    }

    public int ScheduleSpinWheel(int seconds)
    {
        return Schedule(TextStrings.Get(rowIds.ID_SPIN_WHEEL_READY), TextStrings.Get(rowIds.ID_SPIN_WHEEL_NOTIFICATION), seconds);
    }

    private int Schedule(string title, string message, int seconds)
    {
        if (!IsOn || seconds <= 0)
        {
            return -1;
        }
        int id = UM_NotificationController.Instance.ScheduleLocalNotification(title, message, seconds);
        scheduled.Add(id);
        WelrinorLog.Info("LocalNotifications: " + title + " in " + seconds + "s, id " + id);
        return id;
    }
}
