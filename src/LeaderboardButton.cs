/*
 * A button that opens the high-score leaderboard when the player is signed in, and otherwise asks
 * the login manager to connect.
 */
using Welrinor;

public class LeaderboardButton : WelrinorButtonInteractable
{
	//===============================================//
	//                  CALLBACKS                    //
	//===============================================//
	protected override void OnClick ()
	{
        base.OnClick();
        if (WelrinorSingleton<LoginManager>.Instance.IsConnected)
        {
            WelrinorSingleton<GameServiceManager>.Instance.ShowLeaderboardHighScoreUI();
        }
        else
        {
            WelrinorSingleton<LoginManager>.Instance.Connect();
        }
	}
}
