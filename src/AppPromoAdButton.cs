/*
 * Shows a cross-promotion button for another app once the player has reached a scene-dependent
 * unlock level. Start hides the button, asks AppInstallChecker for an app and downloads its
 * least-viewed icon. IconDownloaded then shows the button with that icon, records the view, and
 * prefetches the next icon and interstitial image. A click sends an analytics event, then opens
 * the store or a promo dialog, or plays a rewarded video when no app was found.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Welrinor;

public class AppPromoAdButton : CancelAutoPlayButton
{
    public Image img;
    public Animation anim;
    public bool directAppStore;
    private PromoApp myApp;
    public GameObject newGameFooter;
    private string iconUrl;

    /// <summary>
    /// This hides the base Awake with new, so base.Awake must be called explicitly. Missing
    /// references fall back to the Image on this object and to the Animation on the image's object.
    /// </summary>
    private new void Awake()
    {
        base.Awake();
        if (img == null)
            img = GetComponent<Image>();

        if (anim == null)
            anim = img.GetComponent<Animation>();
    }

    private int GetMinCrossPromoteLevel()
    {
        // The game scene and every other scene use separate unlock levels.
        if (SceneManager.GetActiveScene().buildIndex == Constants.Levels.GAME)
        {
            return UnlockManager.CrossPromoteLevelGame;
        }
        //All other: show at Level 16
        return UnlockManager.CrossPromoteLevelMap;
    }

    // Use this for initialization
    public void Start()
    {
        //turn off if not yet unlocked

        if (UnlockManager.Instance.MaxLevelUnlocked < GetMinCrossPromoteLevel())
        {
            gameObject.SetActive(false);
            return;
        }

        if (newGameFooter != null)
        {
            newGameFooter.SetActive(false);
        }
        myApp = WelrinorSingleton<AppInstallChecker>.Instance.GetAppToPromote();
        // The button stays hidden until IconDownloaded succeeds; with no app to promote it is
        // never shown.
        gameObject.SetActive(false);

        if (myApp != null)
        {
            DownloadPromoAppIcons(myApp);
        }
    }

    private void DownloadPromoAppIcons(PromoApp app)
    {
        this.myApp = app;
        if (newGameFooter != null)
        {
            newGameFooter.SetActive(true);
            if (newGameFooter.GetComponentInChildren<Text>() != null)
            {
                // The footer is labelled with one of three localized words chosen at random.
                newGameFooter.GetComponentInChildren<Text>().text = TextStrings.Get(WelrinorRandom.pickRandom<Google2u.Localization.rowIds>(
                                                                            Google2u.Localization.rowIds.ID_CUTE,
                                                                            Google2u.Localization.rowIds.ID_SWEET,
                                                                            Google2u.Localization.rowIds.ID_AWESOME));
            }
        }
        // This picks the least-viewed icon URL. An empty result skips the download, and the button
        // stays hidden.
        iconUrl = WelrinorSingleton<AppInstallChecker>.Instance.GetLowestViewed(app.iconUrls);
        if (!string.IsNullOrEmpty(iconUrl))
        {
            WelrinorSingleton<DownloadImage>.Instance.Download(iconUrl, IconDownloaded);
        }
    }

    void CacheOnFile(Texture2D icon)
    {
        // This is the callback for prefetch downloads. The texture is not used here, so it is
        // destroyed at once to free its memory.
        Destroy(icon);
    }

    private void IconDownloaded(Texture2D icon)
    {
        // this != null is Unity's destroyed-object check, since the download may finish after the
        // button is gone.
        if (icon != null && this != null)
        {
            gameObject.SetActive(true);
            img.sprite = WelrinorUILib.SpriteFromTexture2d(icon);
            if (anim != null)
            {
                anim.Play();
            }

            if (!string.IsNullOrEmpty(iconUrl))
            {
                WelrinorSingleton<AppInstallChecker>.Instance.Viewed(iconUrl);
            }

            // The URL is asked for again after Viewed has counted the shown icon, so the prefetch
            // can target a different URL from the one just displayed.
            var iconToCache = WelrinorSingleton<AppInstallChecker>.Instance.GetLowestViewed(myApp.iconUrls);
            if (!string.IsNullOrEmpty(iconToCache))
            {
                // Download icon
                WelrinorSingleton<DownloadImage>.Instance.DownloadValid(iconToCache, CacheOnFile);
            }
            var promoInterstitialToCache = WelrinorSingleton<AppInstallChecker>.Instance.GetLowestViewed(myApp.interstitialUrls);
            // Download ad for later impressions
            if (!string.IsNullOrEmpty(promoInterstitialToCache))
            {
                
                WelrinorSingleton<DownloadImage>.Instance.DownloadValid(promoInterstitialToCache, CacheOnFile);
            }
        }
    }

    protected override void OnClick()
    {
        base.OnClick();

        // The label separates the map from every other scene.
        WelrinorGoogleAnalytics.Instance.SendEventHit("Button",
                "WelrinorCrossPromo",
                SceneManager.GetActiveScene().buildIndex == Constants.Levels.MAP ? "MapCrossPromo" : "GameCrossPromo",
                -1);

        if (myApp != null)
        {
            //only Map will directly offer to open app store
            if (directAppStore && WelrinorGoogleAnalytics.Instance.GetMaxLevel() >= UnlockManager.DIRECT_APP_STORE_LEVEL)
            {
                WelrinorSingletonSafe<CrossPromoUI>.Instance.OpenApp(myApp);
            }
            else
            {
                //all other just show Promo Dialog
                WelrinorSingletonSafe<CrossPromoUI>.Instance.Show(myApp);
            }
        }
        else
        {
            //No promo app available - default to Rewarded Video for gold support
            WelrinorSingleton<AdvManager>.Instance.ShowRewardedVideo(null);
        }
    }
}
