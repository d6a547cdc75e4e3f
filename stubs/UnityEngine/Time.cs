// Stand-in for the Unity engine (UnityEngine.Time): game time of the stepped player loop, 1/60 s a frame.
namespace UnityEngine
{
    public class Time
    {
        /// <summary>
        /// Every frame counts exactly this long, so deltaTime and realtimeSinceStartup follow
        /// stepped frames, unlike Unity, which measures real elapsed time.
        /// </summary>
        internal const float Frame = 1f / 60f;
        internal static double t, unscaled, sinceLoad;
        static float scale = 1f;

        public static float time { get { return (float)t; } }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get { return (float)unscaled; } }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get { return (float)unscaled; } }
        public static float timeSinceLevelLoad { get { return (float)sinceLoad; } }
        public static int frameCount { get; internal set; }
        public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Frame;
            deltaTime = Frame * scale;
            t += deltaTime;
            sinceLoad += deltaTime;
            unscaled += Frame;
        }

        internal static void Clear()
        {
            t = unscaled = sinceLoad = 0;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            scale = 1f;
        }
    }
}
