/*
 * Saves each date in ObscuredPrefs as the decimal text of DateTime.ToBinary and reads it back with
 * FromBinary, so the date's kind survives; GetDate and callers of ParseDate fall back to the given
 * default.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Welrinor {
    /// <summary>
    /// Dates in ObscuredPrefs. A date keeps its kind (local or UTC).
    /// </summary>
    public static class WelrinorObscuredPrefs {
        public static bool HasKey(string key) {
            return ObscuredPrefs.HasKey(key);
        }

        public static DateTime GetDate(string key) {
            return GetDate(key, DateTime.MinValue);
        }

        public static DateTime GetDate(string key, DateTime defaultValue) {
            // A missing key reads as empty text, which TryParse rejects, so the default comes
            // back.
            return ParseDate(ObscuredPrefs.GetString(key, string.Empty), defaultValue);
        }

        public static void SetDate(string key, DateTime value) {
            ObscuredPrefs.SetString(key, value.ToBinary().ToString());
        }

        internal static DateTime ParseDate(string text, DateTime defaultValue) {
            long binary;
            // Text that is not a whole long, such as a hand-edited value, also gives the default
            // instead of throwing.
            return long.TryParse(text, out binary) ? DateTime.FromBinary(binary) : defaultValue;
        }
    }
}
