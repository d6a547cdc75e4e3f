/*
 * Builds the menu scene: a HomeCanvas whose login menu holds the Play, sign-in and info buttons, a
 * menu-buttons tween, children carrying platform, orientation, service and ad components, a
 * sparkle with a short life, and stand-alone buttons for game services, screenshot sharing, the
 * gem shop and settings. Button listeners are wired here to HomeCanvas methods, and the two
 * sign-in buttons are also stored on HomeCanvas through Set by field name.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

namespace Example
{
    public static partial class Scenes
    {
        static void BuildMenu()
        {
            // nav: the home screen, its buttons wired as the inspector would, the menu buttons and the back key's quit.
            GameObject homeObj = new GameObject("HomeCanvas", typeof(CanvasGroup), typeof(HomeCanvas));
            HomeCanvas home = homeObj.GetComponent<HomeCanvas>();
            home.loginMenu = Child(homeObj, "LoginMenu", typeof(CanvasGroup)).GetComponent<CanvasGroup>();
            // Play keeps no stored reference; only its listener ties it to HomeCanvas.
            Child(home.loginMenu.gameObject, "PlayButton", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(home.Play);
            GameObject fbLogin = Child(home.loginMenu.gameObject, "FbLoginButton", typeof(Image), typeof(Button));
            fbLogin.GetComponent<Button>().onClick.AddListener(home.FbLogin);
            // The GameObject, not its Button, is what Set stores under FbLoginButton; fBInfoButton
            // below is stored the same way.
            Set(home, "FbLoginButton", fbLogin);
            GameObject fbInfo = Child(home.loginMenu.gameObject, "FbInfoButton", typeof(Image), typeof(Button));
            fbInfo.GetComponent<Button>().onClick.AddListener(home.ShowFbConnectInfo);
            Set(home, "fBInfoButton", fbInfo);
            Child(homeObj, "QuitGame", typeof(QuitGame));
            GameObject menuButtons = Child(homeObj, "MenuButtonsUI");
            // MenuButtonsUI is added to the parent after its Menu child exists, and its menu field
            // takes that child's TweenMe.
            menuButtons.AddComponent<MenuButtonsUI>().menu = Child(menuButtons, "Menu", typeof(TweenMe)).GetComponent<TweenMe>();
            // nav: the home screen's platform-, orientation-, service- and ad-bound pieces.
            Child(homeObj, "AndroidBadge", typeof(AndroidOnly));
            Child(homeObj, "IosBadge", typeof(IosOnly));
            Child(homeObj, "NonAndroidBadge", typeof(NonAndroidOnly));
            Child(homeObj, "NonIosBadge", typeof(NonIosOnly));
            // The two art children differ only in visibleOrientation, PORTRAIT here and LANDSCAPE
            // next.
            Child(homeObj, "PortraitArt", typeof(OrientationVisibility)).GetComponent<OrientationVisibility>().visibleOrientation = DeviceOrientationMonitor.Orientation.PORTRAIT;
            Child(homeObj, "LandscapeArt", typeof(OrientationVisibility)).GetComponent<OrientationVisibility>().visibleOrientation = DeviceOrientationMonitor.Orientation.LANDSCAPE;
            Child(homeObj, "FriendsBadge", typeof(MogasEnableOnly));
            Child(homeObj, "AdOffer", typeof(NoAdsObjectOnly));
            Child(homeObj, "Version", typeof(CanvasGroup), typeof(HideInEditor));
            SelfDestroy sparkle = Child(homeObj, "Sparkle", typeof(SelfDestroy)).GetComponent<SelfDestroy>();
            sparkle.life = 1f;
            // With a life of 1f, the sparkle uses the DEACTIVATE kill type.
            sparkle.killType = SelfDestroy.KillType.DEACTIVATE;
            // social: the game-service buttons and the screenshot share.
            new GameObject("LeaderboardButton", typeof(LeaderboardButton));
            new GameObject("AchievementsButton", typeof(AchievementsButton));
            new GameObject("ShareScreenshotButton", typeof(ShareScreenshotButton));
            GameObject photo = new GameObject("PhotoUI");
            Child(photo, "Tweener", typeof(TweenMe));
            // PhotoUI is added after its Tweener child exists, so GetComponentInChildren finds
            // that TweenMe for myTweener.
            photo.AddComponent<PhotoUI>().myTweener = photo.GetComponentInChildren<TweenMe>();
            // shop: the top bar's gem buttons that open the gem shop.
            new GameObject("BuyDiamondButton", typeof(Image), typeof(Button), typeof(BuyDiamondButton));
            // The gem shop and settings buttons both use PopupTypeButton and differ only in
            // myType, DIAMOND_SHOP here and SETTING below.
            new GameObject("GemShopButton", typeof(Image), typeof(Button), typeof(PopupTypeButton)).GetComponent<PopupTypeButton>().myType = PopupCanvas.PopupType.DIAMOND_SHOP;
            // nav: the settings button that opens the settings plane.
            new GameObject("SettingsButton", typeof(Image), typeof(Button), typeof(PopupTypeButton)).GetComponent<PopupTypeButton>().myType = PopupCanvas.PopupType.SETTING;
            BuildLocalizedLabels(); // themes: the home screen's localized labels
        }
    }
}
