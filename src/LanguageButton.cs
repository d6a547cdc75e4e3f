/*
 * One entry in the language list: Set stores the label, the language value and a close callback; a
 * click re-initializes TextStrings with that value, then runs the callback.
 */
using Welrinor;
using UnityEngine;

public class LanguageButton : WelrinorButtonInteractable
{
    public WelrinorText displayText;

    private string value;
    private System.Action onClose;

    public void Set(string displayText, string value, System.Action onClose = null)
    {
        this.displayText.Set(displayText);
        this.value = value;
        this.onClose = onClose;
    }

    protected override void OnClick()
    {
        base.OnClick();
        
        WelrinorSingleton<TextStrings>.Instance.Initialize(value);

        if (onClose != null)
        {
            onClose();
        }
    }
}
