/*
 * Decides which single popup, if any, to show when the map scene opens. ShowPopupCoroutine waits
 * for the loading transition, tries a forced map ad and awards pending gifts, then lets
 * ShowLevelSpecificPopups claim the slot with level rewards, unlocks or a rating prompt. Only when
 * none of these applies, the admin gift checker awards nothing, and the level, play-time and gap
 * conditions hold does it fall through to ShowPopup. ShowPopup tries sale, cross-promo, Facebook,
 * interstitial and purchase offers in that order and stops at the first one shown. Per-kind
 * cooldowns are kept as timestamps in InMemoryMap through CheckDeltaTime and SetTime, and unlock
 * animations gate CanMoveLevelIndicator.
 */
using UnityEngine;
using System.Collections;
using System;
using static TweenMe;
using Welrinor;

public class ShowAdPopup : WelrinorSingletonScene<ShowAdPopup>
{
	/// <summary>
	/// Event keys passed to WelrinorEventManager to space out the Facebook invite and connect
	/// popups.
	/// </summary>
	const string fbPopupKeyEvent = "FbAdPopup";
	const string fbConnectPopupKeyEvent = "FbConnectPopupKeyEvent";

	[SerializeField] WelrinorButtonInteractable spinWheelButton;
	[SerializeField] LocalGiftUI localGiftButton;
	bool advertisementShown;
	bool popupShowed;
	bool isUnlockGateOrAchievement;
	/// <summary>
	/// Times in seconds: the session must have run longer than FIRST_POPUP_DELAY before a generic
	/// popup, MIN_POPUP_GAP must pass between any two popups, and MIN_SALE_OR_IAP_POPUP_GAP must
	/// pass between sale offers and between purchase offers.
	/// </summary>
	float FIRST_POPUP_DELAY = 10;
	float MIN_POPUP_GAP = 60;
	float MIN_SALE_OR_IAP_POPUP_GAP = 600;
	Action unlockingFunction;
	MapAchievementBox unlockedAchievementBox;
	GateItem unlockingGate;
	/// <summary>
	/// Multiplies the configured minimum gap between interstitials; Start shrinks it for players
	/// with many sessions or many days of use.
	/// </summary>
	float AdvGapMulti = 1;
	/// <summary>
	/// InMemoryMap keys that hold the last time each kind of popup was shown.
	/// </summary>
	string anyPopupKey = "AnyPopup";
	string salePopupKey = "SalePopup";
	string crossPromoKey = "CrossPromoPopup";
	string iapPopupKey = "IapPopup";

	/// <summary>
	/// Static, so it survives map scene reloads. On iPhone with the remote setting enabled it flips
	/// on each visit, so interstitials show only on every other eligible visit while the max
	/// unlocked level is 50 or below.
	/// </summary>
	static bool adShowIosToggle;

	// Use this for initialization
	void Start()
	{
		advertisementShown = false;
		AdvGapMulti = 1;
		// Each condition cuts the gap by 15%, and both together give 0.85 × 0.85 = 0.7225, so a
		// 100-second configured gap becomes about 72 seconds.
		if (WelrinorSingleton<LocalAnalytics>.Instance.GetAppSessionCount() > 15)
		{
			AdvGapMulti *= 0.85f;
		}
		if(UniRate.Instance.usedDays > 5)
		{
			AdvGapMulti *= 0.85f;
		}
		StartCoroutine(ShowPopupCoroutine());
		Resources.UnloadUnusedAssets();
	}

	void OnDisable()
	{
		// Halts the popup sequence if the object is disabled before it finishes.
		StopAllCoroutines();
	}

