/*
 * Opens popups by type and keeps the popup panels disabled at start and after every scene load.
 * Most types show a PlaneTweener panel. The diamond shop marks the sale as viewed and starts
 * billing if the store client is not connected. The leaderboard may change canvas order and, for
 * logged-in Facebook users, first opens the leaderboard canvas and shows the plane in its
 * callback.
 */
using UnityEngine;
using Welrinor;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class PopupCanvas : WelrinorSingletonSafe<PopupCanvas> {

	public enum PopupType {
		DIAMOND_SHOP,
		LIFE_SHOP,
		SETTING,
		MOGAS_LEADERBOARD,
		HOW_TO_PLAY
	}

	public PlaneTweener settingPlane;
	public PlaneTweener lifeShop;
	public PlaneTweener mogasLeaderboardPlane;

	void Start() {
		DisableAll();

		// Removing before adding keeps a single subscription on this static event.
		SceneManager.sceneLoaded -= OnSceneLoaded;
		SceneManager.sceneLoaded += OnSceneLoaded;

		SceneManager.sceneUnloaded += OnSceneUnLoaded;
	}

	void OnDestroy() {
		SceneManager.sceneLoaded -= OnSceneLoaded;
		SceneManager.sceneUnloaded -= OnSceneUnLoaded;
	}

	void OnSceneUnLoaded(Scene scene) {
	}

	/// <summary>
	/// A layerOrder of -1 leaves the leaderboard canvas order unchanged.
	/// </summary>
	public void Show(PopupType popup, string source = "", int layerOrder = -1) {
		ShowPopup(popup, source, layerOrder);
	}

	void ShowPopup(PopupType popup, string source, int layerOrder) {
		switch (popup) {
		case PopupType.DIAMOND_SHOP :
			WelrinorSingleton<SaleManager>.Instance.SaleViewed();
			if (!UM_InAppPurchaseManager.Client.IsConnected) {
				WelrinorSingleton<BillingManager>.Instance.Initialize();
			}
			WelrinorSingletonSafe<ShopUI>.Instance.Show(source);
			break;

		case PopupType.LIFE_SHOP :
			lifeShop.Show();
			break;

		case PopupType.SETTING :
			settingPlane.Show();
			break;

		case PopupType.MOGAS_LEADERBOARD :
			// Any other value moves the leaderboard canvas to that order before it is shown.
			if (layerOrder != -1) {
				WelrinorSingletonSafe<MogasLBCanvas>.Instance.SetCanvasOrder(layerOrder);
			}
			// When Mogas is not enabled, this popup does nothing.
			if (WelrinorSingleton<Welrinor.Mogas.Mogas>.Instance.ENABLED) {
				if (!WelrinorSingleton<FacebookManager>.Instance.IsLoggedIn) {
					mogasLeaderboardPlane.Show();
				} else {
					// Closes the plane without deactivating it, so its MogasLBCanvas component can
					// still run Show. The callback then brings the plane back.
					mogasLeaderboardPlane.CloseWithoutDisable();
					mogasLeaderboardPlane.GetComponent<MogasLBCanvas>().Show(() => {
						mogasLeaderboardPlane.Show();
					});
				}
			}
			break;

		default:
			// Any type without a case above, HOW_TO_PLAY included, only logs this error.
			WelrinorLog.Error("Invalid popup:" + popup, null);
			break;
		}
	}

	void HideAll() {
		lifeShop.Close();
		settingPlane.Close();
		mogasLeaderboardPlane.Close();
	}
	void DisableAll() {
		settingPlane.gameObject.SetActive(false);
		lifeShop.gameObject.SetActive(false);
		mogasLeaderboardPlane.gameObject.SetActive(false);
	}

	void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
		DisableAll();
	}
}
