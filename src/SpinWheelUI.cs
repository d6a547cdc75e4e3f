/*
 * Runs the lucky wheel, drawing each spin's prize from GiftManager before the wheel turns and
 * telling the wheel which section to stop on. Spins come from a free spin every MY_EVENT_HOURS
 * hours or from gem purchases whose price climbs with each purchase. The price step is kept in
 * buyIndex and stored under BUY_INDEX_KEY, which SpinWheelButton also resets. Check is the central
 * refresh: it reloads buyIndex, grants a due free spin, and either shows the buy button or arms
 * the wheel. The wheel calls back on tap, start and finish; start spends the spin and finish hands
 * out the prize.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using static Google2u.Localization;
using Ignite.Core;
using Welrinor;
using UnityEngine;

public class SpinWheelUI : WelrinorUpdater {
    public LuckyWheel wheel;
    public TweenMe buySpinButton;
    public WelrinorText spinNowText;
    public WelrinorText nextFreeSpinText;
    public WelrinorText buySpinPrice;
    [SerializeField] PlaneTweener myTweener;
    [SerializeField] Transform spawnPoint;
    [SerializeField] GameObject spinWheelNotification;
    [SerializeField] GameObject SliderBar;
    public WelrinorButtonInteractable close;
    
    public const string MY_EVENT_KEY = "SpinWheelEvent"; 
    public const int MY_EVENT_HOURS = 24;

    /// <summary>
    /// True from the first tap until the prize is handed out; it blocks re-arming the wheel and
    /// keeps the close button disabled.
    /// </summary>
    private bool isWheelSpinning = false;
    private int buyIndex;
    public const string BUY_INDEX_KEY = "SpinWheelUI.buyIndex";

    /// <summary>
    /// Stays 1 until Awake reads AppConfig, which happens after the Check in Awake has run, so a
    /// price shown there uses 1 until the next Check.
    /// </summary>
    private float configAdjustFactor = 1;


    void Awake() {
        if (nextFreeSpinText != null) {
            SetEnableSpinTimer(false);
        }
        Check();
        configAdjustFactor=AppConfig.ConfigAdjustFactor;  
    }

    void OnEnable() {
        base.OnEnable();
        Check();
    }

    public void EnableSpin() {
        // The prize is chosen before any spin and converted to its section so the animation lands
        // on it.
        if (ItemManager.Spins > 0 && !isWheelSpinning) {
            GiftManager.GiftType prize = GetExpectedPrize();
            wheel.Initialize(GetSection(prize), OnTapDownOnWheel, OnWheelStarted, OnWheelFinished);
        }
    }

    private GiftManager.GiftType GetExpectedPrize() {
        return WelrinorSingleton<GiftManager>.Instance.GetRandomGift(true).type;
    }

    private int GetMyQuantity(GiftManager.GiftType myGiftType) {
        switch (myGiftType) {
            case GiftManager.GiftType.GEMS:
                return WelrinorRandom.pickRandom(GiftUI.IsFirstGift(ReasonLabel.SpinWheelGift) ? AppConfig.FirstGoldGift.GoldGiftSpinWheel : AppConfig.GoldGiftSpinWheel);
            case GiftManager.GiftType.LIFE:
                // Fills lives up to the cap but always gives at least one: with a cap of 5 and 3
                // lives that is 2, and with 5 lives it is 1.
                return Mathf.Max(1, ItemManager.CapOfLife - ItemManager.Lifes);
            default:
                return 1;
        }
    }
    
    public GiftManager.GiftType GetPrize(int section) {
        switch(section) {
            // This switch and GetSection must stay exact inverses; otherwise the section the wheel
            // stops on maps to a different gift from the one drawn in EnableSpin.
            case 0: return GiftManager.GiftType.GEMS;
            case 1: return GiftManager.GiftType.JACKPOT;
            case 2: return GiftManager.GiftType.FIREBALL;
            case 3: return GiftManager.GiftType.BOMB;
            case 4: return GiftManager.GiftType.ARROW;
            case 5: return GiftManager.GiftType.SNAKE;
            case 6: return GiftManager.GiftType.LIFE;
            case 7: return GiftManager.GiftType.COLORFUL;
            default: 
                // An unknown section is logged and falls back to gems.
                WelrinorLog.Error("SpinWheelUI.GetPrize : Invalid section: " + section); 
                return GiftManager.GiftType.GEMS;
        }
    }

    public int GetSection(GiftManager.GiftType gift) {
        switch(gift) {
            case GiftManager.GiftType.GEMS: return 0;
            case GiftManager.GiftType.JACKPOT: return 1;
            case GiftManager.GiftType.FIREBALL: return 2;
            case GiftManager.GiftType.BOMB: return 3;
            case GiftManager.GiftType.ARROW: return 4;
            case GiftManager.GiftType.SNAKE: return 5;
            case GiftManager.GiftType.LIFE: return 6;
            case GiftManager.GiftType.COLORFUL: return 7;
            default: 
                WelrinorLog.Error("SpinWheelUI.GetSection : Invalid GiftType: " + gift); 
                return 0;
		}
	}

    private void OnTapDownOnWheel() {
        isWheelSpinning = true;
        // Locks the close button as soon as the wheel is touched, before the spin actually starts.
        close.IsInteractable = false;
    }

	private void OnWheelStarted() {
        isWheelSpinning = true;
		spinNowText.gameObject.SetActive(false);
        // The spin is spent when the wheel starts turning rather than on the tap.
        WelrinorSingleton<ItemManager>.Instance.SpendSpin(1);
    }

    private GiftManager.GiftReward newGiftReward(GiftManager.GiftType giftType) {
        return new GiftManager.GiftReward(giftType, GetMyQuantity(giftType), ReasonLabel.SpinWheelGift);
    }

    private void OnWheelFinished(int section) {
        GiftManager.GiftType gift = GetPrize(section);
        WelrinorLog.Warn("OnWheelFinished.Reward: " + gift);

        // The gems section pays a bundle shown through GiftUI: a life top-up if lives aren't full,
        // the gems, and one random unlocked booster. Every other section gives its single gift at
        // spawnPoint.
        if (gift == GiftManager.GiftType.GEMS) {
            var list = new List<GiftManager.GiftReward>();

            if (!WelrinorSingleton<ItemManager>.Instance.IsLifeFull())
                list.Add(newGiftReward(GiftManager.GiftType.LIFE));
            list.Add(newGiftReward(GiftManager.GiftType.GEMS));
            list.Add(CheckUnlockedGift());
            WelrinorSingletonScene<GiftUI>.Instance.GiveGifts(list);
        } else {
            var myGift = newGiftReward(gift);
            WelrinorSingleton<GiftManager>.Instance.GiveGift(myGift, spawnPoint.position);
        }

        Check();
        spinNowText.gameObject.SetActive(true);
        isWheelSpinning = false;
    }

    private GiftManager.GiftReward CheckUnlockedGift() {
        var list = new List<GiftManager.GiftType>();
        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Bomb))
            list.Add(GiftManager.GiftType.BOMB);
        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Arrow))
            list.Add(GiftManager.GiftType.ARROW);
        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Snake))
            list.Add(GiftManager.GiftType.SNAKE);
        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Fireball))
            list.Add(GiftManager.GiftType.FIREBALL);
        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Magic))
            list.Add(GiftManager.GiftType.COLORFUL);

        // The booster is picked at random from those the UnlockManager reports unlocked.
        return newGiftReward(WelrinorRandom.pickRandom(list));
    }

    private void Check() {
        // Reloaded first so a reset made by SpinWheelButton is seen before a price is shown.
        ReadBuyIndex();
        // Granting a free spin resets buyIndex to 0, so the next bought spin costs the first price
        // again.
        if (WelrinorSingleton<WelrinorEventManager>.Instance.IsReady(MY_EVENT_KEY, true)) {
            WelrinorSingleton<WelrinorEventManager>.Instance.ResetRegisterEventHours(MY_EVENT_KEY, MY_EVENT_HOURS); 
            AddFreeSpin();
		} 

        if (ItemManager.Spins == 0) {
            buySpinPrice.Set(GetSpinPrice().ToString());
            buySpinButton.Show(null);
        } else {
            // The buy button is deactivated only after its close tween ends, and the callback
            // checks that neither this panel nor the button has been destroyed by then.
            buySpinButton.Close(() => {
                if (this != null && buySpinButton != null) {
                    buySpinButton.gameObject.SetActive(false);
                }
            });
            EnableSpin();
            SetEnableSpinTimer(false);
        }
	}

    public void BuySpinClicked() {
        var cost = GetSpinPrice();
        // With too few gems nothing is bought and the gem shop popup opens instead.
        if (WelrinorSingleton<ItemManager>.Instance.TrySpendGems(cost, ReasonLabel.SpinWheelBuy)) {
            AddPurchasedSpin();
            Check();
        } else {
            WelrinorSingletonSafe<PopupCanvas>.Instance.Show(PopupCanvas.PopupType.DIAMOND_SHOP, "SpinWheel");
        }
    }

	protected override void WelrinorUpdate() {
	    base.WelrinorUpdate();
		// Polled on every update, so a free spin that falls due while the panel is open is granted
		// at once by Check.
		if (WelrinorSingleton<WelrinorEventManager>.Instance.IsReady(MY_EVENT_KEY, false)) {
            Check();
		}
        // The countdown shows only when there are no spins and no spin is in progress; otherwise
        // the slider bar is shown.
        if (ItemManager.Spins > 0 || isWheelSpinning) {
            SetEnableSpinTimer(false);
        } else {
            SetEnableSpinTimer(true);
            nextFreeSpinText.Set(TextStrings.GetFmt(rowIds.ID_WHEEL_FREE_SPIN, WelrinorSingleton<WelrinorEventManager>.Instance.GetTimeRemaining(MY_EVENT_KEY).ToWelrinorString()));
        }
        close.IsInteractable = !isWheelSpinning;
    }

    private void AddFreeSpin() {
        buyIndex = 0;
        WelrinorSingleton<ItemManager>.Instance.AddSpin(1, true);
        BuyIndexChanged();
    }

    private void AddPurchasedSpin() {
        // Each purchase moves one step up the price table, and the new step is stored right away.
        buyIndex++;
        WelrinorSingleton<ItemManager>.Instance.AddSpin(1, false);
        BuyIndexChanged();
    }

    private int GetSpinPrice() {
        // Past the end of the table the last price repeats; with three prices, a fourth purchase
        // costs the third price again. The result is scaled and truncated, so a price of 10 with
        // factor 1.25 gives 12.
        if (buyIndex >= AppConfig.SPIN_WHEEL_COST.Length) {
            buyIndex = AppConfig.SPIN_WHEEL_COST.Length - 1;
        }
        return (int)(configAdjustFactor * AppConfig.SPIN_WHEEL_COST[buyIndex]);
    }

    private void BuyIndexChanged() {
        ObscuredPrefs.SetInt(BUY_INDEX_KEY, buyIndex);
    }

    private void ReadBuyIndex() {
        buyIndex = ObscuredPrefs.GetInt(BUY_INDEX_KEY, 0);
    }

    private void SetEnableSpinTimer(bool value) {
        // The timer's parent panel and the notification switch together, and the slider bar takes
        // the opposite state.
        nextFreeSpinText.transform.parent.gameObject.SetActive(value);
        spinWheelNotification.SetActive(value);
        SliderBar.SetActive(!value);
    }

    public void Close() {
        // Closing is ignored while the wheel is still turning.
        if(wheel.isRotating)
            return;
        wheel.CanSpin = false; 
        myTweener.Close();
    }
}
