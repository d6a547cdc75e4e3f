/*
 * Holds the game's fixed identifiers (package names, link text, ad unit and conversion ids,
 * aspect-ratio bounds, icon names) and builds the localized strings for notifications, sharing,
 * rating prompts, invites and score boasts. Each cached text getter works in the same order.
 * CheckLanguage runs first and discards all four cached arrays if TextStrings reports a different
 * language code than last time. The getter then builds its array from TextStrings on first use and
 * returns a random entry through WelrinorRandom; the notification texts instead return the whole
 * shuffled array. Boast and chasing messages are not cached: non-English players get one localized
 * row, English players a random hard-coded line ending in GAME_LINK.
 */
using UnityEngine;
using rowIds = Google2u.Localization.rowIds;
using Welrinor;

public class Communicator {
    public const string DEFAULT_CHINESE_CODE = "ZH-CN";

    public const string IOS_APP_ID = "<IOS_APP_ID>";
    public const string MOGAS_IDENTITY = "<COGNITO_IDENTITY_POOL_ID>";
    public const string GAME_NAME = "Space Cats Pop";
    public const string WEBSITE_LINK = "spacecatspop.example";
    public const string OOGA_LINK = "link.example/scp";
    /// <summary>
    /// Const concatenation is folded at compile time, so WEBSITE_URI stays a const and always
    /// equals WEBSITE_LINK with the http scheme in front.
    /// </summary>
    public const string WEBSITE_URI = "http://" + WEBSITE_LINK;
    public const string PACKAGE_NAME = "com.calvolin.SpaceCatsPop";
    public const string PACKAGE_NAME_AMAZON = "com.calvolin.SpaceCatsPop";
    public const string PACKAGE_NAME_UNDERGROUND = "com.calvolin.SpaceCatsPop.underground";
    public const string BUNDLE_ID = "com.calvolin.SpaceCatsPop";
    public const string IOS_URL_SCHEME = "spacecatspop";
    public const string LEVEL_CONFIG_FOLDER_PATH = "https://data.example/spacecatspop/gameconfig/";

    public const string MY_GOOGLE_DEV_URL = "market://search?q=pub:CalvoLin";
    /// <summary>
    /// Unlike the consts around it, this is a writable static field, so any code can change its
    /// value at runtime.
    /// </summary>
    public static bool HAS_TWO_AMAZON_APPS = false;
    public static string[] MY_IOS_APPS = new string[]{
        "babywitch",
        "babychocolateland",
        "babypetrescue",
        "veggieparty",
        "bubbleblossom",
        "bubbleshooterwitch",
        "bubblebirdspop",
        "gummypop",
        "bubblefarmer",
        "bubblefrozenmania",
        "frozenbubblemania",
        "spacecatspop",
        "bubblebabies",
        "pandabubblepop",
        "cookiecheescake",
        "witchpop",
        "slotsbluediamond"
    };

    /// <summary>
    /// Resolves the package name for the current build. IsAmazonUnderground is checked first and
    /// wins if true; only when it is false does IsAmazon select PACKAGE_NAME_AMAZON, and anything
    /// else falls back to PACKAGE_NAME. PACKAGE_NAME_AMAZON and PACKAGE_NAME hold the same text, so
    /// with these values only the Underground branch returns a different name.
    /// </summary>
    public static string PACKAGE {
        get {
            if (WelrinorLibSetting.IsAmazonUnderground()) {
                return PACKAGE_NAME_UNDERGROUND;
            } else if (WelrinorLibSetting.IsAmazon()) {
                return PACKAGE_NAME_AMAZON;
            } else {
                return PACKAGE_NAME;
            }
        }
    }

    /// <summary>
    /// Maps a Facebook app id to a short game key by exact, case-sensitive string match. Any id not
    /// listed returns string.Empty, and so does null, because a null string matches no case in a C#
    /// switch. An empty result therefore means the id is unknown.
    /// </summary>
    public static string GetMogasGameIdFromFbGameId(string fbGameId) {
        switch (fbGameId) {
        case "<FB_APP_ID_BABY_PET_RESCUE>":
            return "BabyPetRescue";
        case "<FB_APP_ID_BABY_WITCH>":
            return "BabyWitch";
        case "<FB_APP_ID_VEGGIE_PARTY>":
            return "VeggieParty";
        case "<FB_APP_ID_BUBBLE_BLOSSOM>":
            return "BubbleBlossom";
        case "<FB_APP_ID_BABY_BUBBLE_BIRD>":
            return "BabyBubbleBird";
        case "<FB_APP_ID_BUBBLE_SHOOTER_WITCH>":
            return "BubbleShooterWitch";
        case "<FB_APP_ID_BUBBLE_BIRDS_POP>":
            return "BubbleBirdsPop";
        case "<FB_APP_ID_GUMMY_POP>":
            return "GummyPop";
        case "<FB_APP_ID_BUBBLE_FARMER>":
            return "BubbleFarmer";
        case "<FB_APP_ID_BUBBLE_FROZEN_MANIA>":
            return "BubbleFrozenMania";
        case "<FB_APP_ID_SPACE_CATS_POP>":
            return "SpaceCatsPop";
        }
        return string.Empty;
    }


