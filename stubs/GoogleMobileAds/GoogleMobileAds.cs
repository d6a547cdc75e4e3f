// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): no ad ever loads; a load raises
// OnAdFailedToLoad, unless a test sets MobileAds.TestFill, which makes loads succeed.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
    }

    public class AdRequest
    {
        public class Builder
        {
            /// <summary>
            /// These builder methods ignore their arguments and Build returns an empty request,
            /// whereas the SDK's builder puts keywords, test devices and the child-directed tag
            /// into the request.
            /// </summary>
            public Builder AddKeyword(string keyword) { return this; }
            public Builder AddTestDevice(string deviceId) { return this; }
            public Builder TagForChildDirectedTreatment(bool tag) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public static class MobileAds
    {
        // Test switch: when true every load succeeds and a loaded ad can be shown.
        public static bool TestFill { get; set; }

        public static void Initialize(string appId)
        {
            Debug.Log("MobileAds.Initialize " + appId);
        }

        public static void SetiOSAppPauseOnBackground(bool pause) { }
    }

    // The events and the load/show answers the three ad kinds share.
    public abstract class AdStandIn
    {
        protected bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        protected void Load(string unitId)
        {
            Debug.Log(GetType().Name + ".LoadAd " + unitId);
            loaded = MobileAds.TestFill;
            if (loaded)
            {
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            }
            else if (OnAdFailedToLoad != null)
            {
                AdFailedToLoadEventArgs args = new AdFailedToLoadEventArgs();
                args.Message = "No fill";
                OnAdFailedToLoad(this, args);
            }
        }

        protected bool Open()
        {
            if (!loaded) return false;
            loaded = false;
            if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
            return true;
        }

        protected void Close()
        {
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            loaded = false;
        }
    }

    public class BannerView : AdStandIn
    {
        private readonly string unitId;

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            unitId = adUnitId;
        }

        public BannerView(string adUnitId, AdSize size, int x, int y)
        {
            unitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Load(unitId);
        }
    }

    public class InterstitialAd : AdStandIn
    {
        private readonly string unitId;

        public InterstitialAd(string adUnitId)
        {
            unitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Load(unitId);
        }

        public void Show()
        {
            // Here OnAdClosed follows OnAdOpening within this call, whereas the SDK raises
            // OnAdClosed only when the user dismisses the ad.
            if (Open()) Close();
        }
    }

    public class RewardBasedVideoAd : AdStandIn
    {
        private static RewardBasedVideoAd instance;

        public static RewardBasedVideoAd Instance
        {
            get { return instance ?? (instance = new RewardBasedVideoAd()); }
        }

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Load(adUnitId);
        }

        public void Show()
        {
            if (!Open()) return;
            if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty);
            // The reward is always type Reward with amount 1, whereas the SDK reports the reward
            // configured for the ad unit.
            Reward reward = new Reward();
            reward.Type = "Reward";
            reward.Amount = 1;
            if (OnAdRewarded != null) OnAdRewarded(this, reward);
            Close();
        }
    }
}
