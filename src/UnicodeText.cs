/*
 * Text component that subscribes Refresh to TextStrings.LanguageChanged in Awake and unsubscribes
 * in OnDestroy, calling the virtual Refresh once at start and on each language change.
 */
using UnityEngine;

public class UnicodeText : WelrinorText {

    void Awake() {
        base.Awake();
        TextStrings.LanguageChanged += Refresh;
        Refresh();
    }

    protected void OnDestroy() {
        TextStrings.LanguageChanged -= Refresh;
    }

    public virtual void Refresh(){
        if (Application.isPlaying && Welrinor.WelrinorSingleton<TextStrings>.HasInstance) {
        }
    }

}
