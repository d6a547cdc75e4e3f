/*
 * Label that displays TextStrings' current LanguageValue, refreshing on every language change
 * between Start and destruction.
 */
using Welrinor;

public class CurrentLanguage : WelrinorText {
    private void Start() {
        TextStrings.LanguageChanged += Refresh;
        Refresh();
    }

    private void OnDestroy() {
        TextStrings.LanguageChanged -= Refresh;
    }

    new private void Refresh() {
        Set(TextStrings.Instance.LanguageValue);
    }
}
