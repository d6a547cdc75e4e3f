// Stand-in for the LeanTween tweening library (LTDescr, LeanTweenType, LTBezierPath): one tween, its settings and easing.
using System;
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeOutExpo,
    easeInOutExpo,
    easeInCirc,
    easeInBack,
    easeOutBack,
    animationCurve
}

public class LTDescr
{
    internal GameObject target;
    internal bool hasTarget, started, done, useUnscaled;
    internal float time, passed, delay;
    internal Action init, onComplete, onStart;
    internal Action<float> apply;
    LeanTweenType ease = LeanTweenType.linear;
    AnimationCurve curve;
    float overshoot = 1f;

    public int id { get; internal set; }

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setEase(AnimationCurve easeCurve) { ease = LeanTweenType.animationCurve; curve = easeCurve; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setOvershoot(float overshoot) { this.overshoot = overshoot; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnStart(Action onStart) { this.onStart = onStart; return this; }
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { useUnscaled = useUnScaledTime; return this; }
    public LTDescr setUseEstimatedTime(bool useEstimatedTime) { useUnscaled = useEstimatedTime; return this; }

    // Advances by dt; true once the end is reached. The start value is taken when the delay is over.
    internal bool Step(float dt)
    {
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f)
            {
                return false;
            }
            dt = -delay;
            delay = 0f;
        }
        if (!started)
        {
            started = true;
            if (init != null) init();
            if (onStart != null) onStart();
            if (done) return false;
        }
        passed += dt;
        float r = time <= 0f ? 1f : Math.Min(1f, passed / time);
        if (apply != null) apply(Ease(r));
        return r >= 1f;
    }

    float Ease(float t)
    {
        float s = 1.70158f * overshoot;
        switch (ease)
        {
            case LeanTweenType.easeOutExpo:
                return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
            case LeanTweenType.easeInOutExpo:
                if (t <= 0f || t >= 1f) return t;
                return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
            case LeanTweenType.easeInCirc:
                return 1f - (float)Math.Sqrt(1 - t * t);
            case LeanTweenType.easeInBack:
                return t * t * ((s + 1f) * t - s);
            case LeanTweenType.easeOutBack:
                t -= 1f;
                return t * t * ((s + 1f) * t + s) + 1f;
            case LeanTweenType.animationCurve:
                return curve != null ? curve.Evaluate(t) : t;
            default:
                return t;
        }
    }
}

public class LTBezierPath
{
    readonly Vector3[] pts;

    public LTBezierPath(Vector3[] pts) { this.pts = pts; }

    // Each group of four is start, end control, start control, end (LeanTween's order).
    internal Vector3 point(float ratio)
    {
        // The ratio is split evenly over the four-point segments, so each segment takes the same
        // share of the time whatever its length; LeanTween's path instead divides the ratio by the
        // segments' measured lengths.
        int n = Math.Max(1, pts.Length / 4);
        float f = ratio * n;
        int i = Math.Min((int)f, n - 1);
        float t = f - i, u = 1f - t;
        Vector3 p0 = pts[4 * i], c1 = pts[4 * i + 2], c0 = pts[4 * i + 1], p1 = pts[4 * i + 3];
        return p0 * (u * u * u) + c1 * (3f * u * u * t) + c0 * (3f * u * t * t) + p1 * (t * t * t);
    }
}