    /// <summary>
    /// Every share, boast and chasing message links through this property, so changing what it
    /// returns changes the link in all of them.
    /// </summary>
    private static string GAME_LINK {
        get { return OOGA_LINK; }
    }

    /// <summary>
    /// Per-language caches that the text getters below build lazily. Null means the array must be
    /// rebuilt from TextStrings on its next use, and only CheckLanguage sets them back to null.
    /// </summary>
    private static string[] missYouText;
    private static string[] sharingText;
    private static string[] rateMeText;
    private static string[] inviteFacebook;
    /// <summary>
    /// Language code seen on the previous CheckLanguage call. Because it starts as null, the first
    /// call resets the caches unless the current code is itself null.
    /// </summary>
    private static string lastLanguage = null;

    private static string[] myPromoPics = {
		"https://s3.amazonaws.com/spacecatspop.example/ref/interstitials/1.png",
		"https://s3.amazonaws.com/spacecatspop.example/ref/interstitials/2.png",
		"https://s3.amazonaws.com/spacecatspop.example/ref/interstitials/3.png",
		"https://s3.amazonaws.com/spacecatspop.example/ref/interstitials/4.png"
	};

    public static string GetMyPromoPicPath() {
        return WelrinorRandom.pickRandom(myPromoPics);
    }

    /// <summary>
    /// Must run before each cached getter tests its field for null. If the language changed since
    /// the last call, all four arrays are set to null so they are rebuilt in the new language;
    /// otherwise they are left alone. For example, moving from another code to DEFAULT_CHINESE_CODE
    /// makes the next RateMeDialog call rebuild rateMeText from the Chinese rows. lastLanguage is
    /// updated in both cases.
    /// </summary>
    private static void CheckLanguage() {
        if (lastLanguage != TextStrings.Instance.LanguageCode) {
            missYouText = null;
            sharingText = null;
            rateMeText = null;
            inviteFacebook = null;
        }
        lastLanguage = TextStrings.Instance.LanguageCode;
    }

    /// <summary>
    /// Builds the ten ID_NOTI_MSG rows once per language and returns the whole array rather than a
    /// single entry.
    /// </summary>
    public static string[] GetMissYouNotificationText() {
        CheckLanguage();
        if (missYouText == null) {
            missYouText = new string[]{
                TextStrings.Get(rowIds.ID_NOTI_MSG_1),
                TextStrings.Get(rowIds.ID_NOTI_MSG_2),
                TextStrings.Get(rowIds.ID_NOTI_MSG_3),
                TextStrings.Get(rowIds.ID_NOTI_MSG_4),
                TextStrings.Get(rowIds.ID_NOTI_MSG_5),
                TextStrings.Get(rowIds.ID_NOTI_MSG_6),
                TextStrings.Get(rowIds.ID_NOTI_MSG_7),
                TextStrings.Get(rowIds.ID_NOTI_MSG_8),
                TextStrings.Get(rowIds.ID_NOTI_MSG_9),
                TextStrings.Get(rowIds.ID_NOTI_MSG_10),
            };
        }
        // Shuffle runs on the cached array, and callers receive that same array. Any element a
        // caller changes therefore stays in the cache until CheckLanguage clears it.
        missYouText.Shuffle();
        return missYouText;
    }

