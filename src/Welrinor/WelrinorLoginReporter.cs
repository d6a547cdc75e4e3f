using System;

namespace Welrinor {
    /// <summary>
    /// Reports the player's first login of each day to analytics, with the days since the last one.
    /// </summary>
    public class WelrinorLoginReporter : WelrinorSingleton<WelrinorLoginReporter> {
        const string PP_KEY = "WelrinorLoginReporter.LastLogin";

        public void Initialize() {
            DateTime today = DateTime.UtcNow.Date;
            DateTime last = WelrinorPlayerPrefs.GetDate(PP_KEY, DateTime.MinValue);
            if (last >= today) {
                return;
            }
            string gap = last == DateTime.MinValue ? "First" : ((int)(today - last).TotalDays).ToString();
            WelrinorGoogleAnalytics.Client.SendEventHit("Login", "Daily", gap);
            WelrinorPlayerPrefs.SetDate(PP_KEY, today);
        }
    }
}
