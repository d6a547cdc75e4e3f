/*
 * Maps each difficulty category to a ball range that widens with the average number of winning
 * balls. The table is built once on first lookup, and GetStyle returns the matching entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Welrinor {
    public class DifficultyStyle {
        public DifficultyCategory category;
        public int minBalls;
        public int maxBalls;
        public float multiplier;

        public DifficultyStyle(DifficultyCategory category, int minBalls, int maxBalls, float multiplier) {
            this.category = category;
            this.minBalls = minBalls;
            this.maxBalls = maxBalls;
            this.multiplier = multiplier;
        }

        public Interval GetRange(int avgWinBalls) {
            // Scales both ends by the same factor: Easy (5, 9, 0.013) with avgWinBalls 100 gives
            // mult 2.3 and a range of 11.5 to 20.7.
            float mult = 1 + multiplier * avgWinBalls;
            return new Interval(minBalls * mult, maxBalls * mult);
        }
    }

    public class WelrinorLevelsDifficultyConfig
    {
        static List<DifficultyStyle> difficultyConfig;

        static void Initialize() {
            if (difficultyConfig == null) {
                difficultyConfig = new List<DifficultyStyle>();
                difficultyConfig.Add(new DifficultyStyle( DifficultyCategory.VeryEasy ,  8, 16, 0.01f )); ;
                difficultyConfig.Add(new DifficultyStyle( DifficultyCategory.Easy     ,  5,  9, 0.013f));;
                difficultyConfig.Add(new DifficultyStyle( DifficultyCategory.Medium   ,  0,  4, 0.015f));
                // Hard and VeryHard use negative bounds, so scaling pushes them further below
                // zero, as with Hard at mult 2 giving -8 to 0.
                difficultyConfig.Add(new DifficultyStyle( DifficultyCategory.Hard     , -4,  0, 0.013f));
                difficultyConfig.Add(new DifficultyStyle( DifficultyCategory.VeryHard , -10, -4, 0.01f ));
            }
        }

        public static DifficultyStyle GetStyle(DifficultyCategory category) {
            Initialize();

            foreach(DifficultyStyle style in difficultyConfig) {
                if (style.category == category) {
                    return style;
                }
            }

            // An unknown category is logged and yields null, so callers must check the result.
            Debug.LogError("Cannot find category: [" + category + "]");
            return null;
        }
    }
}