    /// <summary>
    /// Each of the fifteen ID_SHARE_TEXT rows is formatted with GAME_NAME when the cache is built,
    /// so the game name is baked into the cached strings. The pick then returns one of them with no
    /// link attached.
    /// </summary>
    public static string GetSharingTextWithoutLink() {
        CheckLanguage();
        if (sharingText == null) {
            sharingText = new string[]{
                TextStrings.GetFmt(rowIds.ID_SHARE_TEXT_1, GAME_NAME),
                TextStrings.GetFmt(rowIds.ID_SHARE_TEXT_2, GAME_NAME),
                TextStrings.GetFmt(rowIds.ID_SHARE_TEXT_3, GAME_NAME),
                TextStrings.GetFmt(rowIds.ID_SHARE_TEXT_4, GAME_NAME),
                TextStrings.GetFmt(rowIds.ID_SHARE_TEXT_5, GAME_NAME),
                TextStrings.GetFmt(rowIds.ID_SHARE_TEXT_6, GAME_NAME),
                TextStrings.GetFmt(rowIds.ID_SHARE_TEXT_7, GAME_NAME),
                TextStrings.GetFmt(rowIds.ID_SHARE_TEXT_8, GAME_NAME),
                TextStrings.GetFmt(rowIds.ID_SHARE_TEXT_9, GAME_NAME),
                TextStrings.GetFmt(rowIds.ID_SHARE_TEXT_10, GAME_NAME),
                TextStrings.GetFmt(rowIds.ID_SHARE_TEXT_11, GAME_NAME),
                TextStrings.GetFmt(rowIds.ID_SHARE_TEXT_12, GAME_NAME),
                TextStrings.GetFmt(rowIds.ID_SHARE_TEXT_13, GAME_NAME),
                TextStrings.GetFmt(rowIds.ID_SHARE_TEXT_14, GAME_NAME),
                TextStrings.GetFmt(rowIds.ID_SHARE_TEXT_15, GAME_NAME),
            };
        }
        return WelrinorRandom.pickRandom(sharingText);
    }

    /// <summary>
    /// Appends one space and GAME_LINK to a random share line, so a line "X" becomes "X " followed
    /// by the link; each call may pick a different line.
    /// </summary>
    public static string GetSharingText() {
        return GetSharingTextWithoutLink() + " " + GAME_LINK;
    }

    /// <summary>
    /// Same cache-then-pick pattern, over the seven ID_RATE_TEXT rows.
    /// </summary>
    public static string RateMeDialog() {
        CheckLanguage();
        if (rateMeText == null) {
            rateMeText = new string[]{
                TextStrings.Get(rowIds.ID_RATE_TEXT_1),
                TextStrings.Get(rowIds.ID_RATE_TEXT_2),
                TextStrings.Get(rowIds.ID_RATE_TEXT_3),
                TextStrings.Get(rowIds.ID_RATE_TEXT_4),
                TextStrings.Get(rowIds.ID_RATE_TEXT_5),
                TextStrings.Get(rowIds.ID_RATE_TEXT_6),
                TextStrings.Get(rowIds.ID_RATE_TEXT_7),
            };
        }
        return WelrinorRandom.pickRandom(rateMeText);
    }

    /// <summary>
    /// Same pattern over eight rows: ID_PLAY_FRIENDS plus the seven ID_INVITE_FRIENDS_TEXT rows,
    /// all part of the random pick.
    /// </summary>
    public static string FbInviteDialog() {
        CheckLanguage();
        if (inviteFacebook == null) {
            inviteFacebook = new string[]{
                TextStrings.Get(rowIds.ID_PLAY_FRIENDS),
                TextStrings.Get(rowIds.ID_INVITE_FRIENDS_TEXT_1),
                TextStrings.Get(rowIds.ID_INVITE_FRIENDS_TEXT_2),
                TextStrings.Get(rowIds.ID_INVITE_FRIENDS_TEXT_3),
                TextStrings.Get(rowIds.ID_INVITE_FRIENDS_TEXT_4),
                TextStrings.Get(rowIds.ID_INVITE_FRIENDS_TEXT_5),
                TextStrings.Get(rowIds.ID_INVITE_FRIENDS_TEXT_6),
                TextStrings.Get(rowIds.ID_INVITE_FRIENDS_TEXT_7),
            };
        }
        return WelrinorRandom.pickRandom(inviteFacebook);
    }

    /// <summary>
    /// Not cached. For any non-English language it returns the single localized ID_BOO_TEXT row,
    /// with no link added here. For English it picks one of five hard-coded lines, each already
    /// ending in " - " and GAME_LINK.
    /// </summary>
    public static string GetBooMessage() {
        if (!TextStrings.Instance.IsEnglish()) {
            return TextStrings.Get(rowIds.ID_BOO_TEXT);
        }
        return WelrinorRandom.pickRandom(
            "Ha ha, I beat your score buddy! - " + GAME_LINK,
            "I am the best, you cannot beat me! - " + GAME_LINK,
            "Dare to catch me if you can? I am the king! - " + GAME_LINK,
            "You think you can beat me? - " + GAME_LINK,
            "I just beat you in this game, buddy! - " + GAME_LINK
        );
    }

