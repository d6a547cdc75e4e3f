/*
 * Builds and shows in-app purchase dialogs for store SKUs and picks which SKU to offer. BuyItem
 * first checks billing through ShowEnableBilling, which shows the no-internet dialog instead when
 * the device is offline. It then fills the title, description, icon and bonus from the per-SKU
 * lookup methods and shows either a themed pack dialog or a plain buy dialog. When BuyItem stops
 * time, the dialog's close handler starts it again, so StopTime and StartTime stay paired. The
 * GetProbable methods choose a SKU from recorded in-app spending, unlock state and random picks,
 * for callers such as the map popup logic.
 */
using System.Collections.Generic;
using Welrinor;
using static Google2u.Localization;
using UnityEngine;

public class BuyDialog : WelrinorSingleton<BuyDialog>
{
	private static Dictionary<string, int> adShowLimits;
	private static Dictionary<string, int> featureLevels;
	private static Dictionary<string, int> adShowWeights;

	/// <summary>
	/// Returns true when it has shown the no-internet dialog, so callers can treat true as "a
	/// dialog took over, stop here"; false means the device is not offline.
	/// </summary>
	public bool ShowEnableInternet()
	{
		if (WelrinorSingleton<WelrinorReachability>.Instance.IsOffline)
		{
			WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(TextStrings.Get(rowIds.ID_NO_INTERNET), "Space Cats Pop", null, true);
			return true;
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Returns true whenever the purchase client is not connected, whether it showed the
	/// no-internet dialog or the enable-billing dialog; it returns false only when billing is
	/// connected and the caller may go on. With stopTime, time stays stopped until the billing
	/// dialog closes.
	/// </summary>
	public bool ShowEnableBilling(bool stopTime = false)
	{
		if (!UM_InAppPurchaseManager.Client.IsConnected)
		{
			// Being offline takes precedence: the internet dialog is shown instead of the billing
			// one, and time is not stopped in that case.
			if (ShowEnableInternet())
				return true;
			
			if(stopTime)
				WelrinorSingleton<TimeScalor>.Instance.StopTime();
			var title = TextStrings.Get(rowIds.ID_ENABLE_IAP);
			var message = TextStrings.Get(rowIds.ID_ENABLE_BILLING);
			
			// Closing this dialog with any button restarts time, if it was stopped, and then
			// retries billing initialization.
			WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(title, message, null, true).Closed += (string buttonText) =>
			{
				if(stopTime)
					WelrinorSingleton<TimeScalor>.Instance.StartTime();
				WelrinorSingleton<BillingManager>.Instance.Initialize();
			};
			return true;
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Returns the shown dialog, or null when billing is unavailable (a billing or internet dialog
	/// was shown instead) or the store does not know the SKU. A null or empty title or message is
	/// replaced by the localized default for the SKU, and source is appended to the purchase tag as
	/// "BuyDialog." plus source.
	/// </summary>
	public IWelrinorDialog BuyItem(string itemSku, string title = null, string message = null, bool stopTime  = true, string source = "")
	{
		if (ShowEnableBilling(stopTime))
		{
			return null;
		}
		var item = UM_InAppPurchaseManager.GetProductById(itemSku);
		if (item == null)
		{
			WelrinorLog.Error(this.name + " : Invalid sku:" + itemSku);
			return null;
		}

		if(string.IsNullOrEmpty(title))
		{
			title =GetItemTitle(itemSku);
		}

		if(string.IsNullOrEmpty(message))
		{
			message = GetItemDescription(itemSku);
		}

		// The localized price is also the buy button's label, and the close handler compares the
		// pressed button's text against it to detect a purchase.
		string buyText = item.LocalizedPrice;

		// Time is stopped only here, after every early return, so each stop is matched by the
		// StartTime in the close handler.
		if (stopTime)
			WelrinorSingleton<TimeScalor>.Instance.StopTime();

		IWelrinorDialog welrinorDialog = null;
		// The four pack SKUs use the themed pack layout; every other SKU uses the generic buy
		// layout with a bonus line.
		if(itemSku == "WelcomePack" || itemSku == "PremiumPack"
		   || itemSku == "IndependencePack" || itemSku == "ChristmasPack")
		{
			welrinorDialog = WelrinorSingletonSafe<WelrinorDialog>.Instance.ShowBuyPack(GetTheme(itemSku), GetItemIcon(itemSku), message, WelrinorSingleton<BillingManager>.Instance.GetRewardNumber(itemSku), title, buyText);
		}
		else
		{
			bool showBonusAmount = ! (itemSku=="LevelUp1" || itemSku=="LevelUp2" || itemSku=="LevelUp5");
			// The bonus line is shown only when the SKU grants more gold than its base amount; for
			// example, a reward of 120 gold over a base of 100 shows a bonus of 20, while non-gem
			// SKUs get 0 and hide it.
			int bonus = GetBonusCoin(itemSku);
			showBonusAmount = bonus > 0;
			welrinorDialog = WelrinorSingletonSafe<WelrinorDialog>.Instance.ShowBuy(GetItemIcon(itemSku), title, message, buyText, WelrinorSingleton<BillingManager>.Instance.GetRewardNumber(itemSku), bonus.ToString(), showBonusAmount);
		}



		// Any close other than the price button, including an empty button text, counts as
		// declining; time is restarted on every close if it was stopped.
		welrinorDialog.SubscribeClosed((buttonText) => {
			if(!string.IsNullOrEmpty(buttonText) && buttonText.Equals(buyText))
			{
				WelrinorSingleton<BillingManager>.Instance.Purchase(item.id, "BuyDialog."+source);
			}
			if (stopTime)
				WelrinorSingleton<TimeScalor>.Instance.StartTime();
		});
		return welrinorDialog;
	}

	/// <summary>
	/// Maps a pack SKU to its dialog theme; any other SKU falls back to WELCOME.
	/// </summary>
	SeasonalPackManager.PackType GetTheme(string itemSku)
	{
		if(itemSku == "PremiumPack")
		{
			return SeasonalPackManager.PackType.PREMIUM;
		}
		if(itemSku == "WelcomePack")
		{
			return SeasonalPackManager.PackType.WELCOME;
		}
		if(itemSku == "IndependencePack")
		{
			return SeasonalPackManager.PackType.INDEPENDENCE;
		}
		if(itemSku == "ChristmasPack")
		{
			return SeasonalPackManager.PackType.CHRISTMAS;
		}
		return SeasonalPackManager.PackType.WELCOME;
	}

	/// <summary>
	/// Picks the level-up SKU from the in-app dollar total reported by LocalAnalytics: up to 5
	/// gives LevelUp1, above 5 and up to 25 gives LevelUp2, and above 25 gives LevelUp5; for
	/// example, 12 dollars gives LevelUp2.
	/// </summary>
	public string GetProbableLevelUpSku()
	{
		string sku = "LevelUp1";
		if(WelrinorSingleton<LocalAnalytics>.Instance.GetDollarsInAppPurchase() <= 5)
		{
			sku = "LevelUp1";
		}
		else if(WelrinorSingleton<LocalAnalytics>.Instance.GetDollarsInAppPurchase() <= 25)
		{
			sku = "LevelUp2";
		}
		else
		{
			sku = "LevelUp5";
		}

		return sku;

	}

	/// <summary>
	/// Spending of 20 or more picks at random between the two largest gem SKUs, spending from 6 up
	/// to under 20 picks between GemLarge and GemExtraLarge, and anything below 6 always offers
	/// GemMedium.
	/// </summary>
	public string GetProbableGoldSku()
	{
		if(WelrinorSingleton<LocalAnalytics>.Instance.GetDollarsInAppPurchase() >= 20)
		{
			return WelrinorRandom.getRandomBool() ? "GemExtraExtraLarge" : "GemExtraLarge";
		}
		else if(WelrinorSingleton<LocalAnalytics>.Instance.GetDollarsInAppPurchase() >= 6)
		{
			return WelrinorRandom.getRandomBool() ? "GemLarge" : "GemExtraLarge";
		}
		return "GemMedium";
	}

	/// <summary>
	/// Packs become candidates only once both the Bomb and Magic boosts are unlocked; the three gem
	/// SKUs are added in every case, so the list handed to pickRandom is never empty.
	/// </summary>
	public string GetProbableProductSku()
	{
		List<string> probableSku = new List<string>();
		if(WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Bomb) && WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Magic))
		{
			// The welcome pack is offered until it is bought, after which the premium pack takes
			// its place.
			if( ! WelrinorSingleton<SeasonalPackManager>.Instance.IsPackPurchased(SeasonalPackManager.PackType.WELCOME))
			{
				probableSku.AddN("WelcomePack", 5);
			}
			else
			{
				probableSku.AddN("PremiumPack", 5);
			}

			// A seasonal pack is considered only while its season is active and the pack has not
			// been bought; HasInstance is tested before Instance is touched.
			if(WelrinorSingleton<SeasonalPackManager>.HasInstance && WelrinorSingleton<SeasonalPackManager>.Instance.IsChristmas && ! WelrinorSingleton<SeasonalPackManager>.Instance.IsPackPurchased(SeasonalPackManager.PackType.CHRISTMAS))
			{
				probableSku.AddN("ChristmasPack", 10);
			}
			if(WelrinorSingleton<SeasonalPackManager>.HasInstance && WelrinorSingleton<SeasonalPackManager>.Instance.IsIndependence && ! WelrinorSingleton<SeasonalPackManager>.Instance.IsPackPurchased(SeasonalPackManager.PackType.INDEPENDENCE))
			{
				probableSku.AddN("IndependencePack", 10);
			}
		}
		probableSku.Add("GemExtraExtraLarge");
		probableSku.Add("GemExtraLarge");
		probableSku.Add("GemLarge");
		return WelrinorRandom.pickRandom(probableSku);
	}

	/// <summary>
	/// Resolves a SKU's sprite from SpriteLoader; the three level-up SKUs share one icon.
	/// </summary>
	public Sprite GetItemIcon(string sku)
	{
		switch(sku)
		{
		case "GemSmall":
			return WelrinorSingletonSafe<SpriteLoader>.Instance.inAppItems.goldSmall;
		case "GemMedium":
			return WelrinorSingletonSafe<SpriteLoader>.Instance.inAppItems.goldMedium;
		case "GemLarge":
			return WelrinorSingletonSafe<SpriteLoader>.Instance.inAppItems.goldLarge;
		case "GemExtraLarge":
			return WelrinorSingletonSafe<SpriteLoader>.Instance.inAppItems.goldExtraLarge;
		case "GemExtraExtraLarge":
			return WelrinorSingletonSafe<SpriteLoader>.Instance.inAppItems.goldExtraExtraLarge;
		case "LevelUp1":
		case "LevelUp2":
		case "LevelUp5":
			return WelrinorSingletonSafe<SpriteLoader>.Instance.GetLevelUpIcon();
		case "WelcomePack":
			return WelrinorSingletonSafe<SpriteLoader>.Instance.packSprites.welcome;
		case "PremiumPack":
			return WelrinorSingletonSafe<SpriteLoader>.Instance.packSprites.premium;
		case "IndependencePack":
			return WelrinorSingletonSafe<SpriteLoader>.Instance.packSprites.independence;
		case "ChristmasPack":
			return WelrinorSingletonSafe<SpriteLoader>.Instance.packSprites.christmas;
		}
		// An unknown SKU logs an error and yields a null sprite, which BuyItem passes on to the
		// dialog unchanged.
		WelrinorLog.Error(sku + " has no Icon in Buydialog.GetItemIcon");
		return null;
	}

	/// <summary>
	/// All gem SKUs share one gold title and all level-up SKUs share one level-up title. An unknown
	/// SKU logs an error and returns an empty string, which BuyItem then uses as the title.
	/// </summary>
	public string GetItemTitle(string sku)
	{
		switch(sku)
		{
		case "GemSmall":
		case "GemMedium":
		case "GemLarge":
		case "GemExtraExtraLarge":
		case "GemExtraLarge":
			return TextStrings.Get(rowIds.ID_GOLD);
		case "WelcomePack":
			return TextStrings.Get(rowIds.ID_WELCOME_PACK);
		case "PremiumPack":
			return TextStrings.Get(rowIds.ID_PREMIUM_PACK);
		case "IndependencePack":
			return TextStrings.Get(rowIds.ID_INDEPENDENCE_PACK);
		case "ChristmasPack":
			return TextStrings.Get(rowIds.ID_CHRISTMAS_PACK);
		case "LevelUp1":
		case "LevelUp2":
		case "LevelUp5":
			return TextStrings.Get(rowIds.ID_LEVEL_UP);
			
		}
		WelrinorLog.Error(sku + " has no title in Buydialog.GetItemTitle");
		return string.Empty;
	}

	/// <summary>
	/// Gem descriptions are formatted with the SKU's base gem count rather than the full reward, so
	/// any extra gold appears only in the separate bonus line.
	/// </summary>
	public string GetItemDescription(string sku)
	{
		switch(sku)
		{
		case "GemSmall":
		case "GemMedium":
		case "GemLarge":
		case "GemExtraLarge":
		case "GemExtraExtraLarge":
			int amount = WelrinorSingleton<BillingManager>.Instance.GetBaseGems(sku);
			return TextStrings.GetFmt(rowIds.ID_GET_GOLD, amount);
		case "WelcomePack":
			return TextStrings.Get(rowIds.ID_WELCOME_PACK_DESC);
		case "PremiumPack":
			return TextStrings.Get(rowIds.ID_PREMIUM_PACK_DESC);
		case "IndependencePack":
			return TextStrings.Get(rowIds.ID_INDEPENDENCE_PACK_DESC);
		case "ChristmasPack":
			return TextStrings.Get(rowIds.ID_CHRISTMAS_PACK_DESC);
		case "LevelUp1":
		case "LevelUp2":
		case "LevelUp5":
			return TextStrings.Get(rowIds.ID_LEVEL_UP_DESCRIPTION);
		}
		WelrinorLog.Error(sku + " has no description in Buydialog.GetItemDescription");
		return string.Empty;
	}

	/// <summary>
	/// Returns the reward gold minus the base gold for gem SKUs and 0 for anything else. The result
	/// is not clamped, so a reward below the base would give a negative bonus, which BuyItem then
	/// hides.
	/// </summary>
	public int GetBonusCoin(string sku)
	{
		int res = 0;
		Welrinor.BillingManager.Currency currency = WelrinorSingleton<BillingManager>.Instance.GetRewardNumber(sku);
		switch(sku)
		{
		case "GemSmall":
		case "GemMedium":
		case "GemLarge":
		case "GemExtraLarge":
		case "GemExtraExtraLarge":
			int baseGold = WelrinorSingleton<BillingManager>.Instance.GetBaseGems(sku);
			res = currency.Gold - baseGold;
			break;
		}
		return res;

	}
}
