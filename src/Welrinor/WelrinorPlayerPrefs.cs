/*
 * Keeps bools in PlayerPrefs as the ints 1 and 0, and dates as the decimal text of
 * DateTime.ToBinary, which GetDate passes with its default to WelrinorObscuredPrefs.ParseDate.
 */
using System;
using UnityEngine;

namespace Welrinor {
    /// <summary>
    /// Bools and dates in PlayerPrefs. A date keeps its kind (local or UTC).
    /// </summary>
    public static class WelrinorPlayerPrefs {
        public static bool GetBool(string key, bool defaultValue = false) {
            // A missing key reads as defaultValue; any stored nonzero int counts as true.
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        }

        public static void SetBool(string key, bool value) {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        public static DateTime GetDate(string key, DateTime defaultValue) {
            return WelrinorObscuredPrefs.ParseDate(PlayerPrefs.GetString(key, string.Empty), defaultValue);
        }

        public static void SetDate(string key, DateTime value) {
            PlayerPrefs.SetString(key, value.ToBinary().ToString());
        }
    }
}
