/*
 * Gates ads on the player's in-app spending and a server-side tier value. Interstitial and
 * rewarded-video requests go to a WelrinorGoogleAdsManager component, which Initialize adds and
 * which must exist before any show call. AdOpen and AdClosed mute music and stop game time around
 * an ad, and the isAdShowing flag makes each of them act once per ad. lastInterstitialShown
 * records when a ready interstitial was shown, so callers can pace ads with
 * GetLastAdShownDeltaSec.
 */
using Welrinor.BuildConfig;
using Welrinor.Mogas.API;
using System;
using UnityEngine;

namespace Welrinor
{
	
	public class AdvManager : WelrinorSingleton<AdvManager>
	{
        /// <summary>
        /// Tier from the last purchases fetch, or 0 when no fetch result exists.
        /// </summary>
        public float GlobalTierValue
        {
            get
            {
                if (MogasAPIUserDeviceManager.HasInstance && MogasAPIUserDeviceManager.Instance.lastFetchPurchases != null)
                {
                    return MogasAPIUserDeviceManager.Instance.lastFetchPurchases.TierValue;
                }
                return 0;
            }
        }

		private WelrinorGoogleAdsManager welrinorGoogleAds;
	    public bool isAdShowing;

	    private const bool testGUI = false;

		/// <summary>
		/// Starts at -100, so before any interstitial has been shown the gap reads at least 100
		/// seconds.
		/// </summary>
		private float lastInterstitialShown = -100;

        public bool CanShowAds()
        {
            // Any recorded in-app spend turns ads off.
            return LocalAnalytics.Instance.GetDollarsInAppPurchase() <= 0;
        }

		public float GetLastAdShownDeltaSec()
		{
			return Time.realtimeSinceStartup-lastInterstitialShown;
		}
			
        public bool IsPremiumUser()
        {
            return GetPremimumFactor() >= 1;
        }

        /// <summary>
        /// The first band that matches wins. Example: $3 spent with tier 30 fails the $10 and
        /// tier-40 tests, then tier 30 &gt;= 25 gives 0.5. Only $10 or more of spend reaches 1, so
        /// tier alone caps at 0.9 and IsPremiumUser stays false.
        /// </summary>
        public float GetPremimumFactor()
        {
            // Returns 0 whatever the spend when this lib setting is on.
            if (WelrinorLibSetting.IsAmazonUnderground())
            {
                return 0;
            }
            if (LocalAnalytics.Instance.GetDollarsInAppPurchase() >= 10)
            {
                return 1;
            }
            if (GlobalTierValue >= 40)
            {
                return 0.9f;
            }
            if (LocalAnalytics.Instance.GetDollarsInAppPurchase() >= 5 || GlobalTierValue >= 25)
            {
                return 0.5f;
            }
            if (LocalAnalytics.Instance.GetDollarsInAppPurchase() >= 1 || GlobalTierValue >= 5)
            {
                return 0.2f;
            }
            if (GlobalTierValue >= 1)
            {
                return 0.1f;
            }
            return 0f;
        }

		public void Initialize()
		{
            welrinorGoogleAds = gameObject.AddComponent<WelrinorGoogleAdsManager>();
		}

		public void ShowInterstitial(float delay)
		{
			// setIgnoreTimeScale makes the delay count real time, so the call still fires while
			// TimeScalor has time stopped.
			LeanTween.delayedCall (delay, () => {
				this.ShowInterstitial ();
			}).setIgnoreTimeScale(true);
		}

		public void ShowInterstitial()
		{
            if (IsPremiumUser() || !CanShowAds())
			{
				return;
			}
            // A ready interstitial is shown now: the gap to the next one starts here.
            if (WelrinorGoogleAdUnitManager.IsInterstitialReady) lastInterstitialShown = Time.realtimeSinceStartup;
            welrinorGoogleAds.ShowInterstitial();
		}

		public bool HasRewardedVideo(bool cache = false)
		{
			// With cache true, an unloaded video also starts loading; the method still reports
			// false for this call.
			if (!welrinorGoogleAds.IsVideoLoaded)
			{
				if (cache)
				{
					welrinorGoogleAds.CacheVideo();
				}
				return false;
			}
			return true;
		}

		public void ShowRewardedVideo(Action rewardPlayer = null)
		{
			WelrinorLog.Info("--ShowRewardedVideo--:");
			if (welrinorGoogleAds.IsVideoLoaded)
			{
				welrinorGoogleAds.ShowRewardedVideo(rewardPlayer);
			}
			else
			{
				// With no video loaded this only starts caching; rewardPlayer is not called.
				HasRewardedVideo(cache:true);
			}
		}

		public void AdOpen()
		{
			Debug.Log ("-- AdvManager. Ad Open ---");
			// The guard keeps mute and time-stop from repeating if an open is reported twice;
			// AdClosed mirrors it.
			if (!isAdShowing) {
				WelrinorSingletonSafe<BgMusicManager>.Instance.Mute ();
				WelrinorSingleton<TimeScalor>.Instance.StopTime ();
				isAdShowing = true;
			}
		}

		public void AdClosed()
		{
			Debug.Log ("-- AdvManager. Ad Closed ---");
			if (isAdShowing) {
				WelrinorSingletonSafe<BgMusicManager>.Instance.UnMute ();
				WelrinorSingleton<TimeScalor>.Instance.StartTime ();
				isAdShowing = false;
			}
		}

	    void OnGUI()
	    {
	    }
	}
}
