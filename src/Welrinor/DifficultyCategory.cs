namespace Welrinor {
    public enum DifficultyCategory {
        VeryEasy,
        Easy,
        Medium,
        Hard,
        VeryHard
    }

    /// <summary>
    /// A closed range of values, min to max.
    /// </summary>
    public class Interval {
        public float min;
        public float max;

        public Interval(float min, float max) {
            this.min = min;
            this.max = max;
        }
    }
}
