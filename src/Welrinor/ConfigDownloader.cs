/*
 * Supplies the active game config: the config last fetched by the device manager when there is
 * one, otherwise a default built on first use. The nested Config and Setting classes hold promo,
 * gift, whitelist, goal and ad-tuning values with constructor defaults, and Config serializes
 * itself to JSON. ConfigDownloaded does not store the config it receives; it only raises the
 * static ConfigUpdated event, and listeners then read the config property.
 */
using Welrinor;
using Welrinor.Mogas.API;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Welrinor
{
    /// <summary>
    /// Class responsible for keeping the current config
    /// </summary>
    public class ConfigDownloader : WelrinorSingleton<ConfigDownloader>
    {
        public const string ConfigColName = "Config";
        /// <summary>
        /// Starts as an empty delegate, so Invoke works before anyone subscribes, and removing
        /// every subscriber with -= still leaves that delegate.
        /// </summary>
        public static System.Action ConfigUpdated = () => { };

        /// <summary>
        /// Built on the first read of config when no fetched config exists, then reused.
        /// </summary>
        private Config defaultConfig;

        //------------ Config ------------
        /// <summary>
        /// Class to represent the config
        /// </summary>
        [System.Serializable]
        public class Config
        {
            public Config()
            {
                // The constructor gives every collection an empty instance so callers can iterate
                // without null checks; InitializeDefaultConfig later replaces this local-time
                // DateCreated with UnbiasedTime.Instance.UtcNow().
                DateCreated = DateTime.Now;
                setting = new Setting();                                
                PromoAppDir = "https://data.game-studio.example/spacecatspop/crosspromo/";
                toPromote = new List<PromoApp>();
                toAward = new List<AdminGift>();
                whiteList = new List<string>();
                mogasGoals = new List<MogasGoals>();
                fbToGameMap = new Dictionary<string, string>();
            }

            public DateTime DateCreated { get; set; }

            public Setting setting { get; set; }
            public string PromoAppDir { get; set; }
            public List<PromoApp> toPromote { get; set; }
            public List<AdminGift> toAward { get; set; }            
            public List<string> whiteList { get; set; }
            public List<MogasGoals> mogasGoals { get; set; }
            public Dictionary<string, string> fbToGameMap { get; set; }

            public void InitializeDefaultConfig()
            {
                DateCreated = UnbiasedTime.Instance.UtcNow();
                // Cleared first, so calling this again doesn't throw on Dictionary.Add with a key
                // that already exists.
                fbToGameMap.Clear();
                fbToGameMap.Add ("FB_APP_ID_1", "BabyPetRescue");
                fbToGameMap.Add ("FB_APP_ID_2", "BabyWitch");
                fbToGameMap.Add ("FB_APP_ID_3", "VeggieParty");
                fbToGameMap.Add ("FB_APP_ID_4",  "BubbleBlossom");
                fbToGameMap.Add ("FB_APP_ID_5", "BabyBubbleBird");
                fbToGameMap.Add ("FB_APP_ID_6", "BubbleShooterWitch");
                fbToGameMap.Add ("FB_APP_ID_7", "BubbleBirdsPop");
                fbToGameMap.Add ("FB_APP_ID_8", "GummyPop");
                fbToGameMap.Add ("FB_APP_ID_9", "BubbleFarmer");
                fbToGameMap.Add("FB_APP_ID_10", "BubbleFrozenMania");
                fbToGameMap.Add("FB_APP_ID_11", "SpaceCatsPop");
            }

            /// <summary>
            /// Convert this Config object into its indented JSON representation
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                return WelrinorJsonConvert.SerializeObjectIgnoreNull(this, Newtonsoft.Json.Formatting.Indented);
            }

            [System.Serializable]
            public class Setting
            {
                /// <summary>
                /// These defaults apply until a fetched config replaces them; the ad thresholds
                /// rise from 100 for quests to 800 for the menu screen.
                /// </summary>
                public Setting()
                {
                    // MinGapAdLocation is MinGap / 5 in integer division, so 90 gives 18 and a
                    // value of 4 would give 0.
                    MinGap = 90;
                    Adjust = 1f;
                    // MinValue sorts before any real date.
                    NewLevelsTime = DateTime.MinValue;
                    GoogleDevUrl = "market://search?q=pub:GameStudio";

                    AdLevelQuest = 100;
                    AdLevelSpinWheel = 200;
                    AdLevelLocalGift = 250;
                    AdLevelMap = 500;
                    AdLevelMenu = 800;
                    AdLevelUnderground = 20;

                    EnableAdShowIosToggle = true;
                }                

                /// <summary>
                /// Minimum gap that the player will get an ad
                /// </summary>
                public int MinGap { get; set; }

                /// <summary>
                /// MinGap for ad triggered by AdvLocationManager
                /// </summary>
                public int MinGapAdLocation { get { return MinGap / 5; } }


                /// <summary>
                /// query difficulty based multiplier
                /// </summary>
                public float Adjust { get; set; }

                /// <summary>
                /// The date new levels are made available.
                /// </summary>
                public DateTime NewLevelsTime { get; set; }

                /// <summary>
                /// The google development URL.
                /// </summary>
                public string GoogleDevUrl { get; set; }

                public bool EnableAdShowIosToggle{ get; set; }

                //--- Ad triggers ---
                public int AdLevelQuest {get; set; }

                /// <summary>
                /// This value and the other AdLevel thresholds except AdLevelUnderground each
                /// belong to one AdLocation in AdvLocationManager.GetUnlockLevel; an ad there needs
                /// MaxLevelUnlocked at or above it.
                /// </summary>
                public int AdLevelSpinWheel {get; set; }

                public int AdLevelLocalGift {get; set; }

                public int AdLevelMap {get; set; }

                public int AdLevelMenu {get; set; }

                /// <summary>
                /// The only level threshold used on the Amazon Underground branch of
                /// AdvLocationManager.CanShowAd, which skips the first-ad delay, premium and
                /// time-played checks.
                /// </summary>
                public int AdLevelUnderground {get; set; }

                public override string ToString ()
                {
                    // Includes the derived MinGapAdLocation next to the stored values.
                    return string.Format ("[Setting: MinGap={0}, MinGapAdLocation={1}, Adjust={2}, NewLevelsTime={3}, GoogleDevUrl={4}, EnableAdShowIosToggle={5}, AdLevelQuest={6}, AdLevelSpinWheel={7}, AdLevelLocalGift={8}, AdLevelMap={9}, AdLevelMenu={10}, AdLevelUnderground={11}]", MinGap, MinGapAdLocation, Adjust, NewLevelsTime, GoogleDevUrl, EnableAdShowIosToggle, AdLevelQuest, AdLevelSpinWheel, AdLevelLocalGift, AdLevelMap, AdLevelMenu, AdLevelUnderground);
                }
            }            
        }

        //===============================================//

        /// <summary>
        /// Access [HERE]
        /// </summary>
        public Config config
        {
            get 
            {   
                // A fetched config wins whenever the device manager exists and holds one;
                // HasInstance is checked before Instance is read.
                if (WelrinorSingleton<MogasAPIUserDeviceManager>.HasInstance 
                    && WelrinorSingleton<MogasAPIUserDeviceManager>.Instance.lastFetchConfig != null)
                {
                    return WelrinorSingleton<MogasAPIUserDeviceManager>.Instance.lastFetchConfig;
                }
                // The default is built only once; once a fetched config appears, reads return it
                // and defaultConfig stays as it is.
                if (defaultConfig == null)
                {
                    defaultConfig = new Config();
                    defaultConfig.InitializeDefaultConfig();
                }

                return defaultConfig;
            }
        }

        /// <summary>
        /// [Callback] notifies listeners that a new config was downloaded.
        /// </summary>
        /// <param name="newConfig">New config.</param>
        public void ConfigDownloaded(Config newConfig)
        {
            // A null newConfig raises no event.
            if (newConfig != null)
            {
                ConfigUpdated.Invoke();
            }            
        }
    }
}
