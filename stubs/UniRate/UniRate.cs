// Stand-in for the UniRate plug-in (rate-this-app prompts): days of use, the rated version and the reminder kept in PlayerPrefs; rating opens the store page through Application.OpenURL.
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The first use is stamped when Instance is first read. Dates are stored as UTC tick counts, and
/// an unreadable date reads as now. With the default daysUntilPrompt of 3, ShouldPromptForRating
/// needs 72 full hours since first use.
/// </summary>
public class UniRate
{
    const string FIRST_USE_KEY = "UniRate.firstUse", RATED_KEY = "UniRate.ratedVersion", REMIND_KEY = "UniRate.remind";

    static UniRate instance;

    public static UniRate Instance
    {
        get { return instance ?? (instance = new UniRate()); }
    }

    public long appStoreID;
    public int daysUntilPrompt = 3;
    public float remindPeriod = 1f;

    UniRate()
    {
        if (!PlayerPrefs.HasKey(FIRST_USE_KEY))
        {
            SetDate(FIRST_USE_KEY, DateTime.UtcNow);
        }
    }

    public string applicationVersion
    {
        get { return Application.version; }
    }

    public int usedDays
    {
        get { return (int)(DateTime.UtcNow - GetDate(FIRST_USE_KEY)).TotalDays; }
    }

    public bool ratedThisVersion
    {
        get { return PlayerPrefs.GetString(RATED_KEY, "") == applicationVersion; }
        set { PlayerPrefs.SetString(RATED_KEY, value ? applicationVersion : ""); }
    }

    public bool ratedAnyVersion
    {
        get { return !string.IsNullOrEmpty(PlayerPrefs.GetString(RATED_KEY, "")); }
    }

    // Not rated this version, used long enough, and no reminder asked for within the remind period.
    public bool ShouldPromptForRating()
    {
        if (ratedThisVersion || usedDays < daysUntilPrompt)
        {
            return false;
        }
        return !PlayerPrefs.HasKey(REMIND_KEY) || (DateTime.UtcNow - GetDate(REMIND_KEY)).TotalDays >= remindPeriod;
    }

    public void UniRateUserWantToRate()
    {
        ratedThisVersion = true;
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    public void UniRateUserWantRemind()
    {
        SetDate(REMIND_KEY, DateTime.UtcNow);
    }

    public string GetItunesServiceUrl()
    {
        return "https://itunes.apple.com/lookup?id=" + appStoreID;
    }

    static DateTime GetDate(string key)
    {
        long ticks;
        return long.TryParse(PlayerPrefs.GetString(key, ""), NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks) ? new DateTime(ticks, DateTimeKind.Utc) : DateTime.UtcNow;
    }

    static void SetDate(string key, DateTime date)
    {
        PlayerPrefs.SetString(key, date.Ticks.ToString(CultureInfo.InvariantCulture));
    }
}
