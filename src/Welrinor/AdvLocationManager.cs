using UnityEngine;

namespace Welrinor
{
    /// <summary>
    /// Centralized place to manage all Ad triggers
    /// </summary>
    public class AdvLocationManager : WelrinorSingleton<AdvLocationManager>
    {

        //--- Constants ---

        /// <summary>
        /// Delay to show the first ad
        /// </summary>
        float FIRST_AD_DELAY = 30f; //in seconds

        //--- Props ---


        /// <summary>
        /// The current level reached by the player for certain ad wise stuff. Not the actual game level.
        /// </summary>
        /// <value>The max level.</value>
        int MaxLevel { get { return WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked; } }
       

        private int GetUnlockLevel(AdLocation loc)
        {
            switch(loc)
            {
                // The level thresholds come from remote settings and can be changed without a new
                // build.
                case AdLocation.QUEST_COMPLETE: return WelrinorSingleton<ConfigDownloader>.Instance.config.setting.AdLevelQuest;
                case AdLocation.SPIN_WHEEL: return WelrinorSingleton<ConfigDownloader>.Instance.config.setting.AdLevelSpinWheel;
                case AdLocation.LOCAL_GIFT: return WelrinorSingleton<ConfigDownloader>.Instance.config.setting.AdLevelLocalGift;
                case AdLocation.MAP_FORCE: return WelrinorSingleton<ConfigDownloader>.Instance.config.setting.AdLevelMap;
                case AdLocation.MENU_SCREEN: return WelrinorSingleton<ConfigDownloader>.Instance.config.setting.AdLevelMenu;
            }
            // Any location not listed logs an error and gets threshold 0, which does not block by
            // level.
            WelrinorLog.Error ("GetUnlockLevel: " + loc);
            return 0;
        }

        private float GetUnlockTotalMinutes(AdLocation loc)
        {
            switch(loc)
            {
                // These are compared with the total time played, in minutes.
                case AdLocation.QUEST_COMPLETE: 
                case AdLocation.SPIN_WHEEL: return 30;
                case AdLocation.LOCAL_GIFT:
                case AdLocation.MAP_FORCE: return 60;
                case AdLocation.MENU_SCREEN: return 90;
            }
            WelrinorLog.Error ("GetUnlockLevel: " + loc);
            return 0;
        }

        //--- Main ---
        private bool CanShowAd(AdLocation location)
        {
            if (WelrinorSingleton<ConfigDownloader>.Instance.config.setting == null)
            {
                WelrinorLog.Error ("Setting is null: " + WelrinorSingleton<ConfigDownloader>.Instance.config.ToString());
                return false;
            }
            // check min gap
            if (WelrinorSingleton<AdvManager>.Instance.GetLastAdShownDeltaSec () < WelrinorSingleton<ConfigDownloader>.Instance.config.setting.MinGapAdLocation) {				
                return false;
            }			

            if (WelrinorLibSetting.IsAmazonUnderground())
            {
                // This store build only checks the level gate, so the startup delay, premium and
                // play-time checks do not apply to it.
                return MaxLevel >= WelrinorSingleton<ConfigDownloader>.Instance.config.setting.AdLevelUnderground;
            }

            //--- For any normal game only ---
            if (Time.realtimeSinceStartup < FIRST_AD_DELAY)
            {
                return false;
            }

            //if has premium
            if (WelrinorSingleton<AdvManager>.Instance.GetPremimumFactor() > 0)
            {
                return false;
            }


            // check for player new
            return MaxLevel >= GetUnlockLevel(location)
                          && WelrinorSingleton<LocalAnalytics>.Instance.GetTotalTimePlayed() >= GetUnlockTotalMinutes(location);
        }

        /// <summary>
        /// Shows the ad internally managed by LocationManager. 
        /// Manager will check for conditions and may block ad if returned false.
        /// </summary>
        /// <param name="location">Location.</param>
        public bool ShowAd(AdLocation location, float delay = 0f)
        {
            if (CanShowAd(location))
            {
                // Returns true once the interstitial has been asked for, even when it will be
                // shown after the delay.
                WelrinorSingleton<AdvManager>.Instance.ShowInterstitial(delay);
                return true;
            }


            return false;
        }
    }

}
