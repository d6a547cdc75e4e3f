/*
 * Keeps a table of bonus events, indexed by the BonusEvents value, each with a coin amount and the
 * time it may next appear. The table is built lazily on first access to BonusEventInfo.
 * CheckVisibility compares the stored time with UnbiasedTime, and ResetTime pushes that time
 * forward by the event's delay and saves it.
 */
using System;
using System.Globalization;
using Welrinor;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Holds a refresh timer for each bonus event, kept across sessions in obscured prefs as a date
/// string in the invariant culture, so a change of the device's locale reads it back the same.
/// </summary>
public class TimelyEventsManager
{
    public class PlayerPrefsKeys
    {
        public const string LIFE_KEY = "LIFE_KEY";

    }

    public class RefreshTime
    {
        public const float LIFE_TIME = 1000f;
    }

    public class BonusEventState
    {
        public BonusEvents eventName;
        public ObscuredInt numCoins;

        public DateTime nextTime;
        public string key;
        public float refreshDelayInSeconds;

        public BonusEventState(BonusEvents eventName, ObscuredInt numCoins, string key, float refreshDelayInSeconds)
        {
            this.eventName = eventName;
            this.numCoins = numCoins;
            this.key = key;
            // With nothing saved under the key, the default is the current time, so a new event is
            // visible at once.
            this.nextTime = DateTime.Parse(ObscuredPrefs.GetString(key, UnbiasedTime.Instance.Now().ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
            this.refreshDelayInSeconds = refreshDelayInSeconds;
        }
    }

    public enum BonusEvents
    {
        None = 0,
        Life = 1,
    }

    /// <summary>
    /// Each entry must sit at the index equal to its BonusEvents value, since lookups cast the enum
    /// to int.
    /// </summary>
    static BonusEventState[] bonusEventInfo = null;
    public static BonusEventState[] BonusEventInfo
    {
        get
        {
            if (bonusEventInfo == null)
            {
                Initilize();
            }

            return bonusEventInfo;
        }
    }

    public static void Initilize()
    {
        bonusEventInfo = new BonusEventState[]
        {
            new BonusEventState(BonusEvents.None, 0, null, 0),
			new BonusEventState(BonusEvents.Life, 1, PlayerPrefsKeys.LIFE_KEY, RefreshTime.LIFE_TIME),
        };
    }

    public static DateTime GetNextFireTime(BonusEvents bonusEventValue)
    {
        BonusEventState eventState = BonusEventInfo[(int)bonusEventValue];
        return eventState.nextTime;
    }

    public static bool CheckVisibility(BonusEvents bonusEventValue)
    {
        BonusEventState eventState = BonusEventInfo[(int)bonusEventValue];      
        if (bonusEventValue != BonusEvents.None)
        {
            // None counts as visible in every case; other events become visible once the current
            // time reaches nextTime.
            if (eventState.nextTime > UnbiasedTime.Instance.Now())
            {
                return false;
            }
        }

        return true;
    }

    public static void ResetTime(BonusEvents eventName)
    {
        ResetTime((int)eventName);
    }

    public static void ResetTime(int index)
    {
        // Reads through the property first so the table is built before the field is used. Life
        // gets now plus 1000 seconds, and only entries with a key are saved, so None stays in
        // memory only.
        TimelyEventsManager.BonusEventInfo[index].nextTime = UnbiasedTime.Instance.Now().AddSeconds(TimelyEventsManager.bonusEventInfo[index].refreshDelayInSeconds);

        if (TimelyEventsManager.bonusEventInfo[index].key != null)
        {
            ObscuredPrefs.SetString(TimelyEventsManager.bonusEventInfo[index].key, TimelyEventsManager.bonusEventInfo[index].nextTime.ToString(CultureInfo.InvariantCulture));
        }
    }
}
