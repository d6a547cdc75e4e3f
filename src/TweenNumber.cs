/*
 * On enable, counts the text up from 0 to the positive integer it holds; text that is not a
 * positive integer is left unchanged.
 */
using Welrinor;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using Google2u;


public class TweenNumber : WelrinorText
{
    void OnEnable()
    {
        int realValue = 0;
        if (int.TryParse(Get(), out realValue) && realValue > 0)
        {
            LeanTween.value(gameObject, (float val) => { Set(((int)val).ToString()); }, 0, realValue, GetTweenTime(realValue));
        }
    }

    private float GetTweenTime(int value)
    {
        // Duration is value / 7000 seconds, clamped to 2–4: 1000 gives 2, 21000 gives 3 and 50000
        // gives 4.
        return Mathf.Min(4, Mathf.Max(2, value / 7000f));
    }
}
