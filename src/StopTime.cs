/*
 * Pauses time through TimeScalor while this object is enabled and resumes it when disabled, but
 * only if a TimeScalor instance exists.
 */
using Welrinor;
using UnityEngine;

public class StopTime : MonoBehaviour 
{
    void OnEnable()
    {
        WelrinorSingleton<TimeScalor>.Instance.StopTime();
    }

    void OnDisable()
    {
        if (WelrinorSingleton<TimeScalor>.HasInstance)
            WelrinorSingleton<TimeScalor>.Instance.StartTime();
    }
}