    public static string GetBooMessage(int level) {
        if (!TextStrings.Instance.IsEnglish()) {
            return TextStrings.GetFmt(rowIds.ID_BOO_LEVEL_TEXT, level);
        }
        return WelrinorRandom.pickRandom(GetBooMessage(),
                                    WelrinorRandom.pickRandom(
                                        string.Format("Ha ha, I beat your score in level {0} - {1}", level, GAME_LINK),
                                        string.Format("Who's the boss now? I beat your score in level {0} - {1}", level, GAME_LINK),
                                        string.Format("Catch me if you can? I am leading in level {0} - {2}", level, GAME_NAME, GAME_LINK)
                                    )
                                  );
    }

    /// <summary>
    /// Mirrors GetBooMessage() with the ID_CHASING_TEXT row and three English lines; here the link
    /// is inserted through string.Format placeholder {0}.
    /// </summary>
    public static string GetChasingMessage() {
        if (!TextStrings.Instance.IsEnglish()) {
            return TextStrings.Get(rowIds.ID_CHASING_TEXT);
        }
        return WelrinorRandom.pickRandom(
                   string.Format("Ha ha, I beat you score buddy - {0} !!!", GAME_LINK),
                   string.Format("I am the best, you cannot beat me - {0}", GAME_LINK),
                   string.Format("Dare to catch me if you can? I am the king - {0}", GAME_LINK)
               );
    }

    /// <summary>
    /// Same structure as GetBooMessage(int), but the generic candidate comes from
    /// GetChasingMessage() and the non-English row is ID_CHASING_LEVEL_TEXT. The three English
    /// level lines match the boast ones.
    /// </summary>
    public static string GetChasingMessage(int level) {
        if (!TextStrings.Instance.IsEnglish()) {
            return TextStrings.GetFmt(rowIds.ID_CHASING_LEVEL_TEXT, level);
        }
        return WelrinorRandom.pickRandom(GetChasingMessage(),
                                    WelrinorRandom.pickRandom(
                                        string.Format("Ha ha, I beat your score in level {0} - {1}", level, GAME_LINK),
                                        string.Format("Who's the boss now? I beat your score in level {0} - {1}", level, GAME_LINK),
                                        string.Format("Catch me if you can? I am leading in level {0} - {2}", level, GAME_NAME, GAME_LINK)
                                    )
                                  );
    }

    public class AdwordsConversion {
        public const string IosConversionId = "<ADWORDS_IOS_CONVERSION_ID>";
        public const string IosAppOpenLabel = "<ADWORDS_IOS_APP_OPEN_LABEL>";
        public const string IosInAppLabel = "<ADWORDS_IOS_IN_APP_LABEL>";
    }

    /// <summary>
    /// Ios and Android expose the same three member names, so code that selects a platform class
    /// can read Interstitial, RewardedVideo and InterstitialChartboost the same way.
    /// </summary>
    public class AdmobUnits {
        public class Ios {
            public const string Interstitial = "<ADMOB_IOS_INTERSTITIAL_UNIT_ID>";
            public const string RewardedVideo = "<ADMOB_IOS_REWARDED_VIDEO_UNIT_ID>";
            public const string InterstitialChartboost = "<ADMOB_IOS_INTERSTITIAL_CHARTBOOST_UNIT_ID>";
        }
        public class Android {
            public const string Interstitial = "<ADMOB_ANDROID_INTERSTITIAL_UNIT_ID>";
            public const string RewardedVideo = "<ADMOB_ANDROID_REWARDED_VIDEO_UNIT_ID>";
            public const string InterstitialChartboost = "<ADMOB_ANDROID_INTERSTITIAL_CHARTBOOST_UNIT_ID>";
        }
    }

    /// <summary>
    /// The MIN and MAX bounds (1.3 to 1.78) enclose the CANVAS_SCALOR pair (1.3333 to 1.7778),
    /// leaving a small margin on each side of the canvas range.
    /// </summary>
    public class SupportedAspectRatio {
        public const float MIN_ASPECT_RATIO = 1.3f;
        public const float MAX_ASPECT_RATIO = 1.78f;
        public const float CANVAS_SCALOR_MIN_AR = 1.3333f;
        public const float CANVAS_SCALOR_MAX_AR = 1.7778f;
    }

    public class GameIcons {
        public const string Android = "Assets/GameIcons/gameicon-android.png";
        public const string Underground = "Assets/GameIcons/gameicon-underground.png";
    }

    /// <summary>
    /// Plain names with no path or extension, unlike the GameIcons entries, which are full asset
    /// paths ending in .png.
    /// </summary>
    public class AndroidNotificationIcons {
        public const string CURRENCY_ICON = "currency";
        public const string LIFE_ICON = "life";
        public const string SPIN_WHEEL_ICON = "spinwheel";
        public const string DEFAULT_ICON = "gameicon";
        public const string PUFFY_ICON = "puffy";
    }
}
