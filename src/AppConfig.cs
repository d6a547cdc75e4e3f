/*
 * Holds the game's static tuning values and the formulas that turn player state into them.
 * Constants and arrays cover lives, ball counts, gold gifts, boost prices and continue costs. The
 * static methods map a level to arrow lengths, and a session gift index to a gift timer scaled by
 * the highest unlocked level. They also map a product id to its base reward. ConfigAdjustFactor
 * multiplies three factors read from other singletons: a downloaded server setting, the current
 * gem balance and the player's purchase total.
 */
using UnityEngine;
using Welrinor;

public class AppConfig
{
    /// <summary>
    /// These are static fields rather than const, so the switches can be changed at runtime or from
    /// other code.
    /// </summary>
    public static bool TEST = false;
    public static bool TEST_CHRISTMAS = false;
    public static bool TEST_RESOURCES = false;
    public static bool TEST_LEVELUP = false;

    public const int INITIAL_LIFE_CAP = 4;
    public const float LIFE_TIMER_SEC = 960;

    public const int TENSION_BALLS = 8;
    public const int CONTINUE_BALLS = 9;
    public const int CONTINUE_REWARDED_VIDEO_BALLS = 2;
    public const int PLUS_BALLS_BOOST_BALLS = 5;

    /// <summary>
    /// GetLocalGiftTime indexes this by session gift number; any index past the end reuses the last
    /// entry, 1100.
    /// </summary>
    public static int[] LocalGiftTime = new int[] { 450, 600, 750, 900, 1100 }; //fallback

    public static int[] GoldGiftRate = new int[] { 20, 25, 25, 40 };
    public static int[] GoldGiftLocal = new int[] { 5, 5, 6, 7, 8}; //less according to user feedback, balance against Rewarded Videos
    public static int[] GoldGiftSpinWheel = new int[] { 8, 10, 12, 13 }; //less according to user feedback, balance against Rewarded Videos
    public static int[] GoldGiftQuest = new int[] { 15, 20, 20, 30 }; //less according to user feedback, balance against Rewarded Videos

    public static int[] GoldGiftFbLogin = new int[] { 10, 20, 20, 25 };
    public static int[] GoldGiftFbInvite = new int[] { 10, 10, 15 };
    public static int[] GoldGiftFbTwitterPost = new int[] { 10, 10, 15 };

    public static int[] GoldGiftRewardedVideo = new int[] { 5, 5, 7 };

    public const int BASE_GOLD_VALUE = 50;

    public const int FULL_LIFE_COST = 40;

    //cost of Continue after x losses (1,2,3,4,..)
    public static int[] SPIN_WHEEL_COST = new int[] {20, 30, 40, 50, 60, 70, 80};
  
    public static int[] ContinueCost = new int[] {50, 60, 70, 80, 90, 100, 110, 125}; //std cost
    public static int MAX_CONTINUE_COST = 350;

    /// <summary>
    /// This nested set of gift arrays has larger amounts than the same-named arrays on AppConfig,
    /// and its quest array has three entries instead of four.
    /// </summary>
    public class FirstGoldGift 
    {
        public static int[] GoldGiftLocal = new int[] { 20, 25, 26, 27, 30 };
        public static int[] GoldGiftSpinWheel = new int[] { 20, 30, 40, 50 };
        public static int[] GoldGiftQuest = new int[] { 50, 60, 80 };

    }
    public const int FB_GIFT_GEM_GIFT_VALUE = 5;

    public const int FB_GIFT_LIFE_GIFT_VALUE = 1;

    public const int FB_CONNECT_GIFT_VALUE = 25;


    /// <summary>
    /// Boost prices fall into groups: five boosts at 35, bomb and magic at 7, peek at 5, and three
    /// boosts at 8.
    /// </summary>
    public static class BoostCost {
		public const int ARROW = 35;
		public const int THREE_BUBBLE = 35;
		public const int PAINT = 35;
		public const int DOUBLE_SCORE = 35;
        public const int PLUS_BALLS = 35 ;
		
		public const int BOMB=7;
		public const int MAGIC=7;
		public const int PEEK=5;
		
		public const int FIREBALL = 8;
		public const int SNAKE = 8;
		public const int THREE_BOMBER = 8;
	}
    /// <summary>
    /// Shortens the arrow as the level grows
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static float GetArrowLength(int level)
    {
        // The thresholds are exclusive upper bounds: level 199 gives 4.75, level 200 gives 4.3 and
        // any level from 1000 up gives 3.5, so the length never grows as the level rises.
        if (level < 200)
        {
            return 4.75f;
        }
        else if (level < 500)
        {
            return 4.3f;
        }
        else if (level < 1000)
        {
            return 3.9f;
        }
        else
        {
            return 3.5f;
        }
    }

    /// <summary>
    /// Arrow extender length by level, NOTE: arrow extender level increases with life level too.
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static float GetArrowExtenderLength(int level)
    {
        // This uses the same stepped scheme with five bands: level 99 gives 2, level 100 gives
        // 1.75, and 800 or more gives the minimum of 0.75.
        if (level < 100)
        {
            return 2f;
        }
        else if (level < 250)
        {
            return 1.75f;
        }
        else if (level < 500)
        {
            return 1.5f;
        }
        else if (level < 800)
        {
            return 1f;
        }
        else
        {
            return 0.75f;
        }
       
    }


