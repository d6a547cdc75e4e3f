/*
 * Opens the language popup after the base click handling.
 */
using Welrinor;
using UnityEngine;

public class LanguageUIButton : WelrinorButtonInteractable
{
    protected override void OnClick()
    {
        base.OnClick();
        WelrinorSingletonSafe<LanguagePopup>.Instance.Show();
    }
}
