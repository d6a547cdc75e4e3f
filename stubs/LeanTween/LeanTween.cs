// Stand-in for the LeanTween tweening library: tweens that move values over the engine's frames and call back on completion.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class LeanTween : MonoBehaviour
{
    /// <summary>
    /// This list grows without limit, whereas LeanTween keeps a fixed pool of tweens, 400 unless
    /// init sets another size, and logs an error when that pool is full.
    /// </summary>
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween driver;
    static int lastId;

    // The hidden object whose Update advances every tween; made on first use.
    static LTDescr Add(GameObject target, float time, Action init, Action<float> apply)
    {
        if (driver == null)
        {
            tweens.Clear();
            GameObject go = new GameObject("~LeanTween");
            Object.DontDestroyOnLoad(go);
            driver = go.AddComponent<LeanTween>();
        }
        LTDescr d = new LTDescr();
        d.id = ++lastId;
        d.target = target;
        d.hasTarget = !ReferenceEquals(target, null);
        d.time = time;
        d.init = init;
        d.apply = apply;
        tweens.Add(d);
        return d;
    }

    void Update()
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (d.done)
            {
                continue;
            }
            // A tween on a destroyed object is dropped without its callback.
            if (d.hasTarget && d.target == null)
            {
                d.done = true;
                continue;
            }
            try
            {
                if (d.Step(d.useUnscaled ? Time.unscaledDeltaTime : Time.deltaTime) && !d.done)
                {
                    d.done = true;
                    if (d.onComplete != null)
                    {
                        d.onComplete();
                    }
                }
            }
            catch (Exception e)
            {
                d.done = true;
                Debug.LogException(e);
            }
        }
        tweens.RemoveAll(d => d.done);
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Add(null, delayTime, null, null).setOnComplete(callback);
    }

    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
    {
        return Add(gameObject, delayTime, null, null).setOnComplete(callback);
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(gameObject, time, null, r => callOnUpdate(from + (to - from) * r));
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => from = t.position, r => t.position = from + (to - from) * r);
    }

    public static LTDescr move(GameObject gameObject, LTBezierPath to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, null, r => t.position = to.point(r));
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => from = t.localPosition, r => t.localPosition = from + (to - from) * r);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => from = t.localScale, r => t.localScale = from + (to - from) * r);
    }

    public static LTDescr rotateY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        float from = 0f;
        return Add(gameObject, time, () => from = t.eulerAngles.y, r =>
        {
            Vector3 e = t.eulerAngles;
            t.eulerAngles = new Vector3(e.x, from + (to - from) * r, e.z);
        });
    }

    // Stops the tweens without calling their completion.
    public static void cancel(GameObject gameObject)
    {
        foreach (LTDescr d in tweens)
        {
            if (d.hasTarget && ReferenceEquals(d.target, gameObject))
            {
                d.done = true;
            }
        }
    }

    public static void cancel(int uniqueId)
    {
        foreach (LTDescr d in tweens)
        {
            if (d.id == uniqueId)
            {
                d.done = true;
            }
        }
    }
}
