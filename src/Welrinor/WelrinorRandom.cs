using System.Collections.Generic;

namespace Welrinor {
    /// <summary>
    /// Random picks over UnityEngine.Random.
    /// </summary>
    public static class WelrinorRandom {
        public static bool getRandomBool() {
            return UnityEngine.Random.Range(0, 2) == 0;
        }

        /// <summary>
        /// True with the given chance in percent (0 never, 100 always).
        /// </summary>
        public static bool getRandomWeightageBool(float percent) {
            return UnityEngine.Random.Range(0f, 100f) < percent;
        }

        public static T pickRandom<T>(params T[] items) {
            return items[UnityEngine.Random.Range(0, items.Length)];
        }

        public static T pickRandom<T>(this List<T> items) {
            return items[UnityEngine.Random.Range(0, items.Count)];
        }

        /// <summary>
        /// Picks among the first max items only.
        /// </summary>
        public static T pickRandom<T>(IList<T> items, int max) {
            return items[UnityEngine.Random.Range(0, System.Math.Min(max, items.Count))];
        }

        public static void Shuffle<T>(this IList<T> items) {
            for (int i = items.Count - 1; i > 0; i--) {
                int j = UnityEngine.Random.Range(0, i + 1);
                T tmp = items[i];
                items[i] = items[j];
                items[j] = tmp;
            }
        }
    }
}
