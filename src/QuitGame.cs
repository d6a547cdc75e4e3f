/*
 * Opens a quit confirmation dialog when the escape manager reports an escape, and quits the app
 * only if the localized Yes button closes it. The component registers with the escape manager
 * while enabled. It also holds store links and a developer-page opener whose URL comes from the
 * downloaded config when one is set, with a fixed market search as fallback.
 */
using UnityEngine;
using Google2u;
using Welrinor;
using rowIds = Google2u.Localization.rowIds;

/*	Script to Quit the Application

	Setup:
		1) Add this script to a GameObject
		2) You are done!
*/

public class QuitGame : MonoBehaviour, IEscape
{

#region Variables

	/*
	 * External Links
	 * Base Url -> The first is the game store, the others are the website
	*/
	const string APPLE = "https://itunes.apple.com/developer/id0000000000";
	const string WSA = "http://studio-site.example/catalog.html";
    const string DEFAULT = "http://studio-site.example/catalog.html";
    const string AMAZON = "http://studio-site.example/catalog.html";

	static System.Action<string> tr;

    string PLAY_STORE
    {
        get {
            if (Welrinor.WelrinorSingleton<Welrinor.ConfigDownloader>.HasInstance &&
                !string.IsNullOrEmpty (Welrinor.WelrinorSingleton<Welrinor.ConfigDownloader>.Instance.config.setting.GoogleDevUrl)) {
                return Welrinor.WelrinorSingleton<Welrinor.ConfigDownloader>.Instance.config.setting.GoogleDevUrl;
            }
            return "market://search?q=pub:ExampleStudio";
        }
    }

	void OpenDevPage ()
	{
        // Amazon builds get the AMAZON link; every other build gets the PLAY_STORE value.
        Application.OpenURL (WelrinorLibSetting.IsAmazon () ? AMAZON : PLAY_STORE);
	}

    void OnEnable ()
    {
        WelrinorEscape.Instance.Add (this);
    }

    void OnDisable ()
    {
        // Removal is skipped when no escape manager exists, for example during teardown.
        if (WelrinorEscape.HasInstance) {
            WelrinorEscape.Instance.Remove (this);
        }
    }

    void IEscape.Escaped ()
    {
        Close ();
    }
    
#endregion

#region Private

	void Close ()
	{
        string input = "Space Cats Pop";
        // IsRTL is read only when a TextStrings instance exists; for right-to-left languages the
        // message is reversed with the Reverse extension before display.
        if (WelrinorSingleton <TextStrings>.HasInstance && TextStrings.IsRTL) {
            input = input.Reverse ();
        }

        WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(TextStrings.Get(rowIds.ID_EXIT_DIALOG), input, new string[]{ TextStrings.Get(rowIds.ID_YES), TextStrings.Get(rowIds.ID_NO)},
			false, WelrinorSingletonSafe<SpriteLoader>.Instance.others.warningIcon, TweenMe.ShowEffect.FromBottom)
			.Closed += (buttonText) => {
				// The pressed button is identified by comparing its text with the current
				// localized Yes and No strings.
				if(buttonText == TextStrings.Get(rowIds.ID_YES))
				{
					WelrinorLog.Info("Quitting Application");
					Application.Quit ();
				}
                else if (buttonText == TextStrings.Get (rowIds.ID_NO)) {
                    WelrinorLog.Info ("No button clicked, closing popup.");
				} else {
					WelrinorLog.Info ("Quit Game: Closed with button Text = " + buttonText);
				}
			};
	}
#endregion
}
