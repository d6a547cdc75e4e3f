/*
 * Moves the object's local position along a list of points one segment at a time, with each
 * segment's progress shaped by animCurve. Tween picks the direction and splits duration evenly
 * over the segments. Update moves on to the next segment when one finishes and invokes the
 * callback after the last point. Pressing A or B replays the path forward or in reverse.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TweenPosition : MonoBehaviour {

    [SerializeField]
    List<Vector3> points;

    [SerializeField]
    float duration;

    [SerializeField]
    AnimationCurve animCurve;

    [SerializeField]
    bool isTweening;

    int direction = 1;
    int startIndex;
    int endIndex;

    float startTime;
    float factor;

    float singlePointDuration;
    Action onTweenComplete;

    void Update()
    {
        if(isTweening)
        {
            // Clamping t to the segment length lets the t == singlePointDuration check below
            // detect the end exactly, since both are then the same float.
            float t = Mathf.Min(Time.time - startTime, singlePointDuration);
            factor = animCurve.Evaluate(t/singlePointDuration);
            transform.localPosition = points[startIndex] * (1-factor) + points[endIndex] * factor;

            if (t == singlePointDuration)
            {
                transform.localPosition = points[startIndex] * (1 - factor) + points[endIndex] * factor;

                startTime = Time.time;
                startIndex = endIndex;
                endIndex += direction;
                // Running off either end stops the tween: forward ends after index Count-1, and
                // reverse ends after index 0.
                if (endIndex < 0 || endIndex >= points.Count)
                {
                    isTweening = false;
                    if (onTweenComplete != null)
                        onTweenComplete();
                }
            }
        }


        if(Input.GetKeyDown(KeyCode.A))
        {
            Tween();
        }
        if(Input.GetKeyDown(KeyCode.B))
        {
            Tween(true);
        }
    }

    //Starts the tweening process
    public void Tween(List<Vector3> points, float duration, Action callback = null)
    {
        this.points = points;
        this.duration = duration;
        Tween(false, callback);
    }
    public void Tween(float duration, Action callback = null)
    {
        this.duration = duration;
        Tween(false, callback);
    }
    public void Tween(bool reverse, float duration, Action callback = null)
    {
        this.duration = duration;
        Tween(reverse, callback);
    }

    public void Tween(bool reverse = false, Action callback = null)
    {
        // Fewer than two points leave no segment, so the call returns and any previous tween keeps
        // running.
        if (points.Count <= 1)
            return;

        startIndex = reverse ? points.Count - 1 : 0;
        endIndex = reverse ? points.Count - 2 : 1;
        direction = reverse ? -1 : 1;
        // The segments share the duration: 3 points give 2 segments of half each.
        singlePointDuration = duration / (points.Count - 1);

        transform.localPosition = points[startIndex];

        onTweenComplete = callback;
        startTime = Time.time;
        isTweening = true;
    }
}
