/*
 * Text component that swaps between the unicode font pair from TextStrings and its original fonts
 * on demand, tracking in isUnicode which pair is applied so fonts are only replaced when the state
 * actually changes.
 */
using UnityEngine;

public class UnicodeManualText : WelrinorText {
    private bool isUnicode;
    void Awake() {
        base.Awake();
        isUnicode = false;
        // The TextMeshPro font is compared only when there is no legacy font or no TextStrings
        // instance, so isUnicode starts true only if the assigned font already is the unicode one.
        if (GetFont() != null && Welrinor.WelrinorSingleton<TextStrings>.HasInstance) {
            isUnicode = (GetFont() == Welrinor.WelrinorSingleton<TextStrings>.Instance.unicodeFont);
        } else if (GetFontPro() != null) {
            isUnicode = (GetFontPro() == Welrinor.WelrinorSingleton<TextStrings>.Instance.unicodeFontPro);
        }
    }

    public void SetUnicode(string val) {
        if (Welrinor.WelrinorSingleton<TextStrings>.Instance.IsUnicode && Application.isPlaying) {
            if (!isUnicode) {
                SetFont(Welrinor.WelrinorSingleton<TextStrings>.Instance.unicodeFont, Welrinor.WelrinorSingleton<TextStrings>.Instance.unicodeFontPro);
                isUnicode = true;
            }
        }
        Set(val);
    }

    public void SetPlain(string val) {
        if (Application.isPlaying && isUnicode) {
            SetFont(origFont, origFontPro);
            isUnicode = false;
        }
        Set(val);
    }


}