    // Updated to rely on session gift number instead of level #, as gifts got less frequent (around #5-#7)
    public static float GetLocalGiftTime(int sessionGiftNum)
    {
        // Clamping keeps any session gift number inside the array, including negatives: -3 reads
        // 450 and 7 reads 1100. With a highest unlocked level of 300 the multiplier is 1.2, so
        // gift 7 yields 1100 x 1.2 = 1320.
        return GetLevelMulti() * LocalGiftTime[Mathf.Clamp(sessionGiftNum, 0, LocalGiftTime.Length -1)];
    }

    private static float GetLevelMulti()
    {
        // The bands use inclusive upper bounds on the highest unlocked level. The first bound is
        // BASE_GOLD_VALUE, 50, so levels up to 50 get 0.6 and level 51 gets 1.
        var maxLevel = WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked;
        if (maxLevel <= BASE_GOLD_VALUE)
        {
            return 0.6f; 
        } 
        else if (maxLevel <= 250)
        {
            return 1f; 
        } 
        else if (maxLevel <= 500) 
        {
            return 1.2f; 
        }
        else if (maxLevel <= 750)
        {
            return 1.4f;
        }
        else if (maxLevel <= 1000)
        {
            return 1.6f;
        }
        else
        {
            return 1.8f;
        }


    }

    public static float ConfigAdjustFactor
    {
        get
        {
            // The result is the product of three independent factors: web 0.5 to 2, gems 1 to 4
            // and purchases 1 to 6, so it lies between 0.5 and 48. Example: web 1, 500 gems (1.6)
            // and 120 dollars spent (2.2) give 3.52.
            return GetWebMultiplier() * GetCurrentGemsMultiplier() * GetRichMultiplier();
        }
    }

    static float GetWebMultiplier()
    {
        // The factor falls back to a neutral 1 when no downloader exists or when no config or
        // setting has arrived yet. Otherwise the server value is clamped to 0.5 to 2.
        if (WelrinorSingleton<ConfigDownloader>.HasInstance && WelrinorSingleton<ConfigDownloader>.Instance.config != null 
            && WelrinorSingleton<ConfigDownloader>.Instance.config.setting != null)
        {
            return Mathf.Clamp(WelrinorSingleton<ConfigDownloader>.Instance.config.setting.Adjust, 0.5f, 2f);
        }
        else
        {
            return 1f;
        }
    }

    static float GetCurrentGemsMultiplier()
    {
        var current = ItemManager.Gems;
        // Bands are checked from the highest down, so the first match wins; below 140 gems the
        // factor is 1.
        if (current >= 2000)
        {
            return 4f;
        }
        else if (current >= 1400)
        {
            return 3f;
        }
        else if (current >= 1000)
        {
            return 2.5f;
        }
        else if (current >= 600)
        {
            return 2f;
        }
        else if (current >= 400)
        {
            return 1.6f;
        }
        else if (current >= 250)
        {
            return 1.3f;
        }
        else if (current >= 140)
        {
            return 1.1f;
        }
        else
        {
            return 1;
        }
    }

    static float GetRichMultiplier()
    {
        // Without an analytics instance, or below 20 dollars spent, the method falls through to 1.
        if (WelrinorSingleton<LocalAnalytics>.HasInstance)
        {
            var dollarsInIap = WelrinorSingleton<LocalAnalytics>.Instance.GetDollarsInAppPurchase();

            if (dollarsInIap >= 500)
            {
                return 6;
            }
            else if (dollarsInIap >= 400)
            {
                return 5;
            }
            else if (dollarsInIap >= 300)
            {
                return 4;
            }
            else if (dollarsInIap >= 200)
            {
                return 3;
            }
            else if (dollarsInIap >= 100)
            {
                return 2.2f;
            }
            else if (dollarsInIap >= 80)
            {
                return 2f;
            }
            else if (dollarsInIap >= 60)
            {
                return 1.6f;
            }
            else if (dollarsInIap >= 40)
            {
                return 1.4f;
            }
            else if (dollarsInIap >= 20)
            {
                return 1.2f;
            }
        }
        return 1f;
    }

    public static BillingManager.Currency GetOrigRewardNumber(string productId) 
    {
        // Each id maps to a fixed reward, and some amounts reuse constants: GemSmall is 50 gold
        // through BASE_GOLD_VALUE, and several packs use FB_CONNECT_GIFT_VALUE, 25.
        switch (productId) 
        {
            case "GemSmall":
                return BillingManager.Currency.FromGold(BASE_GOLD_VALUE);
            case "GemMedium":
                return BillingManager.Currency.FromGold(250);
            case "GemLarge":
                return BillingManager.Currency.FromGold(520); 
            case "GemExtraLarge":
            	return BillingManager.Currency.FromGold(1060);
            case "GemExtraExtraLarge":
            	return BillingManager.Currency.FromGold(2800); 
            case "WelcomePack":
            	return BillingManager.Currency.FromBoost(2, 5, 5, 5);
            case "PremiumPack":
            	return BillingManager.Currency.FromBoost(5, FB_CONNECT_GIFT_VALUE, FB_CONNECT_GIFT_VALUE, FB_CONNECT_GIFT_VALUE);
            case "IndependencePack":
                return BillingManager.Currency.FromBoost(3, 11, 11, FB_CONNECT_GIFT_VALUE);
            case "ChristmasPack":
                return BillingManager.Currency.FromBoost(3, 10, 10, FB_CONNECT_GIFT_VALUE);

            // The level-up products return an empty reward without logging, unlike unknown ids
            // below.
            case "LevelUp1" :
            case "LevelUp2" :
            case "LevelUp5" :
                return BillingManager.Currency.Empty();//in-game
        }

        // Unknown ids are logged as errors and still return an empty reward instead of throwing.
        WelrinorLog.Error("Unknown product id: " + productId);
        return BillingManager.Currency.Empty();
    }

}
