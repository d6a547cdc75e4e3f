using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;

namespace Welrinor {
    /// <summary>
    /// Json.NET with the game's error handling: a failed read or write is logged and gives the
    /// fallback instead of throwing.
    /// </summary>
    public static class WelrinorJsonConvert {
        static readonly JsonSerializerSettings ignoreNull = new JsonSerializerSettings {
            NullValueHandling = NullValueHandling.Ignore
        };

        public static string SerializeObject(object value) {
            return Serialize(value);
        }

        public static string Serialize(object value, string fallback = null) {
            try {
                return JsonConvert.SerializeObject(value);
            } catch (Exception e) {
                WelrinorLog.Error("Json write failed: " + e.Message);
                return fallback;
            }
        }

        public static string SerializeObjectIgnoreNull(object value, Formatting formatting) {
            return JsonConvert.SerializeObject(value, formatting, ignoreNull);
        }

        public static T DeserializeObject<T>(string json) {
            return Deserialize<T>(json);
        }

        public static T Deserialize<T>(string json, T fallback = default(T)) {
            if (string.IsNullOrEmpty(json)) {
                return fallback;
            }
            try {
                T value = JsonConvert.DeserializeObject<T>(json);
                return value == null ? fallback : value;
            } catch (Exception e) {
                WelrinorLog.Error("Json read failed for " + typeof(T).Name + ": " + e.Message);
                return fallback;
            }
        }

        /// <summary>
        /// The object saved as json under key in ObscuredPrefs, or fallback when there is none.
        /// </summary>
        public static T DeserializeObscuredPrefs<T>(string key, T fallback = default(T)) {
            return ObscuredPrefs.HasKey(key) ? Deserialize(ObscuredPrefs.GetString(key), fallback) : fallback;
        }
    }
}
