/*
 * Reports whether a point above this object lies in a band around the main camera's viewport,
 * firing VisibilityChanged on the first Check, one frame after Start, and on each later change.
 */
using Welrinor;
using System;
using UnityEngine;

public class MyCamVisibility : MonoBehaviour
{

    public bool isVisbile;
    public Action VisibilityChanged = (() => {});

    private bool first = true;
    private void Start()
    {
        first = true;
        WelrinorSingleton<WelrinorTween>.Instance.DelayFrame(Check);
    }

    public void Check()
    {
        Vector3 posToScreen = Camera.main.WorldToViewportPoint(transform.position + Vector3.up * 3.84001f);
        // Viewport y runs 0 to 1 across the screen, so y = 1.5 still counts as visible while 2.5
        // does not.
        ShowMe(-1 < posToScreen.y && posToScreen.y < 2);
    }

    private void ShowMe(bool show)
    {
        if (first || isVisbile != show)
        {
            first = false;
            isVisbile = show;
            VisibilityChanged();
        }
    }
}
