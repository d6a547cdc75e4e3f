/*
 * Keeps lifetime usage counters (unique days, sessions, play minutes, tier value, levels played,
 * custom events) in a Data object stored as JSON in ObscuredPrefs, with session timestamps kept in
 * WelrinorPlayerPrefs. Initialize, which also runs on the first access to LocalData, loads or
 * creates the data, counts a new unique day and stamps the session start. Pausing saves: it adds
 * the minutes since the last resume and counts a session unless the resume was a continued one.
 * Resuming restarts the timer and sets IsContinuedSession from the gap since the last save.
 * RetrievedFromCloud folds in counters from an older install.
 */
using Newtonsoft.Json;
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Welrinor
{
    /// <summary>
    ///  Singleton for support basic local analytics (most data which can be fetched 
    ///  from Google/Apple analytics account but is stored locally anyway).
    /// </summary>
    public class LocalAnalytics : WelrinorSingleton<LocalAnalytics>
    {
        public class Data
        {
            public long NumUniqueDays
            {
                get;
                set;
            }

            public long SessionCount
            {
                get;
                set;
            }

            public double TotalPlayTimeMin
            {
                get;
                set;
            }

            public long TierValue
            {
                get;
                set;
            }

            public DateTime InstallationDate
            {
                get;
                set;
            }

            public long MaxLevelPlayed
            {
                get;
                set;
            }

            public long NumTimesLevelPlayed
            {
                get;
                set;
            }

            public int LevelsConfigVersion
            {
                get;
                set;
            }

            public long NumCustomEvents
            {
                get;
                set;
            }

            /// <summary>
            /// Deserialization runs this constructor first, so properties missing from the stored
            /// JSON keep these defaults, including an installation date of now.
            /// </summary>
            public Data()
            {
                NumUniqueDays = 0;
                SessionCount = 0;
                TotalPlayTimeMin = 0;
                TierValue = 0;
                NumTimesLevelPlayed = 0;
                // Taken from the downloader when one exists, otherwise 0. Merging from the cloud
                // leaves it unchanged.
                LevelsConfigVersion = WelrinorSingleton<LevelsConfigDownloader>.HasInstance ? 
                    WelrinorSingleton<LevelsConfigDownloader>.Instance.levelConfigVersion : 0;
                NumCustomEvents = 0;
                InstallationDate = UnbiasedTime.Instance.UtcNow();
            }

            public string ToJson(Formatting format = Formatting.None)
            {
                return WelrinorJsonConvert.SerializeObjectIgnoreNull(this, format);
            }
        }

        private const string PP_KEY_DATA = "LocalAnalytics.Data";
        private const string kLastSessionStart = "LocalAnalytics.LastSessionStart";
        private const string kLastSessionEnd = "LocalAnalytics.LastSessionEnd";
        private const string kFirstSessionTime = "LocalAnalytics.FirstSession";

        private Data data;
        /// <summary>
        /// Reset on every resume, so it measures only the current foreground stretch.
        /// </summary>
        private float startTime;

        private float origStartTime;
        /// <summary>
        /// Moved forward by each background gap, so realtime measured from it leaves out the time
        /// spent paused.
        /// </summary>
        private float origStartTimeExcludingBgTime;

        // Note: We want to keep this value for the whole session, 
        // as the local status (and also the cloud one) would be updated after the 
        // first session's, and we would like to know if the second one of the same day
        // counts as a new session
        public bool IsContinuedSession;
        private const float CONTINUED_SESSION_SEC = 200.0f;

        private DateTime lastSessionTimeStart;
        private DateTime lastSessionTimeClose;

        public static bool HasData
        {
            get 
            {
                return WelrinorSingleton<LocalAnalytics>.HasInstance && WelrinorSingleton<LocalAnalytics>.Instance.data != null;
            }
        }

        private bool pauseStatus;
        private float exitTime;

        #region PUBLIC API
        /// <summary>
        /// Lazy access runs the full Initialize, which also counts a unique day and overwrites the
        /// stored session start.
        /// </summary>
        public Data LocalData
        {
            get
            {
                if (data == null)
                {
                    Initialize();
                }
                return data;
            }
        }

        private DateTime GetNowTime()
        {
            return DateTime.UtcNow;
        }

        /// <summary>
        /// Example: with MaxLevelPlayed at 3, reporting level 5 raises it to 5 and adds one to the
        /// play count. Reporting 2 only adds to the count.
        /// </summary>
        public void ReportLevelPlay(int level)
        {
            ++LocalData.NumTimesLevelPlayed;

            if (level > LocalData.MaxLevelPlayed)
            {
                LocalData.MaxLevelPlayed = level;
            }
        }

        public void RetrievedFromCloud(Data cloud)
        {
            if (cloud != null && cloud.InstallationDate != DateTime.MinValue)
            {
                // The merge runs only when the cloud install is older. It then adopts the cloud's
                // date, so a second call with the same cloud data fails this test and cannot add
                // the counters twice.
                if (cloud.InstallationDate != default(DateTime) 
                    && cloud.InstallationDate < LocalData.InstallationDate)
                {
                    WelrinorLog.Warn("Merging local analytics data : " + cloud.InstallationDate);

                    // Example: 2 local sessions and 10 cloud sessions give 12. MaxLevelPlayed
                    // takes the larger of the two values instead of a sum.
                    LocalData.NumUniqueDays += cloud.NumUniqueDays;
                    LocalData.SessionCount += cloud.SessionCount;
                    LocalData.TotalPlayTimeMin += cloud.TotalPlayTimeMin;
                    LocalData.TierValue += cloud.TierValue;
                    LocalData.InstallationDate = cloud.InstallationDate;
                    LocalData.MaxLevelPlayed = Math.Max(LocalData.MaxLevelPlayed, cloud.MaxLevelPlayed);
                    LocalData.NumTimesLevelPlayed += cloud.NumTimesLevelPlayed;
                    LocalData.NumCustomEvents += cloud.NumCustomEvents;
                }
            }
        }
        #endregion

        public void Initialize()
        {
            startTime = Time.time;

            // These won't be overwritten by Time.time pauses mentioned in WelrinorSingleton
            origStartTime = Time.time;
            origStartTimeExcludingBgTime = Time.realtimeSinceStartup;

            if (ObscuredPrefs.HasKey(PP_KEY_DATA))
            {
                data = WelrinorJsonConvert.DeserializeObject<Data>(ObscuredPrefs.GetString(PP_KEY_DATA));
            }
            else
            {
                data = new Data();
                // The first session time is written only when no saved Data exists, so later
                // launches keep the original stamp.
                WelrinorPlayerPrefs.SetDate(kFirstSessionTime, GetNowTime());
            }

            WelrinorLog.Info("LocalAnalytics.Data InstallationDate = " + LocalData.InstallationDate);

            lastSessionTimeStart = WelrinorPlayerPrefs.GetDate(kLastSessionStart, DateTime.MinValue);
            // With no stored end time, the previous start stands in for it.
            lastSessionTimeClose = WelrinorPlayerPrefs.GetDate(kLastSessionEnd, lastSessionTimeStart);

            // Compared by UTC day of year and year. With no stored start, DateTime.MinValue has
            // year 1 and always differs, so the first launch counts one day.
            if (lastSessionTimeStart.DayOfYear != GetNowTime().DayOfYear
                || lastSessionTimeStart.Year != GetNowTime().Year)
            {
                ++LocalData.NumUniqueDays;
            }

            // Written after the comparison, so the check above sees the previous session's start.
            WelrinorPlayerPrefs.SetDate(kLastSessionStart, GetNowTime());
            IsContinuedSession = false;
        }

        #region UNITY_EVENTS
        private void OnApplicationQuit()
        {
            base.OnApplicationQuit();

            // A quit while already paused is skipped because the pause already saved. Saving again
            // would add another session and its minutes.
            if (!pauseStatus)
            {
                SavePrefs();
            }
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            this.pauseStatus = pauseStatus;
            if (pauseStatus)
            {
                exitTime = Time.realtimeSinceStartup;
                SavePrefs();
            }
            else
            {
                startTime = Time.time;
                // exitTime is 0 until the first pause. Example: pausing at 100 s of realtime and
                // resuming at 160 s moves the origin 60 s later.
                if(exitTime > 0.0f)
                    origStartTimeExcludingBgTime += Time.realtimeSinceStartup - exitTime;

                // Taps that last less that CONTINUED_SESSION_SEC seconds are counted as continued sessions
                IsContinuedSession = 
                    GetNowTime().Subtract(WelrinorPlayerPrefs.GetDate(kLastSessionEnd, DateTime.MinValue)).TotalSeconds 
                    < CONTINUED_SESSION_SEC;
            }
        }
        #endregion

        private void SavePrefs()
        {
            if (!HasData) return;

            WelrinorLog.Dbg(" Local Analytics is Saving all prefabs");

            // Minutes since the last resume; for example, 90 seconds gives 1.5. A continued
            // session still adds its minutes but not a session.
            double time = (Time.time - startTime) / 60.0f;

            if(!IsContinuedSession)
                ++LocalData.SessionCount;

            LocalData.TotalPlayTimeMin += time;
            WelrinorPlayerPrefs.SetDate(kLastSessionEnd, GetNowTime());
            ObscuredPrefs.SetString(PP_KEY_DATA, LocalData.ToJson());

            WelrinorLog.Dbg(" Local Analytics successfully save prefabs");
        }

        #region PUBLIC_API_GETTERS
        public bool IsFirstSession()
        {
            return LocalData.SessionCount == 0;
        }

        public bool IsNewFreshUser(float maxTime = 100)
        {
            // Without a stored first-session time, the span from DateTime.MinValue is huge, so the
            // answer is false.
            return GetNowTime().Subtract(WelrinorPlayerPrefs.GetDate(kFirstSessionTime, DateTime.MinValue)).TotalSeconds < maxTime;
        }
        public TimeSpan GetTimeSinceLastSession()
        {
            // lastSessionTimeStart was read before Initialize overwrote the stored value, so this
            // is the time since the previous session began.
            return GetNowTime().Subtract(lastSessionTimeStart);
        }

        public DateTime GetLastSessionCloseTime()
        {
            return lastSessionTimeClose;
        }

        public DateTime GetFirstSessionTime()
        {
            return WelrinorPlayerPrefs.GetDate(kFirstSessionTime, DateTime.MinValue);
        }

        public long GetNumTimesLevelPlayed()
        {
            return LocalData.NumTimesLevelPlayed;
        }

        public long GetNumCustomEvents()
        {
            return LocalData.NumCustomEvents;
        }

        public long GetAppSessionCount()
        {
            return LocalData.SessionCount;
        }

        public double GetTotalTimePlayed()
        {
            return LocalData.TotalPlayTimeMin;
        }

        public double GetTotalDaysPlayed()
        {
            return LocalData.NumUniqueDays;
        }

        public float GetAverageSessionTime()
        {
            // Before any session is saved there is no average yet, so it is 0.
            if (GetAppSessionCount() == 0)
            {
                return 0f;
            }
            // Example: 30 minutes over 4 sessions gives 7.5.
            return (float)(GetTotalTimePlayed() / GetAppSessionCount());
        }

        public long GetDollarsInAppPurchase()
        {
            return LocalData.TierValue;
        }

        public float GetSessionPlayTimeFromLastResumeInSeconds()
        {
            // Time since the last resume, whereas GetSessionPlayTimeInSeconds counts from
            // Initialize.
            return Time.time - startTime;
        }

        public float GetSessionPlayTimeInSeconds()
        {
            return Time.time - origStartTime;
        }

        /// <summary>
        /// In contrast with other methods, this session excludes
        /// </summary>
        /// <returns>The session play time in real time in seconds.</returns>
        public float GetSessionPlayTimeInRealtimeSeconds()
        {
            // Background gaps have been added to the origin, so this is foreground realtime since
            // Initialize.
            return Time.realtimeSinceStartup - origStartTimeExcludingBgTime;
        }
        #endregion
    }
}
