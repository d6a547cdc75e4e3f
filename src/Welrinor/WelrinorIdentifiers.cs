using System;
using UnityEngine;

namespace Welrinor {
    /// <summary>
    /// Ids of this install: a device id and the game's own advertiser id, each made once and kept in
    /// PlayerPrefs, and the store advertising id (empty: no ad service gives one here).
    /// </summary>
    public class WelrinorIdentifiers : WelrinorSingleton<WelrinorIdentifiers> {
        public string DeviceId { get; private set; }
        public string AdvertiserId { get; private set; }
        public string WelrinorAdvertiserId { get; private set; }

        protected override void Awake() {
            base.Awake();
            Initialize();
        }

        public void Initialize() {
            DeviceId = GetOrMake("WelrinorDeviceId");
            AdvertiserId = AdvertiserId ?? string.Empty;
            WelrinorAdvertiserId = GetOrMake("WelrinorAdvertiserId");
        }

        static string GetOrMake(string key) {
            if (!PlayerPrefs.HasKey(key)) {
                PlayerPrefs.SetString(key, Guid.NewGuid().ToString());
            }
            return PlayerPrefs.GetString(key, string.Empty);
        }
    }
}
