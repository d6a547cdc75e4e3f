// Stand-in for the DOTween tweening library (DG.Tweening): punch tweens on a Transform, looped, driven over the engine's frames; rewound to their start and killed by target.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public class Tweener
    {
        internal Transform target;
        internal float duration, elapsed;
        internal int loops = 1, loopsDone;
        internal LoopType loopType;
        internal Action<float> apply;
        internal bool paused;

        // -1 loops for ever; Yoyo plays every other loop backwards.
        public Tweener SetLoops(int loops, LoopType loopType = LoopType.Restart)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The swing here is a damped sine worked out each frame, whereas DOTween builds a punch
        /// from a path of vibrato points, so the values in between differ, though both end on the
        /// start value.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = target.localScale;
            return DOTweenDriver.Add(target, duration, t => target.localScale = start + punch * Punch(t, vibrato, elasticity));
        }

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = target.localEulerAngles;
            return DOTweenDriver.Add(target, duration, t => target.localEulerAngles = start + punch * Punch(t, vibrato, elasticity));
        }

        // Sends the target's tweens back to their start values (the rewound tweens wait, not playing).
        public static int DORewind(this Component target)
        {
            return DOTweenDriver.Each(target, t => { t.elapsed = 0f; t.loopsDone = 0; t.apply(0f); t.paused = true; });
        }

        // Removes the target's tweens where they are.
        public static int DOKill(this Component target)
        {
            return DOTweenDriver.Each(target, t => DOTweenDriver.tweens.Remove(t));
        }

        // Swings vibrato times, fading to rest at the start value; elasticity scales the back swings.
        static float Punch(float t, int vibrato, float elasticity)
        {
            float s = (float)Math.Sin(t * Math.Max(1, vibrato) * Math.PI) * (1f - t);
            return s < 0f ? s * elasticity : s;
        }
    }

    internal class DOTweenDriver : MonoBehaviour
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();
        static DOTweenDriver driver;

        internal static Tweener Add(Transform target, float duration, Action<float> apply)
        {
            if (driver == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenDriver>();
            }
            Tweener t = new Tweener();
            t.target = target;
            t.duration = duration;
            t.apply = apply;
            tweens.Add(t);
            return t;
        }

        internal static int Each(Component target, Action<Tweener> action)
        {
            // Matches on the component's transform, so DOKill or DORewind called on any component
            // of the GameObject reaches its tweens; DOTween matches the exact target object, here
            // the Transform.
            List<Tweener> found = tweens.FindAll(t => t.target == target.transform);
            found.ForEach(action);
            return found.Count;
        }

        void Update()
        {
            foreach (Tweener t in tweens.ToArray())
            {
                if (t.target == null)
                {
                    tweens.Remove(t);
                    continue;
                }
                if (t.paused)
                {
                    continue;
                }
                t.elapsed += Time.deltaTime;
                bool loopEnd = t.elapsed >= t.duration;
                float r = t.duration <= 0f ? 1f : Math.Min(1f, t.elapsed / t.duration);
                t.apply(t.loopType == LoopType.Yoyo && t.loopsDone % 2 == 1 ? 1f - r : r);
                if (!loopEnd)
                {
                    continue;
                }
                t.loopsDone++;
                t.elapsed = 0f;
                if (t.loops >= 0 && t.loopsDone >= Math.Max(1, t.loops))
                {
                    tweens.Remove(t);
                }
            }
        }
    }
}
