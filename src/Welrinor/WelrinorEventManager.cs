using Newtonsoft.Json;
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Welrinor
{
    /// <summary>
    /// Example usage:
    /// 
    /// const string RETURN_EXPIRE_EVENT = "ReturnExpireMessage";

    /// WelrinorEventManager.Instance.RegisterEventHours(RETURN_EXPIRE_EVENT, 24, 24);

    /// check event occured using:  ";
    /// WelrinorEventManager.Instance.IsReady(PP_REFEREE_EXPIRE, referreeExpireDefaultValue)
    /// 
    /// after which you need reset event using:
    /// WelrinorEventManager.Instance.ResetEvent(PP_REFEREE_EXPIRE);

    /// Note that WelrinorScheduler implements similar decaying logic..
    /// </summary>
    public class WelrinorEventManager : WelrinorSingleton<WelrinorEventManager> {
        private const string PP_KEY = "PPKey";

        private Dictionary<string, EventInfo> eventDict = new Dictionary<string, EventInfo>();

        // Use this for initialization
        public void Initialize () {
            ReadLocal();
        }


        public void RegisterEventHours(string eventName, float initialTimeInHours, float timeInHours)
        {
            RegisterEvent(eventName, 3600 * initialTimeInHours, 3600 * timeInHours);
        }


        public void RegisterEvent(string eventName, float initialTimeInSeconds, float timeInSeconds) {
            // Registering an existing name is ignored, so earlier timings and saved state stay.
            if (!eventDict.ContainsKey(eventName)) {
                eventDict.Add(eventName, new EventInfo(initialTimeInSeconds, timeInSeconds));
            }
        }

        /// <summary>
        /// If event is not registered will return defaultVal;
        /// </summary>
        /// <param name="eventName">event name need to be registered before hand</param>
        /// <param name="defaultVal">value returned when calling event is not registered</param>
        /// <returns></returns>
        public bool IsReady(string eventName, bool defaultVal = false) {
            if (Validate(eventName))
            {
                // An unknown event returns defaultVal, not false.
                return eventDict[eventName].nextHit <= GetNow();
            }

            return defaultVal;
        }

        /// <summary>
        /// If event is not ready will return 0
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="defaultVal"></param>
        /// <returns></returns>
        public int GetReadyCount(string eventName, int defaultVal = 0)
        {
            if (IsReady(eventName))
            {
                //Calculate time difference between now and event ready time
                TimeSpan diff = GetNow().Subtract(eventDict[eventName].nextHit);

                //Count number of events fired in between in
                double diffInSeconds = diff.TotalSeconds / eventDict[eventName].lifeTime;
                // Example: ready 2.5 lifetimes ago returns 1 + 2 = 3; the ready moment itself
                // counts as one.
                return 1 + ((int)diffInSeconds);
            }

            // defaultVal is ignored; this always returns 0 when not ready.
            return 0;
        }

        /// <summary>
        /// Refresh / Reset event to the future. This will invalidate the previous register
        /// </summary>
        /// <param name="eventName"></param>
        public void ResetEvent(string eventName) {
            if (Validate(eventName))
            {
                eventDict[eventName].nextHit = GetNow().AddSeconds(eventDict[eventName].lifeTime);
            }
            else
            {
                WelrinorLog.Error("Please register event first: " + eventName);
            }
        }

        public void NowEvent(string eventName)
        {
            if (Validate(eventName)) {
                eventDict[eventName].nextHit = GetNow();
            }
            else
            {
                WelrinorLog.Info("Please register event first: " + eventName);
            }
        }

        public void ResetRegisterEventHours(string eventName, float lifeTimeHours)
        {
            ResetRegisterEvent(eventName, 3600 * lifeTimeHours);
        }

        public void ResetRegisterEvent(string eventName, float lifeTimeSeconds) {
            // Lifetime is only applied on first registration; an existing event keeps its old
            // lifetime.
            if (!Validate(eventName))
            {
                RegisterEvent(eventName, lifeTimeSeconds, lifeTimeSeconds);
            }
            ResetEvent(eventName);
        }

        /// <summary>
        /// Not perfect, but will ensure that it counts down to zero.
        /// Don't trust this function, trust IsReady(string eventName, bool defaultVal)
        /// </summary>
        /// <param name="eventName"></param>
        /// <returns></returns>
        public TimeSpan GetTimeRemaining(string eventName) {
            if (Validate(eventName))
            {
                var timespan = eventDict[eventName].nextHit.Subtract(GetNow());
                // A remaining time longer than lifeTime, as after a clock change, is reset to
                // lifeTime; the recursion then stops because the reset value is not greater.
                if (timespan.TotalSeconds > eventDict[eventName].lifeTime)
                {
                    ResetEvent(eventName);
                    return GetTimeRemaining(eventName);
                }

                return timespan;
            }
            else
            {
                WelrinorLog.Info("Please register event first: " + eventName);
                return new TimeSpan(0);
            }
        }

        private bool Validate(string eventName) {
            return eventDict.ContainsKey(eventName);
        }

        private DateTime GetNow() {
            return UnbiasedTime.Instance.UtcNow();
        }

        #region SAVE

        private void SaveLocal() {
            ObscuredPrefs.SetString(PP_KEY, JsonConvert.SerializeObject(eventDict));
        }

        private void ReadLocal() {
            if (!ObscuredPrefs.HasKey(PP_KEY)) {
                // An empty dictionary is saved first so the read below always finds a key.
                eventDict = new Dictionary<string, EventInfo>();
                SaveLocal();
            }
            eventDict = JsonConvert.DeserializeObject<Dictionary<string, EventInfo>>(ObscuredPrefs.GetString(PP_KEY));
        }

        protected override void Save() {
            base.Save();
            SaveLocal();
        }
        #endregion
    }

    /// <summary>
    /// lifeTime in seconds; nextHit is the UTC moment the event becomes ready.
    /// </summary>
    public class EventInfo
    {
        public EventInfo(float initialTime, float lifeTime) {
            this.lifeTime = lifeTime;
            nextHit = GetNow().AddSeconds(initialTime);
        }

        private DateTime GetNow() {
            return UnbiasedTime.Instance.UtcNow();
        }

        public float lifeTime { get; set; }

        public DateTime nextHit { get; set; }
    }
}
