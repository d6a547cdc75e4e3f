/*
 * Each setting property reads or writes PlayerPrefs on every access, so no copy is held in memory
 * and a change made through one UserSetting object is seen through any other.
 */
using UnityEngine;

namespace Welrinor {
    /// <summary>
    /// The player's settings, each saved in PlayerPrefs as it changes; all are on until turned off.
    /// </summary>
    public class WelrinorSetting : WelrinorSingleton<WelrinorSetting> {
        public class UserSetting {
            public bool musicOn { get { return Get("Music"); } set { Set("Music", value); } }
            public bool soundOn { get { return Get("Sound"); } set { Set("Sound", value); } }
            public bool notificationOn { get { return Get("Notification"); } set { Set("Notification", value); } }
            public bool lifeNotificationOn { get { return Get("LifeNotification"); } set { Set("LifeNotification", value); } }
            public bool spinNotificationOn { get { return Get("SpinNotification"); } set { Set("SpinNotification", value); } }
            public bool recordingOn { get { return Get("Recording"); } set { Set("Recording", value); } }
            public bool rewardedPreRoll { get { return Get("RewardedPreRoll"); } set { Set("RewardedPreRoll", value); } }

            static bool Get(string key) {
                // The key is the setting name after the "WelrinorSetting." prefix, as
                // "WelrinorSetting.Music"; a key never written reads as 1, which is on, and any
                // nonzero stored value also counts as on.
                return PlayerPrefs.GetInt("WelrinorSetting." + key, 1) != 0;
            }

            static void Set(string key, bool value) {
                PlayerPrefs.SetInt("WelrinorSetting." + key, value ? 1 : 0);
            }
        }

        public UserSetting userSetting = new UserSetting();

        public static bool HasUserSetting {
            // Reads the registered instance without creating one, unlike Instance, so it is false
            // until the settings object has woken.
            get { return HasInstance && instance.userSetting != null; }
        }

        public void Initialize() {
            // Only logs the current music and sound values.
            WelrinorLog.Info("Settings: music " + userSetting.musicOn + ", sound " + userSetting.soundOn);
        }
    }
}
