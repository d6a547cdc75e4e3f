using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Welrinor {
    public static class WelrinorExtensions {
        /// <summary>
        /// "[a, b, c]"; a dictionary gives "[[key, value], ...]".
        /// </summary>
        public static string ToWelrinorString(this IEnumerable items) {
            return items == null ? "null" : "[" + string.Join(", ", items.Cast<object>()) + "]";
        }

        /// <summary>
        /// "mm:ss" under an hour, "h:mm:ss" under a day, else "Nd hh:mm:ss"; negative counts as 0.
        /// </summary>
        public static string ToWelrinorString(this TimeSpan time) {
            if (time < TimeSpan.Zero) {
                time = TimeSpan.Zero;
            }
            if (time.Days > 0) {
                return time.Days + "d " + time.ToString(@"hh\:mm\:ss");
            }
            return time.Hours > 0 ? time.Hours + time.ToString(@"\:mm\:ss") : time.ToString(@"mm\:ss");
        }

        /// <summary>
        /// The two largest units: "2d 5h", "5h 12m" or "12m 30s"; negative counts as 0.
        /// </summary>
        public static string ToWelrinorStringDual(this TimeSpan time) {
            if (time < TimeSpan.Zero) {
                time = TimeSpan.Zero;
            }
            if (time.Days > 0) {
                return time.Days + "d " + time.Hours + "h";
            }
            return time.Hours > 0 ? time.Hours + "h " + time.Minutes + "m" : time.Minutes + "m " + time.Seconds + "s";
        }

        public static void AddN<T>(this List<T> list, T item, int n) {
            for (int i = 0; i < n; i++) {
                list.Add(item);
            }
        }

        public static string Serialize(this object value) {
            return WelrinorJsonConvert.Serialize(value);
        }

        public static T Deserialize<T>(this string json) {
            return WelrinorJsonConvert.Deserialize<T>(json);
        }

        /// <summary>
        /// Adds a number that changes once a day to a web url so caches fetch it again daily.
        /// </summary>
        public static string RandomizeDaily(this string url) {
            if (!url.StartsWith("http", StringComparison.OrdinalIgnoreCase)) {
                return url;
            }
            int day = (int)(DateTime.UtcNow.Date.Ticks / TimeSpan.TicksPerDay);
            return url + (url.Contains("?") ? "&" : "?") + "d=" + new Random(day).Next();
        }

        /// <summary>
        /// The url without its query string.
        /// </summary>
        public static string RemoveParams(this string url) {
            int q = url.IndexOf('?');
            return q < 0 ? url : url.Substring(0, q);
        }

        public static string Reverse(this string text) {
            char[] chars = text.ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }

        public static T ToEnum<T>(this string text) where T : struct {
            return (T)Enum.Parse(typeof(T), text, true);
        }

        /// <summary>
        /// The level number as four digits (42 gives "0042"), so reports sort in level order.
        /// </summary>
        public static string ToLevelString(this int level) {
            return level.ToString("D4");
        }

        /// <summary>
        /// Marks the text right-to-left when the game language is written that way.
        /// </summary>
        public static string ValidateRTL(this string text) {
            return TextStrings.IsRTL ? "\u200F" + text : text;
        }
    }
}