	IEnumerator ShowPopupCoroutine()
	{
		// Nothing is shown until the loading transition is hidden, and pending gifts finish before
		// any other popup competes with them.
		yield return new WaitUntil(WelrinorSingletonSafe<WelrinorLoading>.Instance.IsTransitionHidden);
		yield return new WaitForSeconds(0.3f);
		// Keeping the forced ad's result stops ShowPopup from trying a second interstitial on the
		// same visit.
		advertisementShown = WelrinorSingleton<AdvLocationManager>.Instance.ShowAd(AdLocation.MAP_FORCE, 0);
		WelrinorSingletonScene<GiftUI>.Instance.AwardPendingGifts();
		yield return new WaitUntil(WelrinorSingletonScene<GiftUI>.Instance.IsNotAwardingGift);
		if(WelrinorSingleton<ConfigDownloader>.Instance.config.setting.EnableAdShowIosToggle && Application.platform == RuntimePlatform.IPhonePlayer)
		{
			adShowIosToggle = !adShowIosToggle;
		}
		else
		{
			adShowIosToggle = true;
		}

		// The order matters: level-specific popups and admin gifts are evaluated first and take
		// the slot, so generic popups run only when neither showed anything and the time gates
		// pass.
		if(!ShowLevelSpecificPopups()
               && ! WelrinorSingleton<AdminGiftChecker>.Instance.AwardGiftIfAny() && WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked >= UnlockManager.ShowAdMapPopup
            && WelrinorSingleton<LocalAnalytics>.Instance.GetSessionPlayTimeInSeconds() > FIRST_POPUP_DELAY && CheckDeltaTime(anyPopupKey, MIN_POPUP_GAP))
		{
			ShowPopup();
		}
		// Set even when no popup appeared, which lets CanMoveLevelIndicator return true once the
		// sequence ends.
		popupShowed = true;
	}

