/*
 * A world-map button that shows a rewarded video and then gives a randomly chosen gem amount. Its
 * visibility is checked again whenever the ad SDK reports a video loaded or closed. A click can
 * show the pre-roll panel first, and that panel's watch button then starts the ad. The reward
 * callback closes any open pre-roll, grants the gems through GiftManager and draws a new amount
 * for next time.
 */
using DarkTonic.MasterAudio;
using Welrinor;
using UnityEngine;

/// <summary>
/// A button from the World Map that rewards users on completion of a
/// rewarded video.
/// </summary>
public class RewardedVideoGiftButton : CancelAutoPlayButton
{
    public Transform preRollParent;
    public bool preRollEnabled = true;
    public bool checkVisibility = true;
    public WelrinorText coins;
    public GameObject fourthCounterButton;
    /// <summary>
    /// Starts at the first configured amount; Awake replaces it with a random pick.
    /// </summary>
    private int gemsToAward = AppConfig.GoldGiftRewardedVideo[0];
    /// <summary>
    /// Players whose in-app spend, as LocalAnalytics reports it, is above this do not see the
    /// button.
    /// </summary>
    private const int MAX_PURCHASE_AMOUNT = 30;
    private const string RESOURCE_NAME = "RewardedVideoPreRoll";
    private RewardedVideoPreRoll preRoll;

    void Awake()
    {
        base.Awake();

        GoogleMobileAd.OnRewardedVideoLoaded -= CheckVisibility;
        GoogleMobileAd.OnRewardedVideoAdClosed -= CheckVisibility;
        GoogleMobileAd.OnRewardedVideoLoaded += CheckVisibility;
        GoogleMobileAd.OnRewardedVideoAdClosed += CheckVisibility;

        RandomizeGems();
        CheckVisibility();
    }

    void OnDestroy()
    {
        GoogleMobileAd.OnRewardedVideoLoaded -= CheckVisibility;
        GoogleMobileAd.OnRewardedVideoAdClosed -= CheckVisibility;
    }


    void CheckVisibility()
    {
        // With checkVisibility off, the button and fourthCounterButton keep their current active
        // state.
        if (checkVisibility)
        {
            bool canShow = CanShowRewardedVideo();
            this.gameObject.SetActive(canShow);
            this.fourthCounterButton.SetActive(canShow);
        }
    }

    bool CanShowRewardedVideo()
    {
        // All three must hold, and the unlocked level must be strictly above
        // REWARDED_VIDEO_BUTTON_LEVEL; reaching it exactly is not enough.
        return WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked > UnlockManager.REWARDED_VIDEO_BUTTON_LEVEL &&
               WelrinorSingleton<LocalAnalytics>.Instance.GetDollarsInAppPurchase() <= MAX_PURCHASE_AMOUNT &&
               WelrinorSingleton<AdvManager>.Instance.HasRewardedVideo(true);
    }

    void RandomizeGems()
    {
        this.gemsToAward = WelrinorRandom.pickRandom<int>(AppConfig.GoldGiftRewardedVideo);
        this.coins.Set(gemsToAward.ToString());
    }

    protected override void OnClick()
    {
        base.OnClick();
        WelrinorSingleton<Welrinor.WelrinorGoogleAnalytics>.Instance.SendEventHit("Button", "MapButtonClicked", "MapRewardedVideo");

        // The pre-roll appears only if it is enabled on this button and the player has not turned
        // it off with the pre-roll's checkbox.
        if (preRollEnabled && WelrinorSingleton<WelrinorSetting>.Instance.userSetting.rewardedPreRoll)
        {
            ShowPreRoll();
            preRoll.Show(() =>
            {
                ShowAd();
            });
        }
        else
        {
            ShowAd();
        }
    }

    public void ShowAd()
    {
        WelrinorSingleton<AdvManager>.Instance.ShowRewardedVideo(()=>{
			RewardPlayer();
        });
    }

    private void RewardPlayer()
    {
        // Guards against the ad callback arriving after this button has been destroyed.
        if (this == null)
        {
            return;
        }

        if (preRoll != null && preRoll.gameObject.activeInHierarchy)
            preRoll.GetComponent<PlaneTweener>().Close();        

        GiftManager.GiftReward reward = new GiftManager.GiftReward(GiftManager.GiftType.GEMS, gemsToAward, ReasonLabel.RewardedVideo);
        WelrinorSingleton<GiftManager>.Instance.GiveGift(reward);
        // Drawn after the grant, so the label shows the amount of the next reward.
        RandomizeGems();
    }

    private void ShowPreRoll()
    {
        // Instantiates the pre-roll prefab once and reuses it; SetParent with false keeps its
        // local layout under preRollParent.
        if (preRoll == null)
        {
            GameObject o = Instantiate(Resources.Load(RESOURCE_NAME)) as GameObject;
            o.name = RESOURCE_NAME;
            o.transform.SetParent(preRollParent, false); 
            o.SetActive(false);
            preRoll = o.GetComponent<RewardedVideoPreRoll>();
        }
        preRoll.gameObject.SetActive(true);
    }
}
