/*
 * Adds a "Photo" button in the bottom-right corner that toggles the PhotoUI panel, opening it when
 * its tweener is inactive and closing it otherwise.
 */
using UnityEngine;
using Welrinor;

public class TestScreenshot : MonoBehaviour
{

    void SharePhoto()
    {
        // The tweener object's activeInHierarchy state is used as the open flag, so the button
        // closes an open panel.
        if (WelrinorSingletonSafe<PhotoUI>.Instance.myTweener.gameObject.activeInHierarchy)
        {
            WelrinorSingletonSafe<PhotoUI>.Instance.Close();
        }
        else
        {
            WelrinorSingletonSafe<PhotoUI>.Instance.Show(true);
        }
    }

    private void OnGUI()
    {
        int width = Screen.width / 8;
        int height = (Screen.width) / 15;
        if (GUI.Button(new Rect(Screen.width - width - 40, Screen.height - height - 10, width, height), "Photo"))
        {
            SharePhoto();
        }
    }
}