	/// <summary>
	/// Returns true when it showed or started something. The checks run in a fixed priority: local
	/// gift, spin wheel, welcome pack, unlock screens, achievement or every-20-levels unlock, and
	/// finally a rating prompt.
	/// </summary>
	private bool ShowLevelSpecificPopups()
	{
		// The gift and spin-wheel rewards fire only when the newly unlocked level is also the max
		// level, and NewLevelRewardRecieved stops them from repeating.
		if (LevelSelectController.NewUnlockedLevel == UnlockManager.LocalGiftUnlockLevel && WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked == UnlockManager.LocalGiftUnlockLevel && ! LevelSelectController.NewLevelRewardRecieved)
		{
			WelrinorSingleton<PlayGiftManager>.Instance.MarkReady();
			var dialog = WelrinorDialog.Instance.Show(TextStrings.Get(Google2u.Localization.rowIds.ID_COLLECT_GIFT), TextStrings.Get(Google2u.Localization.rowIds.ID_TREASURE),
			                                     null, false, WelrinorSingletonSafe<SpriteLoader>.Instance.others.giftBox, ShowEffect.FromBottom);
			// The overlay button forwards to the map's own gift button, so collection goes through
			// its normal path.
			dialog.ShowOverlayButton(OverlayButtonController.OverlayItem.FREE_TREASURE, ()=>{localGiftButton.ButtonClicked();});

			LevelSelectController.needShowPlayDialog = false;
			LevelSelectController.NewLevelRewardRecieved = true;
			return true;
		}
		else if (LevelSelectController.NewUnlockedLevel == UnlockManager.SpinWheelUnlockLevel && WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked == UnlockManager.SpinWheelUnlockLevel && ! LevelSelectController.NewLevelRewardRecieved)
		{
			var dialog = WelrinorDialog.Instance.Show(TextStrings.Get(Google2u.Localization.rowIds.ID_COLLECT_SPINWHEEL), TextStrings.Get(Google2u.Localization.rowIds.ID_MAGIC_WHEEL),
			                                     null, false, WelrinorSingletonSafe<SpriteLoader>.Instance.mapIcon.spinWheel, ShowEffect.FromBottom);
			dialog.ShowOverlayButton(OverlayButtonController.OverlayItem.SPIN_WHEEL, ()=>{spinWheelButton.FireClick();});
			
			LevelSelectController.needShowPlayDialog = false;
			LevelSelectController.NewLevelRewardRecieved = true;
			return true;
		}
		else if (UnlockManager.WELCOME_PACK_LEVEL.Contains(LevelSelectController.NewUnlockedLevel)
            && LevelSelectController.NewUnlockedLevel == WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked && ! WelrinorSingleton<SeasonalPackManager>.Instance.IsPackPurchased(SeasonalPackManager.PackType.WELCOME))
		{
			// The pack offer is shown without stopping time and is tagged with the MapAdPopup
			// source.
			WelrinorSingleton<BuyDialog>.Instance.BuyItem("WelcomePack", null, null, false, source: "MapAdPopup");
			return true;
		}
		else
		{
			Animals animalToUnlock = WelrinorSingleton<UnlockManager>.Instance.ToUnlockAnimal(LevelSelectController.NewUnlockedLevel, true);
			BoostType boostToUnlcok = WelrinorSingleton<UnlockManager>.Instance.ToUnlockBoost(LevelSelectController.NewUnlockedLevel, true);
			RescueBirdTheme babyBirdTheme = WelrinorSingleton<UnlockManager>.Instance.ToUnlockBabyBirdTheme(LevelSelectController.NewUnlockedLevel, true);
			CharacterTheme characterTheme = WelrinorSingleton<UnlockManager>.Instance.ToUnlockCharacterTheme(LevelSelectController.NewUnlockedLevel, true);
			EnemyTheme dragonTheme = WelrinorSingleton<UnlockManager>.Instance.ToUnlockDragonTheme(LevelSelectController.NewUnlockedLevel, true);
			Debug.Log("To UNlock: " + dragonTheme);

			// Only the first non-None unlock, in this order, is shown on this visit.
			if (animalToUnlock != Animals.None)
			{
				WelrinorSingletonSafe<UnlockUI>.Instance.UnlockAnimal(animalToUnlock);
				return true;
			}
			else if (boostToUnlcok != BoostType.None)
			{
				WelrinorSingletonSafe<UnlockUI>.Instance.UnlockBoost(boostToUnlcok);
				return true;
			}
			else if (babyBirdTheme != RescueBirdTheme.None)
			{
				WelrinorSingletonSafe<UnlockUI>.Instance.UnlockBabyBirdTheme(babyBirdTheme);
				return true;
			}
			else if (characterTheme != CharacterTheme.None)
			{
				WelrinorSingletonSafe<UnlockUI>.Instance.UnlockCharacterTheme(characterTheme);
				return true;
			}
			else if (dragonTheme != EnemyTheme.None)
			{
				WelrinorSingletonSafe<UnlockUI>.Instance.UnlockDragonTheme(dragonTheme);
				return true;
			}
			else if(WelrinorSingleton<WelrinorMapAchievementManager>.Instance.IsAchievementLevel(WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked - 1)
			         && WelrinorSingleton<WelrinorMapAchievementManager>.Instance.IsAchievementLevel(LevelSelectController.NewUnlockedLevel - 1)  && ! LevelSelectController.NewLevelRewardRecieved)
			{
				// Runs the registered unlock action when both the max unlocked level and the newly
				// unlocked level directly follow an achievement level.
				CallUnlockingFunction();
				return true;
			}
			else if ((WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked - 1) % 20 == 0)
			{
				// Also unlocks when the max unlocked level minus one is a multiple of 20; for
				// example, level 41 gives 40 % 20 == 0.
				CallUnlockingFunction();
				return true;
			}
			else if(Welrinor.WelrinorSingleton<Welrinor.WelrinorReachability>.Instance.IsReachable)
			{
				// Rating prompts need a reachable network; the second branch also prompts on
				// listed levels for players who have not rated any version.
				if(UniRate.Instance.ShouldPromptForRating())
				{
					WelrinorSingletonSafe<RateDialog>.Instance.Prompt();
					return true;
				}
				else if(!UniRate.Instance.ratedAnyVersion && UnlockManager.RATE_LEVELS.Contains(GlobalData.GetCurrentLevel()))
				{
					WelrinorSingletonSafe<RateDialog>.Instance.Prompt();
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Stores the map's unlock action and returns OnUnlockingComplete, which must be called when
	/// the unlock finishes to re-enable scrolling.
	/// </summary>
	public Action SetUnlockingFunction(Action unlockFunc)
	{
		unlockingFunction = unlockFunc;
		return OnUnlockingComplete;
	}

	public void CallUnlockingFunction()
	{
		// Marks an unlock as in progress even when no action is registered, which keeps
		// CanMoveLevelIndicator false until OnUnlockingComplete runs.
		isUnlockGateOrAchievement = true;
		if (unlockingFunction != null)
		{
			TouchScroller.Enabled = false;
			unlockingFunction();
		}
	}

	public void OnUnlockingComplete()
	{
		TouchScroller.Enabled = true;
		isUnlockGateOrAchievement = false;
	}

	/// <summary>
	/// The level indicator may move only after the popup sequence has ended and while no unlock is
	/// in progress.
	/// </summary>
	public bool CanMoveLevelIndicator()
	{
		return popupShowed && ! isUnlockGateOrAchievement;
	}

	/// <summary>
	/// Tries each candidate in turn and stops at the first one shown; the anyPopupKey time is
	/// recorded only if something appeared.
	/// </summary>
	private void ShowPopup()
	{
		bool popupShown = false;
		// The premium factor is scaled by 100 and clamped to 10–90, so 0.05 becomes 10 and 0.5
		// becomes 50; this is the weight for offering a sale.
		float premiumFactor = Mathf.Clamp(100 * WelrinorSingleton<AdvManager>.Instance.GetPremimumFactor(), 10 , 90);
		if(! popupShown)
		{
			DailySale.SaleInfo saleInfo=WelrinorSingleton<SaleManager>.Instance.GetIAPSaleInfo();
			if(saleInfo!=null && WelrinorRandom.getRandomWeightageBool(premiumFactor) && CheckDeltaTime(salePopupKey, MIN_SALE_OR_IAP_POPUP_GAP))
			{
				popupShown = true;
				SetTime(salePopupKey);
				WelrinorSingletonSafe<PopupCanvas>.Instance.Show(PopupCanvas.PopupType.DIAMOND_SHOP, "MapAdPopup.Sale");
			}
		}
		// Cross-promotion uses a 20–60 clamp and a gap of premium factor × 4 × 60 seconds, so 0.5
		// gives 120 seconds; it counts as shown only if there is an app to promote.
		float promoFactor = Mathf.Clamp((100 * WelrinorSingleton<AdvManager>.Instance.GetPremimumFactor()), 20, 60);
		if(! popupShown && WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked >= UnlockManager.CrossPromoteLevelMap && WelrinorRandom.getRandomWeightageBool(promoFactor)
            && CheckDeltaTime(crossPromoKey, WelrinorSingleton<AdvManager>.Instance.GetPremimumFactor()*4*60))
		{
			PromoApp promotingApp = WelrinorSingleton<AppInstallChecker>.Instance.GetAppToPromote();
			if(promotingApp!=null)
			{
				popupShown = true;
				SetTime(crossPromoKey);
				WelrinorSingletonSafe<CrossPromoUI>.Instance.Show(promotingApp);
			}
		}

		if(! popupShown && WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked >= UnlockManager.MIN_FB_CONNECT_POPUP_LEVEL && FacebookManager.HasInstance && ! WelrinorSingleton<FacebookManager>.Instance.IsLoggedIn
		                                         && WelrinorSingleton<WelrinorEventManager>.Instance.IsReady(fbConnectPopupKeyEvent, true))
		{
			// The connect popup re-arms its event for 24 × 4 = 96 hours.
			WelrinorSingleton<WelrinorEventManager>.Instance.ResetRegisterEventHours(fbConnectPopupKeyEvent, 24 * 4);
			WelrinorSingletonSafe<FBConnectUI>.Instance.Show();
			popupShown = true;
		}

		if(! popupShown && WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked >= UnlockManager.MIN_FB_INVITE_POPUP_LEVEL && WelrinorSingleton<FacebookManager>.Instance.IsLoggedIn && WelrinorSingleton<WelrinorEventManager>.Instance.IsReady(fbPopupKeyEvent, true) && WelrinorSingleton<FbAppRequestManager>.Instance.LastInvitedHoursGap(80))
		{
			string yesButton = TextStrings.Get(Google2u.Localization.rowIds.ID_YES);

			popupShown = true;
			WelrinorSingleton<WelrinorEventManager>.Instance.ResetRegisterEventHours(fbPopupKeyEvent, 40);
			string title = Communicator.FbInviteDialog();
			string message = TextStrings.Get(Google2u.Localization.rowIds.ID_SOCIAL_REWARD_FB_INVITE);

			// A leaderboard panel is opened behind the invite dialog and closed again by the
			// dialog's close handler, whichever button was pressed.
			WelrinorSingletonSafe<PopupCanvas>.Instance.Show(PopupCanvas.PopupType.MOGAS_LEADERBOARD, string.Empty, 99);
			WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(title, message, new string[] { yesButton}, true).Closed+=delegate(string button) {
				if( button == yesButton)
				{
					WelrinorSingleton<FbAppRequestManager>.Instance.InviteAll();
				}
				if (WelrinorSingletonSafe<PopupCanvas>.HasInstance)
				{
					WelrinorSingletonSafe<PopupCanvas>.Instance.mogasLeaderboardPlane.CloseDisable();
				}
			};
		}
		// The interstitial weight falls as the premium factor rises: 90 × (1 − factor), so 0.2
		// gives 72. It is skipped if the forced map ad already showed.
		float nonPremimumFactor = 1 - WelrinorSingleton<AdvManager>.Instance.GetPremimumFactor();
		if(! popupShown && !advertisementShown && WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked >= UnlockManager.MIN_LEVEL_FOR_AD && WelrinorRandom.getRandomWeightageBool(90 * nonPremimumFactor)
		    && ShowAdvertisement())
		{
			popupShown = true;
		}
		// The purchase offer needs level 11 or higher, a weight of premiumFactor × 60 using the
		// clamped value, and the 600-second gap; a coin flip chooses between a gold SKU and a
		// product SKU.
		if(! popupShown && WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked >= 11 && WelrinorRandom.getRandomWeightageBool(premiumFactor * 60)
            && CheckDeltaTime(iapPopupKey, MIN_SALE_OR_IAP_POPUP_GAP))
		{
			popupShown = true;
			SetTime(iapPopupKey);
			WelrinorSingleton<BuyDialog>.Instance.BuyItem(WelrinorRandom.getRandomBool() ? WelrinorSingleton<BuyDialog>.Instance.GetProbableGoldSku() : WelrinorSingleton<BuyDialog>.Instance.GetProbableProductSku(), null, null, false, "MapAdPopup");
		}

		if(popupShown)
		{
			SetTime(anyPopupKey);
		}
		else
		{
			WelrinorLog.Warn("No popup to show");
		}
	}

	private bool CheckDeltaTime(string key,float second)
	{
		DateTime lastAppearTime = WelrinorSingleton<InMemoryMap>.Instance.Get(key, DateTime.MinValue);
		// A key that was never set defaults to DateTime.MinValue, so the first check for each kind
		// always passes.
		return (DateTime.UtcNow.Subtract(lastAppearTime).TotalSeconds > second);
	}

	private void SetTime(string key)
	{
		WelrinorSingleton<InMemoryMap>.Instance.Set(key, DateTime.UtcNow);
	}
	/// <summary>
	/// Returns true whenever the scaled gap has passed, even when the iOS toggle holds back the
	/// interstitial, so that visit still counts as having shown a popup.
	/// </summary>
	private bool ShowAdvertisement()
	{
		if(WelrinorSingleton<AdvManager>.Instance.GetLastAdShownDeltaSec() > (WelrinorSingleton<ConfigDownloader>.Instance.config.setting.MinGap * AdvGapMulti))
		{
			if(adShowIosToggle || WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked>50)
			{
				WelrinorSingleton<AdvManager>.Instance.ShowInterstitial();
			}
			return true;
		}
		return false;
	}
	
}
