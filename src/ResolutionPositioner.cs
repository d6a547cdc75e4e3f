/*
 * On each enable, places this RectTransform between ipadPos and iphonePos using the resolution
 * factor: 0 gives ipadPos and 1 gives iphonePos.
 */
using UnityEngine;
using Welrinor;

[ExecuteInEditMode]
public class ResolutionPositioner : MonoBehaviour
{
    [SerializeField]
    Vector2 iphonePos;

    [SerializeField]
    Vector2 ipadPos;

    RectTransform element;

    void Awake ()
    {
        if (element == null) {
            element = GetComponent <RectTransform> ();
        }
    }

    void OnEnable ()
    {
        Check ();
    }

    void Check ()
    {
        element.anchoredPosition = Vector2.Lerp (ipadPos, iphonePos, WelrinorUILib.GetMyLerpResolution ());
    }
}
