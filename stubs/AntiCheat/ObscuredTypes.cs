// Stand-in for the Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): values that behave as plain int/bool, and prefs kept in PlayerPrefs without encryption.
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        readonly int value;

        public ObscuredInt(int value) { this.value = value; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.value; }

        public override string ToString() { return value.ToString(); }
        /// <summary>
        /// A plain int of the same value also counts as equal here, whereas the toolkit's
        /// ObscuredInt.Equals(object) gives false for anything that is not an ObscuredInt.
        /// </summary>
        public override bool Equals(object obj) { return obj is ObscuredInt ? ((ObscuredInt)obj).value == value : obj is int && (int)obj == value; }
        public override int GetHashCode() { return value.GetHashCode(); }
    }

    public struct ObscuredBool
    {
        readonly bool value;

        public ObscuredBool(bool value) { this.value = value; }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.value; }

        public override string ToString() { return value.ToString(); }
        public override bool Equals(object obj) { return obj is ObscuredBool ? ((ObscuredBool)obj).value == value : obj is bool && (bool)obj == value; }
        public override int GetHashCode() { return value.GetHashCode(); }
    }

    // Longs are kept as strings and bools as 0/1 ints under the same key.
    public static class ObscuredPrefs
    {
        /// <summary>
        /// Keys go to PlayerPrefs exactly as given, whereas the toolkit's ObscuredPrefs stores them
        /// under encrypted names.
        /// </summary>
        public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
        public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }

        public static int GetInt(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }
        public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }

        public static string GetString(string key, string defaultValue = "") { return PlayerPrefs.GetString(key, defaultValue); }
        public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }

        public static bool GetBool(string key, bool defaultValue = false) { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0; }
        public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }

        public static long GetLong(string key, long defaultValue = 0)
        {
            long v;
            return long.TryParse(PlayerPrefs.GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static void SetLong(string key, long value) { PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
    }
}
