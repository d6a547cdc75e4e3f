/*
 * Tweens localScale between two vectors over duration, shaping progress with animCurve. StartTween
 * runs from 'from' to 'to', and ReverseTween runs from 'to' to 'from'. Both set the scale to the
 * start value, store the completion callback and restart the clock, and Update ends at the end
 * value before calling back. A tween can also start after a delay, on enable, or repeat.
 */
using UnityEngine;
using System.Collections;
using System;
using Debug = Welrinor.WelrinorLog;

public class TweenScale : MonoBehaviour { 

    [SerializeField]
    Vector3 from;

    [SerializeField]
    Vector3 to;

    [SerializeField]
    AnimationCurve animCurve;

    [SerializeField]
    float duration = 0.5f;

    [SerializeField]
    bool isTweening;

    Vector3 start;
    Vector3 end;

    float startTime;
    float factor;
    /// <summary>
    /// Only StartTween(bool, float) changes this. Once it is true, every completed tween restarts
    /// through StartTween, so it loops until that overload is called with false.
    /// </summary>
    bool repeat = false;

    [SerializeField]
    Action onComplete;

    [SerializeField]
    private bool startOnEnable;

    [SerializeField]
    private float delayOnEnable;

    public bool IsTweening
    {
        get { return isTweening; }
    }

    void Start()
    {
        // The same clock as Update and the tween starts read.
        startTime = Time.time;
    }
	
	void OnEnable()
	{
		if(startOnEnable)
        {
			transform.localScale = start;

            // LeanTween defers StartTween by delayOnEnable seconds, and StartTween then snaps the
            // scale to 'from' and restarts the clock.
            LeanTween.delayedCall(delayOnEnable, () => StartTween());
		}
	}

    void Update()
    {
        if (isTweening)
        {
            float t = Mathf.Min(Time.time - startTime, duration);
            factor = animCurve.Evaluate(t / duration);
            transform.localScale = start * (1 - factor) + end * factor;

            // Because t is clamped to duration, this equality is hit once per run, and the
            // callback runs before any repeat restart.
            if (t == duration)
            {
                transform.localScale = start * (1 - factor) + end * factor;
                isTweening = false;
                if (onComplete != null)
                    onComplete();

                if (repeat)
                {
                    StartTween();
                }
            }
        }
    }

    public void StartTween(Vector3 start, Vector3 end, float duration, Action callback = null)
    {
        from = start;
        to = end;
        this.duration = duration;
        StartTween(callback);
    }
    public void StartTween(float duration, Action callback = null)
    {
        this.duration = duration;
        StartTween(callback);
    }
    public void StartTween(Action callback = null)
    {
        start = from;
        end = to;
        transform.localScale = from;
        onComplete = callback;
        isTweening = true;
        startTime = Time.time;
    }
    public void StartTween()
    {
        StartTween(null);
    }
    public void StartTween(bool repeat, float duration)
    {
        this.repeat = repeat;
        this.duration = duration;
        StartTween(null);
    }

    public void ReverseTween(float duration, Action callback = null)
    {
        this.duration = duration;
        ReverseTween(callback);
    }
    public void ReverseTween(Action callback = null)
    {
        start = to;
        end = from;
        transform.localScale = start;
        onComplete = callback;
        isTweening = true;
        startTime = Time.time;
    }

    public void DelayTween(float delaySecond, Action callback = null)
    {
        onComplete = callback;
        StartCoroutine(Delay(delaySecond));
    }

    IEnumerator Delay(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        // Passes the callback DelayTween stored. A StartTween or ReverseTween call during the wait
        // replaces which callback this uses.
        StartTween(onComplete);
    }
}
