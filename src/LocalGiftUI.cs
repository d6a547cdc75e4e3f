/*
 * Shows the map's local-gift button, which counts down to the next free gift and then offers a
 * choice of rewards. Each frame WelrinorUpdate polls PlayGiftManager until a gift is available,
 * then marks the button ready. A click while ready fills Rewards through GetLocalGifts and opens
 * giftWindowUI. The window then calls GiveSelectedGift, which pays out through GiftManager and
 * restarts the countdown. A click before then only shows a dialog with the remaining time.
 */
using Google2u;
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

public class LocalGiftUI : WelrinorUpdater
{
    [SerializeField] UnicodeManualText timerText;
    [SerializeField] Image icon;
    [SerializeField] Animation anim;
    [SerializeField] FreeGiftUI giftWindowUI;

    bool isGiftReady;
    GiftManager.GiftReward[] rewards;

    public GiftManager.GiftReward[] Rewards {get{return rewards;}}

    void Start()
    {
        // The parent is switched on first so it starts visible, and is switched off again below
        // only when the player is below the unlock level and this is not a test build.
        transform.parent.gameObject.SetActive(true);

        if (!AppConfig.TEST && WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked < UnlockManager.LocalGiftUnlockLevel)
        {
            gameObject.SetActive(false);
            transform.parent.gameObject.SetActive(false);
        }

        // Puts the button in its waiting state: the ready animation is stopped and its scale is
        // set back to one.
        ResetGift();
    }

    protected override void WelrinorUpdate()
    {
        // Once ready, polling stops until GiveGift clears the flag, so the ready text is not
        // replaced by the timer.
        if (!isGiftReady)
        {
            if (WelrinorSingleton<PlayGiftManager>.Instance.IsAvailable())
            {
                MarkGiftAsReady();
            }
            else
            {
                timerText.SetPlain(WelrinorSingleton<PlayGiftManager>.Instance.GetRemainingTimeString());
            }
        }
    }

    void ResetGift()
    {
        // Turning the Animation off leaves the transform at whatever frame it stopped on, so the
        // scale is reset by hand on the next line.
        anim.enabled = false;
        anim.transform.localScale = Vector3.one;
        timerText.transform.parent.gameObject.SetActive(true);
    }

    void MarkGiftAsReady()
    {
        isGiftReady = true;
        anim.enabled = true;
        timerText.transform.parent.gameObject.SetActive(true);
        timerText.SetUnicode(TextStrings.Get(Localization.rowIds.ID_READY));
    }

    void AwardGift()
    {        
        // Rewards is built fresh on each award, so the window always reads the set drawn for this
        // click.
        rewards = GetLocalGifts();
        giftWindowUI.Show();
    }

    public void ButtonClicked()
    {
        WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.SendEventHit("Button", "MapButtonClicked", "MapLocalGift");

        if (isGiftReady)
        {    
            AwardGift();
        }
        else
        {
            WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(
                TextStrings.GetFmt(Localization.rowIds.ID_NEXT_GIFT_IN, WelrinorSingleton<PlayGiftManager>.Instance.GetRemainingTimeString()),
                TextStrings.Get(Localization.rowIds.ID_TREASURE),
                null, true, WelrinorSingletonSafe<SpriteLoader>.Instance.others.giftBox,
                TweenMe.ShowEffect.FromBottom, DialogType.LocalGiftTimer
            );
        }
    }

    /// <summary>
    /// Rewards is only filled by AwardGift, so this must be called after a ready click. It is null
    /// before that, and selected must be below its length (3 by default).
    /// </summary>
    public void GiveSelectedGift(int selected, Vector3 position, System.Action onAwarded = null)
    {
        GiftManager.GiftReward gift = rewards[selected];
        GiveGift(gift, position, onAwarded);
    }

    void GiveRandomGift(Vector3? initialPos = null)
    {        
        GiftManager.GiftReward gift = NewLocalGift();
        GiveGift(gift, initialPos);
    }

    void GiveGift(GiftManager.GiftReward gift, Vector3? initialPos = null, System.Action onAwarded = null)
    {
        // Clearing the flag and resetting the PlayGiftManager timer restarts the countdown shown
        // by WelrinorUpdate.
        isGiftReady = false;
        ResetGift();

        WelrinorSingleton<PlayGiftManager>.Instance.Reset();
        WelrinorSingleton<GiftManager>.Instance.GiveGift(gift, initialPos, onAwarded);
    }

    public GiftManager.GiftReward[] GetLocalGifts(int n = 3)
    {
        // Each slot gets up to five random draws that try to avoid a value already in an earlier
        // slot. If all five collide, the fifth draw is kept, so duplicates are still possible when
        // the gift pool is small. With n = 0 an empty array is returned.
        GiftManager.GiftReward[] gifts = new GiftManager.GiftReward[n];
        for(int i=0; i<gifts.Length; i++)
        {
            int tries = 0;
            bool isDuplicate;
            do
            {
                gifts[i] = NewLocalGift();
                isDuplicate = false;
                for(int j=0; j<i; j++)
                {
                    if(gifts[i].IsSameValue(gifts[j]))
                    {
                        isDuplicate = true;
                        break;
                    }
                }
                tries++;
            }
            while (isDuplicate && tries < 5);
        }
        // The order is shuffled after filling, so the slot a gift ends up in does not depend on
        // the order it was drawn in.
        gifts.Shuffle();
        return gifts;
    }

    GiftManager.GiftReward NewLocalGift()
    {
        // The random gift's own quantity is replaced below, and its reason is set to the
        // local-gift label for the payout.
        var gift = WelrinorSingleton<GiftManager>.Instance.GetRandomGift(false);
        gift.quantity = GetMyQuantity(gift.type);
        gift.reason = ReasonLabel.LocalGift;
        return gift;
    }

    int GetMyQuantity(GiftManager.GiftType myGiftType)
    {
        switch (myGiftType)
        {
            case GiftManager.GiftType.GEMS:
                // Gems take a random amount from the first-gift table until the first local gift
                // has been given, and from the regular table after that. Every other gift type is
                // worth exactly 1.
                return WelrinorRandom.pickRandom((GiftUI.IsFirstGift(ReasonLabel.LocalGift)) ? AppConfig.FirstGoldGift.GoldGiftLocal : AppConfig.GoldGiftLocal);
            default:
                return 1;
        }
    }
}
