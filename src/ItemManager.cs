/*
 * Keeps the player's gems, lives, spins and life cap in static fields and persists them through
 * ObscuredPrefs. After each save it raises the GemsChanged, LifeChanged or SpinsChanged callback.
 * Initialize must run first: it registers the 960-second life timer event, loads the cap and the
 * counts, and loads the infinite-life end time. Each method that changes a count calls its Save
 * method, which clamps negative values to zero. SaveLife also cancels or reschedules the full-life
 * local notification. Infinite life is a UTC end time, and until it passes SpendLife does nothing.
 */
using UnityEngine;
using System;
using Welrinor;
using CodeStage.AntiCheat.ObscuredTypes;
using SA.Common.Pattern;

/* This is responsible for the player's gems, lives and spins*/

public class ItemManager : WelrinorSingleton<ItemManager>
{
    public const int MAX_INFINITE_LIFE_HOURS = 100;

    /// <summary>
    /// These are public statics, so any code can read them without the singleton; Initialize
    /// overwrites them from storage.
    /// </summary>
    public static int CapOfLife = AppConfig.INITIAL_LIFE_CAP;
    public static int Lifes;
    public static int Gems;
    public static int Spins;
    public const string EVENT_LIFE_TIMER = "ItemManager.EVENT_LIFE_TIMER";
    /// <summary>
    /// Seconds per life for the life timer event: 16 × 60 = 960.
    /// </summary>
    private const float LIFE_TIMER_SEC = 16*60;

    private const string PP_KEY_CAP_OF_LIFE = "CapOfLife";
    private const string PP_KEY_LIFES = "Lifes";
    private const string PP_KEY_GEMS = "Gems";
    private const string PP_KEY_SPINS = "Spins";

    #region Infinite Life

    private const string InfiniteLifeKey = "InfiniteLifeKey";
    private DateTime infiniteLifeTill = DateTime.MinValue;

    #endregion

    private int? lifeNotificationId;
    private int? spinNotificationId;

    /// <summary>
    /// These start as empty delegates, so the Save methods can invoke them without a null check;
    /// assigning null would make those calls throw.
    /// </summary>
    public static Action LifeChanged = () => { };
    public static Action GemsChanged = () => { };
    public static Action SpinsChanged = () => { };
    
    public DateTime UtcNow
    {
        get
        {
            return UnbiasedTime.Instance.UtcNow();
        }
    }

    public void Initialize()
    {
        WelrinorSingleton<WelrinorEventManager>.Instance.RegisterEvent(EVENT_LIFE_TIMER, 0, LIFE_TIMER_SEC);
        CapOfLife = ObscuredPrefs.GetInt(PP_KEY_CAP_OF_LIFE, AppConfig.INITIAL_LIFE_CAP);

        // We Set values only once. First time app is opened.
        if (!ObscuredPrefs.HasKey(PP_KEY_GEMS) || !ObscuredPrefs.HasKey(PP_KEY_LIFES) || !ObscuredPrefs.HasKey(PP_KEY_SPINS))
        {
            // If any one of the three keys is missing, all three are reset: stored gems and spins
            // are written back as 0 and lives as the cap.
            Gems = 0;
            Spins = 0;
            Lifes = CapOfLife;
            SaveGems();
            SaveLife();
            SaveSpins();
        }

        Gems = ObscuredPrefs.GetInt(PP_KEY_GEMS);
        Lifes = ObscuredPrefs.GetInt(PP_KEY_LIFES);
        Spins = ObscuredPrefs.GetInt(PP_KEY_SPINS);

        infiniteLifeTill = WelrinorObscuredPrefs.GetDate(InfiniteLifeKey, DateTime.MinValue);
    }

    #region Spin 

    public void AddSpin(int count = 1, bool resetNotification = true)
    {
        WelrinorLog.Warn("Adding Spin: " + count);
        // A spin is only added when the count is zero; any positive balance rejects the call, so
        // AddSpin cannot raise an existing balance.
        if (Spins > 0)
        {
            WelrinorLog.Warn(" Rejecting spin: I already have spin and you are adding again");
            return;
        }

        Spins += count;
        SaveSpins();

        WelrinorSingletonSafe<BaseManager>.Instance.CreatePlayAudioObject(BaseManager.GetInstance().fullLife);

        if (resetNotification)
        {
            ScheduleSpinWheelNotification();
        }
    }

    public void SpendSpin(int count)
    {
        if (Spins >= count)
        {
            Spins -= count;
            SaveSpins();
        }
        else
        {
            WelrinorLog.Error("Cannot spend spins. Spending " + count + " spins out of " + Spins);
        }
    }

    #endregion

    #region Gem managing

