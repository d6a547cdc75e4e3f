/*
 * Shows a popup that promotes another app. The text is chosen by language, an interstitial image
 * is downloaded for the least-viewed of the app's image URLs and applied once it arrives, and a
 * click opens the app's store page. This component holds the downloaded texture and destroys it in
 * Clean, which runs both before a new image replaces it and after the close tween. Closing plays
 * the footer tween first and then the main panel tween.
 */
using System;
using Google2u;
using Welrinor;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;
using rowIds = Google2u.Localization.rowIds;

public class CrossPromoUI : WelrinorSingletonSafe<CrossPromoUI> {
    public PlaneTweener myTweener;
    public TweenMe FooterTweener;
    public WelrinorText titleText;
    public WelrinorText descriptionText;
    public WelrinorText myPromoText;
    public Image img;
    private Texture2D downloadedInterstitial;
    private int? loadViewTimeout;
    private PromoApp myApp;

    private void Awake() {
        base.Awake();
        // The panel starts hidden, so it appears only through Show.
        myTweener.gameObject.SetActive(false);
    }

    public void Show(PromoApp app) {
        myApp = app;
        // In English the app's own name and description are shown. Other languages get a localized
        // unlocked title, and the app name takes the description slot.
        if (TextStrings.Instance.IsEnglish()) {
            titleText.Set(app.name);
            descriptionText.Set(app.description);
        } else {
            titleText.Set(TextStrings.Get(rowIds.ID_UNLOCKED));
            descriptionText.Set(app.name);
        }

        myPromoText.Set(
            TextStrings.Get(WelrinorRandom.pickRandom(rowIds.ID_NEWAPP_1, rowIds.ID_NEWAPP_2))
        );

        // START THE INTERSTITIAL
        var interstitialUrl = AppInstallChecker.Instance.GetLowestViewed(app.interstitialUrls);
        // With no URL no download starts, and the image keeps its current sprite.
        if (!string.IsNullOrEmpty(interstitialUrl)) {
            DownloadImage.Instance.DownloadValid(
                interstitialUrl,
                (tex2D) => {
                    // The old texture is destroyed before the new one is stored, so only one
                    // downloaded texture is held at a time. The view is counted only once a
                    // download has actually succeeded.
                    Clean();
                    downloadedInterstitial = tex2D;
                    // Show Impression received
                    AppInstallChecker.Instance.Viewed(interstitialUrl);
                    img.overrideSprite = WelrinorUILib.SpriteFromTexture2d(tex2D);
                });
        }


        myTweener.Show();
    }

    public void Close() {
        // A destroyed Unity object compares false, so Close does nothing once the popup or its
        // tweener is gone.
        if (!this || !myTweener) {
            return;
        }

        FooterTweener.Close(CloseAll);
    }

    private void CloseAll() {
        myTweener.Close(Clean);
    }

    private void Clean() {
        // The `this` check lets Clean do nothing when it runs as a tween callback after this
        // component was destroyed.
        if (this && downloadedInterstitial) {
            img.overrideSprite = null;
            Destroy(downloadedInterstitial);
        }
    }

    private void OnDisable() {
        // Any tweens still running on this object are cancelled when it is disabled.
        LeanTween.cancel(gameObject);
    }

    private void ViewLoaded() {
        CancelTween();
        WelrinorLoading.Instance.Hide();
    }

    /// <summary>
    /// Builds a link of the form path?id=toApp&amp;referrer=…. The referrer is URL-encoded (%3D is
    /// '=', %26 is '&amp;') and carries fromApp as its campaign value.
    /// </summary>
    private string GetGoogleStoreUrl(string path, string toApp, string fromApp) {
        var url = $"{path}?id={toApp}&referrer=utm_source%3Dcalvolin%26utm_medium%3Dinappcross%26utm_campaign%3D{fromApp}";
        WelrinorLog.Info("Store Url = " + url);
        return url;
    }

    private void CancelTween() {
        if (loadViewTimeout != null) {
            LeanTween.cancel((int) loadViewTimeout);
        }
    }

    public void OpenApp(PromoApp toOpen) {
        if (toOpen == null) {
            return;
        }

        // Returns early when ShowEnableInternet reports true, so no store link is opened in that
        // case.
        if (BuyDialog.Instance.ShowEnableInternet()) {
            return;
        }

        // Fallback order: on Amazon builds whose app has an Amazon package, try the amzn scheme
        // and then the Amazon web page. Otherwise try the market scheme. If anything throws, open
        // the Play Store web page.
        try {
            // if it is Amazon deploy
            if (WelrinorLibSetting.IsAmazon() && !string.IsNullOrEmpty(toOpen.amazonPackage)) {
                try {
                    Application.OpenURL(
                        $"amzn://apps/android?p={toOpen.amazonPackage}");
                } catch (Exception) {
                    Application.OpenURL(
                        $"https://www.amazon.com/gp/mas/dl/android?{toOpen.amazonPackage}");
                }
            } else {
                Application.OpenURL(
                    GetGoogleStoreUrl("market://details", toOpen.package, Communicator.PACKAGE));
            }
        } catch (Exception) {
            Application.OpenURL(
                GetGoogleStoreUrl("https://play.google.com/store/apps/details", toOpen.package,
                    Communicator.PACKAGE));
        }
    }

    /// <summary>
    /// Button handler that opens the app last passed to Show, and does nothing before Show has been
    /// called.
    /// </summary>
    public void Click() {
        if (myApp != null) {
            OpenApp(myApp);
        }
    }
}
