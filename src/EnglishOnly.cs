/*
 * Keeps its GameObject active only while the current language is English. It rechecks on enable
 * and on every language change; because it subscribes in Awake, a hidden object still hears the
 * change back to English.
 */
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

public class EnglishOnly : MonoBehaviour {
    private void Awake() {
        TextStrings.LanguageChanged += Refresh;
    }

    private void OnDestroy() {
        TextStrings.LanguageChanged -= Refresh;
    }

    private void OnEnable() {
        Refresh();
    }

    public void Refresh() {
        // The `this` check skips work when a language change arrives after destruction.
        if (TextStrings.HasInstance && this != null) {
            gameObject.SetActive(TextStrings.Instance.IsEnglish());
        }
    }
}
