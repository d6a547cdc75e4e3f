/*
 * While isEnabled is set, draws two buttons whose labels show UnbiasedTime's current time and that
 * time converted to UTC.
 */
using UnityEngine;
using Welrinor;

public class TestUnbiasedTIme : MonoBehaviour
{
    public bool isEnabled = true;
    void Start ()
    {
    }

    void OnGUI()
    {
        if (isEnabled)
        {
            GUI.Button(new Rect(20, 20, 200, 100), UnbiasedTime.Instance.Now().ToString());
            GUI.Button(new Rect(20, 200, 200, 100), UnbiasedTime.Instance.Now().ToUniversalTime().ToString());
        }
    }
}
