/*
 * Shows a reward-pack popup and manages its opening and closing. InitializeBoost activates the
 * object and fills its texts: the current heart cap, the cap after the pack's hearts are added,
 * bomb and color counts, and infinite-life hours. It then either shows a sale version with an old
 * price and a footer countdown, or hides the footer. The close paths animate the footer and ribbon
 * out before ClosePopup tweens the panel and destroys it. ButtonClicked reports the clicked text
 * to the Closed subscribers first and then destroys the popup the same way.
 */
using System;
using Welrinor;
using TMPro;
using Google2u;
using UnityEngine;
using UnityEngine.UI;

public class WelrinorPackDialogUI : MonoBehaviour, IWelrinorDialog
{
	/// <summary>
	/// Starts as an empty delegate, so invoking Closed with no subscribers does not throw.
	/// </summary>
	public Action<string> Closed = delegate {
	};
	public TextMeshProUGUI heartOld;
	public TextMeshProUGUI heartNew;
	public TextMeshProUGUI heartIncrease;
	public TextMeshProUGUI bombCount;
	public TextMeshProUGUI colorCount;
	public TextMeshProUGUI infiniteLifeText;
	public TextMeshProUGUI oldPriceText;
	public WelrinorText mainText;
	public WelrinorText titleText;
	public WelrinorDialogButton buyButton;
	public PackThemeItem[] themedItems;
	public PackThemeUIController[] themeUIController;
	[SerializeField]
	private TextMeshProUGUI heartIncDescription;
	[SerializeField]
	private TextMeshProUGUI infiniteLifeDescription;
	[SerializeField]
	private PackSaleFooter saleFooter;
	[SerializeField]
	private TweenMe Ribbon;
	[SerializeField]
	private PlaneTweener tweener;
	public void SubscribeClosed(Action<string> subscriber)
	{
		Closed += subscriber;
	}
	public void InitializeBoost(SeasonalPackManager.PackType theme, Sprite icon, string title, string text, BillingManager.Currency packReward, string buyText)
	{
		gameObject.SetActive(true);
		titleText.Set(title);
		mainText.Set(text);
		buyButton.Set(buyText, ButtonClicked);
		heartOld.text = WelrinorStringLib.getNumberString(ItemManager.CapOfLife, true);
		// The new cap is the current cap plus the reward hearts; for example, 5 plus 3 gives 8
		// before formatting.
		heartNew.text = WelrinorStringLib.getNumberString(ItemManager.CapOfLife + packReward.Hearts, true);
		heartIncrease.text = "+" + WelrinorStringLib.getNumberString(packReward.Hearts, true);
		heartIncDescription.text = TextStrings.GetFmt(Localization.rowIds.ID_WELCOME_PACK_LIVES, heartOld.text, heartNew.text);
		infiniteLifeDescription.text = TextStrings.Get((!WelrinorSingleton<AdvManager>.Instance.CanShowAds()) ? Localization.rowIds.ID_PackDialogInfLifeChild : Localization.rowIds.ID_PackDialogInfLife);
		bombCount.text = WelrinorStringLib.getNumberString(packReward.Bomb, true);
		colorCount.text = WelrinorStringLib.getNumberString(packReward.Colorful, true);
		infiniteLifeText.text = packReward.InfiniteLifeHours + "h";
		oldPriceText.gameObject.SetActive(false);
		// A weighted random roll with weight 80 decides whether this showing gets the sale
		// treatment.
		if (WelrinorRandom.getRandomWeightageBool(80f))
		{
			oldPriceText.text = WelrinorStringLib.GetNewPrice(buyText, WelrinorRandom.pickRandom(2f, 2f, 3f));
			// The old price appears only when GetNewPrice produced text that differs from the real
			// price.
			oldPriceText.gameObject.SetActive(oldPriceText.text != buyText);
			tweener.Show(delegate
			{
				saleFooter.StartCounter();
			});
		}
		else
		{
			saleFooter.gameObject.SetActive(false);
			tweener.Show(null);
		}
		SetTheme(theme);
	}

	public void ClosePressed()
	{
		// The footer is still active only after the sale branch ran. Its close tween then chains
		// into ClosePopup, and the ribbon is hidden at once.
		if (saleFooter.gameObject.activeSelf)
		{
			saleFooter.GetComponent<TweenMe>().Close(ClosePopup);
			if (Ribbon != null)
			{
				Ribbon.CloseDisable();
			}
		}
		else if (Ribbon != null)
		{
			// With no visible footer, the ribbon's close tween drives ClosePopup instead.
			saleFooter.GetComponent<TweenMe>().CloseDisable();
			Ribbon.Close(ClosePopup);
		}
		else
		{
			// With neither footer nor ribbon to wait on, the panel closes right away.
			saleFooter.GetComponent<TweenMe>().Close();
			ClosePopup();
		}
	}
	private void ClosePopup()
	{
		tweener.Close(delegate
		{
			UnityEngine.Object.Destroy(gameObject);
		});
	}

	public void ButtonClicked(string text)
	{
		WelrinorLog.Dbg("WelrinorDialogUI. Button clicked:" + text);
		// Subscribers are notified before the close tween starts, while the object still exists.
		Closed(text);
		tweener.Close(delegate
		{
			UnityEngine.Object.Destroy(gameObject);
		});
	}

	public void SetTheme(SeasonalPackManager.PackType newTheme)
	{
		if (themedItems != null)
		{
			foreach (PackThemeItem packThemeItem in themedItems)
			{
				if (packThemeItem != null)
				{
					packThemeItem.SetTheme(newTheme);
				}
			}
		}
		if (themeUIController == null || themeUIController.Length == 0)
		{
			return;
		}
		for (int j = 0; j < themeUIController.Length; j++)
		{
			themeUIController[j].SetTheme(newTheme);
		}
	}
    private void Awake()
    {
        // Keeps the popup hidden from load until InitializeBoost activates it.
        this.gameObject.SetActive(false);
    }
}
