/*
 * Moves the object's local position along a list of points segment by segment, with a separate
 * curve for each axis so that x, y and z can ease differently. points is not serialized, so the
 * first call must be Tween(List, float); the other overloads reuse the last list. Starting a tween
 * activates the object, and deactiveOnEnd hides it again after the callback once the last point is
 * reached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class _TweenPosition : MonoBehaviour {

    [SerializeField]
    float duration;

    [SerializeField]
    AnimationCurve animCurveX;

    [SerializeField]
    AnimationCurve animCurveY;

    [SerializeField]
    AnimationCurve animCurveZ;

    [SerializeField]
    bool isTweening;

    [SerializeField]
    bool deactiveOnEnd;

    List<Vector3> points;
    int direction = 1;
    int startIndex;
    int endIndex;

    float startTime;
    float factorX;
    float factorY;
    float factorZ;
    Vector3 tempPosition;

    float singlePointDuration;
    Action onTweenComplete;

    void Start()
    {}

    void Update()
    {
        if (isTweening)
        {
            // t is clamped to the segment length so the end-of-segment equality below is met
            // exactly.
            float t = Mathf.Min(Time.time - startTime, singlePointDuration);

            factorX = animCurveX.Evaluate(t / singlePointDuration);
            factorY = animCurveY.Evaluate(t / singlePointDuration);
            factorZ = animCurveZ.Evaluate(t / singlePointDuration);
            // Each axis blends with its own factor: with factorX 0.5 and factorY 1, a segment from
            // (0,0,0) to (2,4,0) gives (1,4,0).
            tempPosition.x = points[startIndex].x * (1 - factorX) + points[endIndex].x * factorX;
            tempPosition.y = points[startIndex].y * (1 - factorY) + points[endIndex].y * factorY;
            tempPosition.z = points[startIndex].z * (1 - factorZ) + points[endIndex].z * factorZ;
            transform.localPosition = tempPosition;

            if (t == singlePointDuration)
            {
                tempPosition.x = points[startIndex].x * (1 - factorX) + points[endIndex].x * factorX;
                tempPosition.y = points[startIndex].y * (1 - factorY) + points[endIndex].y * factorY;
                tempPosition.z = points[startIndex].z * (1 - factorZ) + points[endIndex].z * factorZ;
                transform.localPosition = tempPosition;

                startTime = Time.time;
                startIndex = endIndex;
                endIndex += direction;
                // Reaching past the last point going forward, or past index 0 in reverse, ends the
                // tween; the callback runs before the optional deactivation.
                if (endIndex < 0 || endIndex >= points.Count)
                {
                    isTweening = false;
                    if (onTweenComplete != null)
                        onTweenComplete();

                    if (deactiveOnEnd)
                        gameObject.SetActive(false);
                }
            }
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

    public void Tween(bool reverse = false, Action callback = null)
    {
        if (points.Count <= 1)
            return;

        startIndex = reverse ? points.Count - 1 : 0;
        endIndex = reverse ? points.Count - 2 : 1;
        direction = reverse ? -1 : 1;
        // The segments share the duration: 4 points give 3 segments of a third each.
        singlePointDuration = duration / (points.Count - 1);

        transform.localPosition = points[startIndex];

        onTweenComplete = callback;
        startTime = Time.time;

        // Seeds the cached vector with the start point before the first Update writes into it.
        tempPosition = transform.localPosition;

        // Activating here lets a tween start on a hidden object, since Update only runs while the
        // object is active.
        gameObject.SetActive(true);
        isTweening = true;
    }
}
