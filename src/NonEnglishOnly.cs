using UnityEngine;

using Welrinor;

/// <summary>
/// To make an object inactive only in English
/// if more languages are supported in future then not needed
/// </summary>
public class NonEnglishOnly : MonoBehaviour
{
	void Awake ()
    {
        // Subscribed in Awake and kept until OnDestroy, so the handler stays registered while the
        // object is inactive.
        TextStrings.LanguageChanged += Refresh;
    }

    private void OnDestroy()
    {
        TextStrings.LanguageChanged -= Refresh;
    }

    private void OnEnable()
    {
        Refresh();
    }

    public void Refresh()
    {
        // HasInstance avoids creating the text singleton just for this check.
        if(WelrinorSingleton<TextStrings>.HasInstance
            && this != null)
            gameObject.SetActive(!WelrinorSingleton<TextStrings>.Instance.IsEnglish());
    }
}
