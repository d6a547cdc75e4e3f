/*
 * Opens a popup of a configured PopupType when clicked, passing an empty string and -1 as the
 * remaining arguments.
 */
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

public class PopupTypeButton : WelrinorButtonInteractable
{
    public PopupCanvas.PopupType myType;

    protected override void OnClick()
    {
        base.OnClick();
        // A missing PopupCanvas makes the click do nothing beyond the base button behavior.
        if (WelrinorSingletonSafe<PopupCanvas>.HasInstance)
        {
            WelrinorSingletonSafe<PopupCanvas>.Instance.Show(myType, string.Empty, -1);
        }
    }
}
