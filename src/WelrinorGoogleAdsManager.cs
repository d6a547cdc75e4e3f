/*
 * Connects the Google ad unit events to the game's ad manager, loads interstitials and rewarded
 * videos, and runs a reward callback after a rewarded video. Start subscribes the handlers and
 * preloads a video. Closing either kind of ad reports to AdvManager and loads the next one. A
 * reward is paid only if the SDK's OnRewarded fired during the show: ShowRewardedVideo stores the
 * callback, OnRewarded sets a flag, and the close handler runs the callback once.
 */
using UnityEngine;
using System;
using Welrinor;

public class WelrinorGoogleAdsManager : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
        WelrinorGoogleAdUnitManager.Init();
        WelrinorGoogleAdUnitManager.OnInterstitialLoaded += OnInterstisialsLoaded;
        WelrinorGoogleAdUnitManager.OnInterstitialOpened += OnInterstisialsOpen;
        WelrinorGoogleAdUnitManager.OnInterstitialFailedLoading += OnInterstitialFailedLoading;
        WelrinorGoogleAdUnitManager.OnInterstitialClosed += OnInterstisialsClosed;
        WelrinorGoogleAdUnitManager.OnAdInAppRequest += OnAdInAppRequest;
        WelrinorGoogleAdUnitManager.SetRewardedVideoAdUnitID(GetRewardedVideoId());
        WelrinorGoogleAdUnitManager.OnRewardedVideoLoaded += OnRewardedVideoLoaded;
        WelrinorGoogleAdUnitManager.OnRewardedVideoAdFailedToLoad += OnRewardedVideoAdFailedToLoad;
        WelrinorGoogleAdUnitManager.OnRewardedVideoAdOpened += OnRewardedVideoAdOpened;
        WelrinorGoogleAdUnitManager.OnRewardedVideoAdClosed += OnRewardedVideoAdClosed;
        CacheVideo();
    }

    private string GetInterstitialId()
    {
        return WelrinorGoogleMobileAdsSettings.Instance.GetInterstitialID();
    }

    private string GetRewardedVideoId()
    {
        return WelrinorGoogleMobileAdsSettings.Instance.GetRewardedVideoID();
    }

    #region InterstitialAdvertisement

	public void CacheInterstitial()
	{
        // Premium users get no interstitial loads.
        if( !WelrinorSingleton<AdvManager>.Instance.IsPremiumUser() )
        {
            WelrinorGoogleAdUnitManager.LoadInterstitialAd();
        }
	}

	public void ShowInterstitial()
	{
        if(WelrinorGoogleAdUnitManager.IsInterstitialReady)
        {
            WelrinorGoogleAdUnitManager.ShowInterstitialAd();
        }
        else
        {
            // When nothing is ready this only starts a load; this call shows no ad.
            CacheInterstitial();
        }
    }

    void OnInterstisialsLoaded()
    {
        Debug.Log("googleads  OnInterstisialsLoaded");
    }

    void OnInterstitialFailedLoading(int errorCode)
    {
        Debug.Log("googleads  OnInterstitialFailedLoading is DUMMY: " + errorCode);
    }

    void OnInterstisialsOpen()
    {
        WelrinorLog.Info("googleads  OnInterstisialsOpen");
        WelrinorSingleton<AdvManager>.Instance.AdOpen();
    }

    void OnInterstisialsClosed()
    {
        WelrinorLog.Info("googleads  OnInterstisialsClosed");
        WelrinorSingleton<AdvManager>.Instance.AdClosed();
        CacheInterstitial();
    }

    void OnAdInAppRequest(string sku)
    {
        WelrinorLog.Info("googleads OnAdInAppRequest : " + sku);
        // A purchase request coming from an ad goes straight to BillingManager with its SKU.
        WelrinorSingleton<BillingManager>.Instance.Purchase(sku);
    }

    #endregion // InterstitialAdvertisement


    #region RewardedVideoAdvertisement

    public bool IsVideoLoaded
    {
        get{ return WelrinorGoogleAdUnitManager.IsRewardedVideoReady; }
    }

    public void CacheVideo()
    {
        WelrinorLog.Info("googleads CacheVideo : ");
        // No load is started for premium users or while an ad is on screen.
        if (!WelrinorSingleton<AdvManager>.Instance.IsPremiumUser() && !WelrinorSingleton<AdvManager>.Instance.isAdShowing)
            WelrinorGoogleAdUnitManager.LoadRewardedVideo();
    }

    void OnRewardedVideoLoaded()
    {
        Debug.Log("googleads  OnRewardedVideoLoaded");
    }

    void OnRewardedVideoAdFailedToLoad(int error)
    {
        Debug.Log("googleads  OnRewardedVideoAdFailedToLoad : " + error);
    }

    void OnRewardedVideoAdOpened()
    {
        Debug.Log("googleads  OnRewardedVideoAdOpened");
        WelrinorSingleton<AdvManager>.Instance.AdOpen();
    }

    /// <summary>
    /// Set by OnRewarded and used up by the close handler; toReward holds the callback passed to
    /// ShowRewardedVideo.
    /// </summary>
    bool awardReward = false;
    Action toReward;
    void OnRewardedVideoAdClosed()
    {
        Debug.Log("googleads  OnRewardedVideoAdClosed");
        WelrinorSingleton<AdvManager>.Instance.AdClosed();
        // The flag and the callback are cleared around the call, so a repeated close event cannot
        // pay twice, and closing without OnRewarded pays nothing.
        if (awardReward)
        {
            if (toReward != null)
            {
                awardReward = false;
                toReward();
                toReward = null;
            }
        }
        CacheVideo();
    }

    public void ShowRewardedVideo(Action toReward = null)
    {
        Debug.Log("googleads  ShowRewardedVideo: " + IsVideoLoaded);
        this.toReward = toReward;
        // Reset so that a reward from an earlier show does not carry into this one; removing the
        // handler before adding it leaves a single OnRewarded subscription.
        this.awardReward = false;
        WelrinorGoogleAdUnitManager.OnRewarded -= OnRewarded;
        WelrinorGoogleAdUnitManager.OnRewarded += OnRewarded;
        if (IsVideoLoaded)
        {
            WelrinorGoogleAdUnitManager.ShowRewardedVideo();
        }
        else
        {
            // With no video ready the callback stays stored and a load starts, but nothing is
            // shown.
            this.CacheVideo();
        }
    }

    void OnRewarded(string itemId, int count)
    {
        Debug.Log("SM_GoogleMobileAd.OnRewarded" + IsVideoLoaded);
        // Unsubscribes itself, so only the first reward event of a show counts.
        WelrinorGoogleAdUnitManager.OnRewarded -= OnRewarded;
        awardReward = true;
    }

    #endregion // RewardedVideoAdvertisement

}
