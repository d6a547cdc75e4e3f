using UnityEngine;

namespace Welrinor
{
    /// <summary>
    /// Stops game time for popups and ads. Calls nest: time runs again only when every StopTime
    /// has been matched by a StartTime.
    /// </summary>
    public class TimeScalor : WelrinorSingleton<TimeScalor>
    {
        private int stopCount;

        public void StopTime()
        {
            // Running time means earlier stops were cleared elsewhere (a scene load resets the
            // scale), so their count no longer holds.
            if (Time.timeScale != 0f)
            {
                stopCount = 0;
            }
            stopCount++;
            Time.timeScale = 0f;
        }

        public void StartTime()
        {
            // An extra StartTime (one with no matching stop) is ignored.
            if (stopCount > 0)
            {
                stopCount--;
            }
            if (stopCount == 0)
            {
                Time.timeScale = 1f;
            }
        }
    }
}