    public void AddGems(int count, ReasonLabel reasonLabel)
    {
        WelrinorLog.Warn("Adding Gems: "+ count + " Reason: " + reasonLabel);
        WelrinorGoogleAnalytics.Client.SendEventHit(PP_KEY_GEMS, "Added", reasonLabel.ToString(), count);
        Gems += count;
        WelrinorSingletonSafe<BaseManager>.Instance.CreatePlayAudioObject(BaseManager.GetInstance().coinAdded);
        SaveGems();
        WelrinorSingleton<GameServiceManager>.Instance.ReportRich(Gems);
        // setUseEstimatedTime lets the delayed toast fire even while Time.timeScale is zero, such
        // as during a pause.
        LeanTween.delayedCall(1.5f, () =>
        {
            WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_ADDED_GOLD, count), 2.5f);
            
        }).setUseEstimatedTime(true);
    }

    public bool TrySpendGems(int count, ReasonLabel reasonLabel)
    {
        return TrySpendGems(count, reasonLabel.ToString());
    }

    public bool TrySpendGems(int count, string reasonLabel)
    {
        // There is no partial spend: with too few gems nothing is logged or saved and false is
        // returned.
        if (Gems < count)
        {
            return false;
        }

        WelrinorGoogleAnalytics.Client.SendEventHit(PP_KEY_GEMS, "Spend", reasonLabel, count);
        Gems -= count;
        SaveGems();

        return true;
    }
    #endregion

    #region Infinite Life
    public bool HasInfiniteLife
    {
        get
        {
            return infiniteLifeTill > UtcNow;
        }
    }

    /// <summary>
    /// Extends from the later of now and the current end time, then clamps to 100 hours ahead, and
    /// also refills lives. Example: an end 99 h away plus 120 minutes gives 101 h, which is clamped
    /// to 100 h.
    /// </summary>
    public void SetInfinite(float minutes)
    {
        if (infiniteLifeTill < UtcNow)
        {
            infiniteLifeTill = UtcNow;
        }

        infiniteLifeTill = infiniteLifeTill.AddMinutes(minutes);
        if (infiniteLifeTill > UtcNow.AddHours(MAX_INFINITE_LIFE_HOURS))
        {
            infiniteLifeTill = UtcNow.AddHours(MAX_INFINITE_LIFE_HOURS);
        }

        FullLife();
        WelrinorObscuredPrefs.SetDate(InfiniteLifeKey, infiniteLifeTill);
    }

    /// <summary>
    /// Negative once infinite life has ended.
    /// </summary>
    public TimeSpan GetInfiniteTimeRemaining()
    {
        return infiniteLifeTill - UtcNow;
    }

    #endregion

    #region Life
    /// <summary>
    /// Adding past the cap is clipped: with cap 5, lives 4 and num 3 the result is 5.
    /// </summary>
    public void AddLife(int num = 1, bool resetTimer = false, bool toast = false)
    {
        WelrinorLog.Warn("Adding life : " + num);
        Lifes += num;
        if (Lifes > CapOfLife)
        {
            Lifes = CapOfLife;
        }
        if (resetTimer)
        {
            WelrinorSingleton<WelrinorEventManager>.Instance.ResetRegisterEvent(EVENT_LIFE_TIMER, LIFE_TIMER_SEC);
        }
        if (toast)
        {
            LeanTween.delayedCall(1.5f, () =>
            {
                WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_ADDED_LIFE, num), 2f);
            }).setUseEstimatedTime(true);
        }
        SaveLife();
    }

    /// <summary>
    /// Raises only the cap; current lives stay as they are, so IsLifeFull returns false until lives
    /// are added.
    /// </summary>
    public void IncrementCapOfLife(int count, bool showToast = false)
    {
        if (showToast)
        {
            WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_ADDED_LIFE, count), 4f);
        }
        CapOfLife += count;
        ObscuredPrefs.SetInt(PP_KEY_CAP_OF_LIFE, CapOfLife);
    }

    public void FullLife()
    {
        WelrinorSingletonSafe<BaseManager>.Instance.CreatePlayAudioObject(BaseManager.GetInstance().fullLife);
        Lifes = CapOfLife;
        SaveLife();
    }

    public int GetLife()
    {
        // Clips a count above the cap back to the cap and persists it before returning.
        if (Lifes > CapOfLife)
        {
            Lifes = CapOfLife;
            SaveLife();
        }
        return Lifes;
    }

    public bool IsLifeFull()
    {
        // Exact equality: a count above the cap is not reported as full.
        return Lifes == CapOfLife;
    }


    public void SpendLife(int count)
    {
        if (HasInfiniteLife)
        {
            return;
        }

        if (Lifes >= count)
        {
            // Spending from a full count restarts the life timer, so its next cycle counts from
            // this spend.
            if (Lifes == CapOfLife)
            {
                WelrinorSingleton<WelrinorEventManager>.Instance.ResetRegisterEvent(EVENT_LIFE_TIMER, LIFE_TIMER_SEC);
            }
            Lifes -= count;
            SaveLife();
        }
        else
        {
            WelrinorLog.Error("Cannot spend life,no life");
        }
    }
    #endregion

    protected override void Save()
    {
        base.Save();
        SaveLife();
        SaveGems();
        SaveSpins();
    }


    /// <summary>
    /// Only SaveGems calls PlayerPrefs.Save; SaveLife and SaveSpins do not.
    /// </summary>
    private void SaveGems()
    {
        if (Gems < 0) { Gems = 0;}
        ObscuredPrefs.SetInt(PP_KEY_GEMS, Gems);
        PlayerPrefs.Save();

        GemsChanged();
    }

    private void SaveLife()
    {
        if (Lifes < 0) { Lifes = 0;}
        ObscuredPrefs.SetInt(PP_KEY_LIFES, Lifes);

        SetLifeFullNotification();
        LifeChanged();
    }

    private void SaveSpins()
    {
        if (Spins < 0) { Spins = 0; }
        ObscuredPrefs.SetInt(PP_KEY_SPINS, Spins);

        SpinsChanged();
    }

    /// <summary>
    /// Time left on the current timer cycle plus 960 s for each further missing life. Example: cap
    /// 5 and 2 lives add (5 − 2 − 1) × 960 = 1920 s. A count above the cap adds nothing.
    /// </summary>
    public TimeSpan GetTimeToFullLife()
    {
        if (IsLifeFull())
            return default(TimeSpan);

        double lifeSec = 0;
        if (Lifes < CapOfLife)
        {
            lifeSec = ((CapOfLife - Lifes - 1)*LIFE_TIMER_SEC);
        }
        return WelrinorSingleton<WelrinorEventManager>.Instance.GetTimeRemaining(EVENT_LIFE_TIMER).Add(TimeSpan.FromSeconds(lifeSec));
    }


    private DateTime lastFullTime = DateTime.MinValue;

    private void SetLifeFullNotification()
    {
        // At three or more lives no reminder is kept, whatever the cap.
        if (Lifes >= 3)
        {
            CancelLifeNotification();
            // Forgotten, so a later drop below 3 schedules the reminder again.
            lastFullTime = DateTime.MinValue;
            return;
        }

        // Example: cap 5 and 1 life give 4 × 960 = 3840 s; the reminder is rescheduled only when
        // this differs from the one already scheduled by 30 s or more.
        int leftSec = (int)((CapOfLife - Lifes) * LIFE_TIMER_SEC);

        double prevNotiRemainSec = lastFullTime.Subtract(DateTime.Now).TotalSeconds;

        if(Math.Abs(leftSec - prevNotiRemainSec) < 30)
        {
            return;
        }

        CancelLifeNotification();

        lastFullTime = DateTime.Now.AddSeconds(leftSec);

        // Scheduling also needs both singletons to exist and the user's general and life
        // notification settings to be on; lastFullTime is updated even when nothing is scheduled.
        if (WelrinorSingleton<WelrinorSetting>.HasInstance && WelrinorSingleton<LocalNotifications>.HasInstance && 
            WelrinorSingleton<WelrinorSetting>.Instance.userSetting.notificationOn &&
            WelrinorSingleton<WelrinorSetting>.Instance.userSetting.lifeNotificationOn)
        {
            lifeNotificationId = WelrinorSingleton<LocalNotifications>.Instance.ScheduleFullLife(leftSec);
        }
    }

    private void CancelLifeNotification()
    {
        if(lifeNotificationId != null && UM_NotificationController.HasInstance)
        {   
            UM_NotificationController.Instance.CancelLocalNotification((int)lifeNotificationId);
        }
    }

    private void ScheduleSpinWheelNotification()
    {
        // With under a minute left on the spin wheel event, no notification is scheduled and any
        // earlier one stays in place.
        double leftSec = WelrinorSingleton<WelrinorEventManager>.Instance.GetTimeRemaining(SpinWheelUI.MY_EVENT_KEY).TotalSeconds;
        if (leftSec < 60)
        {
            return;
        }

        if (spinNotificationId != null)
        {
            UM_NotificationController.Instance.CancelLocalNotification((int)spinNotificationId);
        }

        if (WelrinorSingleton<WelrinorSetting>.HasInstance && WelrinorSingleton<LocalNotifications>.HasInstance &&
            WelrinorSingleton<WelrinorSetting>.Instance.userSetting.notificationOn &&
            WelrinorSingleton<WelrinorSetting>.Instance.userSetting.spinNotificationOn)
        {
            spinNotificationId = WelrinorSingleton<LocalNotifications>.Instance.ScheduleSpinWheel((int)leftSec);
        }
    }
}
