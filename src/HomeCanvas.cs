/*
 * Drives the home screen. The Facebook login and info buttons are shown only while there is no
 * valid Facebook login, and they are refreshed on login and user-data events. Start also shows the
 * menu ad and enables immersive mode, and Play routes to the first level or to the map. Handlers
 * are attached in Start and detached in OnDestroy.
 */
using UnityEngine;
using Welrinor;
using SA.Analytics.Google;
using Facebook.MiniJSON;
using System.Security.Cryptography;
using GameLoom;

public class HomeCanvas : MonoBehaviour
{
	public CanvasGroup loginMenu;
	[SerializeField] GameObject FbLoginButton;
	[SerializeField] GameObject	fBInfoButton;

	void Start ()
	{
		Debug.Log ("Welrinor AdvId = "+ WelrinorSingleton<WelrinorIdentifiers>.Instance.WelrinorAdvertiserId);
		// Removing before adding keeps one subscription to these static events.
		FacebookManager.OnLogin -= Check;
		FacebookManager.OnLogin += Check;
		SPFacebook.OnUserDataRequestCompleteAction -= CheckFb;
		SPFacebook.OnUserDataRequestCompleteAction += CheckFb;
		Check ();
		WelrinorSingleton<AdvLocationManager>.Instance.ShowAd(AdLocation.MENU_SCREEN, 0f);
		SA.Common.Pattern.Singleton<ImmersiveMode>.Instance.EnableImmersiveMode ();
		if(WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked>=UnlockManager.GOOGLE_EXTERNAL_PERMISSION_LEVEL)
		{
		// The delayed callback is not tied to this object, so it checks that the canvas still
		// exists and that a requester instance is present.
		LeanTween.delayedCall (0.5f, () => {
			if(this!=null && WelrinorSingleton<WelrinorPermissionRequester>.HasInstance)
			{
				WelrinorSingleton<WelrinorPermissionRequester>.Instance.RequestExtPermForPerf();
			}
		});
	}
	}

	void OnDestroy ()
	{
		FacebookManager.OnLogin -= Check;
		SPFacebook.OnUserDataRequestCompleteAction -= CheckFb;
	}
	void CheckFb (FB_Result obj)
	{
		Check ();
	}


	public void FbLogin()
	{
		WelrinorSingletonSafe<BaseManager>.Instance.CreatePlayAudioObject (WelrinorSingletonSafe<BaseManager>.Instance.sfxButton, 0.5f);
		// Refreshes the buttons with the current state; the result of Login arrives through the
		// OnLogin event.
		Check ();
		WelrinorSingleton<FacebookManager>.Instance.Login ();
		
	}

	public void Play()
	{
		WelrinorSingletonSafe<BaseManager>.Instance.CreatePlayAudioObject (WelrinorSingletonSafe<BaseManager>.Instance.sfxButton, 0.5f);
		BranchPairSetup.ResetAllValue();
		// Stops further menu input while the next scene loads.
		this.loginMenu.interactable = false;
		// A player still on level 1 for whom IsNewFreshUser(300) is true goes straight into level
		// 1 of the game scene; everyone else goes to the map.
		if(WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked==1 && WelrinorSingleton<LocalAnalytics>.Instance.IsNewFreshUser(300))
		{
			LevelSelectController.LastVisit = 1;
			GlobalData.SetCurrentLevel(1);
			WelrinorSingletonSafe<WelrinorLoading>.Instance.ShowLevelLoadingEffect(Constants.Levels.GAME);
		} else {
			WelrinorSingletonSafe<WelrinorLoading>.Instance.ShowLevelLoadingEffect(Constants.Levels.MAP);
		}
	}

	public void ShowFbConnectInfo()
	{
		WelrinorSingletonSafe<FBConnectUI>.Instance.Show ();
	}

	private void Check()
	{
		if(this == null)
		{
			return;
		}

		this.FbLoginButton.SetActive (!WelrinorSingleton<FacebookManager>.Instance.IsValidLogin);
		fBInfoButton.SetActive (!WelrinorSingleton<FacebookManager>.Instance.IsValidLogin);
	}

}
