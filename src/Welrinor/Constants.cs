/*
 * Groups shared constants in nested classes. Levels holds integer values for the loading and play
 * stages. Analytics holds string and integer keys for purchase sources, notifications, currency,
 * social actions, custom dimensions, login methods and button clicks. Because they are consts,
 * callers receive the literal values at compile time instead of reading fields at runtime.
 */
using UnityEngine;

namespace Welrinor {
    public class Constants {
        /// <summary>
        /// Values are written out explicitly, 0 through 5 in declaration order, so reordering these
        /// lines changes no number. Each name must keep a distinct value for comparisons to tell
        /// the stages apart.
        /// </summary>
        public class Levels {
            public const int PRELOADER = 0;
            public const int UILOADER = 1;
            public const int GAMELOADER = 2;
            public const int MENU = 3;
            public const int MAP = 4;
            public const int GAME = 5;
        }

        public class Analytics {

            /// <summary>
            /// Labels naming where a purchase started. MAP_AD_POPUP_SALE extends MAP_AD_POPUP with
            /// a dotted suffix, so the two share a prefix.
            /// </summary>
            public class PurchaseSource {
                public const string BUY_DIALOG = "BuyDialog";
                public const string IN_APP_BUTTON = "InAppButton";
                public const string MAP_AD_POPUP = "MapAdPopup";
                public const string MAP_AD_POPUP_SALE = "MapAdPopup.Sale";
                public const string LEVELUP_BUTTON = "LevelUpButton";
                public const string SHOP = "Shop";
                public const string CONTINUE = "Continue";
                public const string BOOST = "Boost";
                public const string LIFE = "Life";
                public const string SALE_BUTTON = "SaleButton";
                public const string SPIN_WHEEL = "SpinWheel";
            }

            public class Notifications {
                public const string CATEGORY = "Notifications";
            }

            public class Currency {
                public const string GEMS = "Gems";
                public const string BOOST = "Boost";
                public const string ADD = "Added";
                public const string SPEND = "Spend";
            }

            public class Social {
                public const string SHARED = "Shared";
                public const string VIDEO = "Buy";
                public const string PHOTO = "Gifted";
                public const string GIFT = "Spend";
            }

            /// <summary>
            /// Integer slots 1 to 10 with no duplicates, but declaration order differs from numeric
            /// order: LEVEL_CONFIG_VERSION takes 10, while LEVEL_NUM and GEMS_COUNT, declared after
            /// it, take 8 and 9. With the current set, a new dimension needs an unused number, 11
            /// or higher.
            /// </summary>
            public class CustomDimensions {
                public const int ADVERTISTING_ID = 1;
                public const int DEVICE_ID = 2;
                public const int MOGAS_ID = 3;
                public const int GAME_SERVICE_ID = 4;
                public const int FB_ID = 5;
                public const int GAME_LANGUAGE = 6;
                public const int SESSION_COUNT = 7;
                public const int LEVEL_CONFIG_VERSION = 10;
                public const int LEVEL_NUM = 8;
                public const int GEMS_COUNT = 9;
            }

            public class Login {
                public const string CATEGORY = "Login";
                public const string DEFAULT = "Default";
                public const string FACEBOOK = "Facebook";
                public const string TWITTER = "Twitter";
                public const string GAME_CENTER = "GameCenter";
                public const string GOOGLE = "Google";
            }
            /// <summary>
            /// Buttons pairs a CATEGORY string with its labels, while MapButtons below names its
            /// shared string ACTION instead.
            /// </summary>
            public class Buttons {
                public const string CATEGORY = "Button";
                public const string RATE_ME = "Rate Me";
                public const string PLUS_ONE = "PlusOne";
                public const string FB_LOGIN = "FacebookLogin";
                public const string GUEST_LOGIN = "GuestLogin";
                public const string BUY_DIALOG = "BuyDialog";
                public const string THEME_CHARACTER_SELECTED = "ThemeCharacterSelected";
                public const string THEME_DRAGON_SELECTED = "ThemeDragonSelected";
                public const string CROSSPROMO = "WelrinorCrossPromo";
                public const string MAP_CROSSPROMO_BUTTON = "MapCrossPromo";
                public const string GAME_CROSSPROMO_BUTTON = "GameCrossPromo";
            }
            public class MapButtons {
                public const string ACTION = "MapButtonClicked";
                public const string MAP_QUEST_BUTTON = "MapQuest";
                public const string MAP_THEME_BUTTON = "MapTheme";
                public const string MAP_WHATSNEXT_BUTTON = "MapWhatsNext";
                public const string MAP_ADDFRIEND_BUTTON = "MapAddFriend";
                public const string MAP_SPINWHEEL_BUTTON = "MapSpinWheel";
                public const string MAP_LOCALGIFT_BUTTON = "MapLocalGift";
                public const string MAP_INAPPPRODUCT_BUTTON = "MapInAppProduct";
                public const string MAP_SALE_BUTTON = "MapSale";
                public const string MAP_REWARDEDVIDEO_BUTTON = "MapRewardedVideo";
            }
        }
    }
}
