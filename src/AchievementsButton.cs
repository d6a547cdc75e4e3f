/*
 * A button that shows the achievements screen when the player is signed in and otherwise starts
 * sign-in; on enable it hides itself if the login manager reports login as disabled.
 */
using Welrinor;
using SA.Common.Pattern;

public class AchievementsButton : WelrinorButtonBase
{
    protected void OnEnable()
    {
        base.OnEnable();

        if (!WelrinorSingleton<LoginManager>.Instance.IsEnabled)
        {
            gameObject.SetActive(false);
        }
    }

    //===============================================//
    //                  CALLBACKS                    //
    //===============================================//
    protected override void OnClick()
    {
        base.OnClick();
        if (WelrinorSingleton<LoginManager>.Instance.IsConnected)
        {
            Singleton<UM_GameServiceManager>.Instance.ShowAchievementsUI();
        }
        else
        {
            // A signed-out click only starts the connection; this method does not open the
            // achievements screen afterwards.
            WelrinorSingleton<LoginManager>.Instance.Connect();
        }
    }
}
