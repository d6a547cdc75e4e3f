/*
 * A map button that cancels autoplay through its base class, sends a "MapButtonClicked" analytics
 * event, and opens the theme screen.
 */
using Welrinor;
using UnityEngine;

public class ThemeButton : CancelAutoPlayButton
{
    protected override void OnClick()
    {
        base.OnClick();
        WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.SendEventHit("Button", "MapButtonClicked", "MapTheme", -1, null, null, null, false);
        WelrinorSingletonSafe<ThemeUI>.Instance.Show();
    }
}
