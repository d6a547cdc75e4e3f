/*
 * Singleton host for coroutines: static StartCo and StopCo forward to the instance when one
 * exists, returning null or false otherwise. All coroutines it started are stopped when the app
 * quits.
 */
using UnityEngine;
using System.Collections;
using Welrinor;

//NOT USING THIS
[System.Obsolete("Not using as of now")] public class WelrinorCoroutineManager : WelrinorSingleton<WelrinorCoroutineManager> {

    public void Initialize() {
    }

    protected override void AppIsQuiting() {
        base.AppIsQuiting();
        StopAllCoroutines();
    }

    public static Coroutine StartCo(IEnumerator co) {
        if (Welrinor.WelrinorSingleton<WelrinorCoroutineManager>.HasInstance) {
            return Instance._StartCo(co);
        }
        return null;
    }

    public static bool StopCo(Coroutine co) {
        if (Welrinor.WelrinorSingleton<WelrinorCoroutineManager>.HasInstance) {
            return Instance._StopCo(co);
        }
        return false;
    }

    private Coroutine _StartCo(IEnumerator co) {
        return StartCoroutine(co);
    }
    /// <summary>
    /// Returns false only for a null handle; any non-null handle reports true whether or not that
    /// coroutine was still running.
    /// </summary>
    private bool _StopCo(Coroutine co) {
        if (co != null) {
            StopCoroutine(co);
            return true;
        }
        return false;
    }
}
