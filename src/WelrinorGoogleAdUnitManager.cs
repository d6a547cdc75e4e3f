/*
 * Static wrapper around the Google Mobile Ads Unity plugin for one banner, one interstitial and
 * the shared rewarded-video singleton. Init must run first: it starts the SDK, reads the unit ids
 * from WelrinorGoogleMobileAdsSettings and hooks the rewarded-video events. The load, create,
 * destroy and show calls check _IsInited and otherwise log and return. SDK callbacks arrive in the
 * Handle* methods, which log and queue a private *Listner on WelrinorMainThreadDispatcher; that
 * listener updates the interstitial or rewarded ready flag and then raises the matching public
 * event. Show calls need the ready flag and clear it before showing, so a second show is refused
 * until the next load event.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using Welrinor;

public class WelrinorGoogleAdUnitManager : MonoBehaviour {

    /// <summary>
    /// Set by Init and read each time a banner view is built.
    /// </summary>
    public static string bannerUnitID;
    public static string interstitialUnitID;
    static private string rewardedVideoUnitID;
    /// <summary>
    /// Gates every load, create and show call; Init sets it only after all setup steps.
    /// </summary>
    static private bool _IsInited = false;
    /// <summary>
    /// True from a load event until the ad fails, opens, closes or is shown. AdvManager reads it to
    /// stamp the time a shown interstitial started.
    /// </summary>
    static private bool _IsInterstitialReady = false;
    static private bool _IsRewardedVideoReady = false;

    /// <summary>
    /// At most one banner view is kept; creating a new one destroys the old one first.
    /// </summary>
    static private BannerView bannerView;
    static private InterstitialAd interstitial;
    static private RewardBasedVideoAd rewardBasedVideo;

    /// <summary>
    /// Every event starts with an empty handler, so raising it with no subscribers does not throw a
    /// null reference.
    /// </summary>
    static public event Action OnInterstitialLoaded = () => { };
    static public event Action<int> OnInterstitialFailedLoading = (int a) => { };
    static public event Action OnInterstitialOpened = () => { };
    static public event Action OnInterstitialClosed = () => { };
    static public event Action OnInterstitialLeftApplication = () => { };

    static public event Action<string> OnAdInAppRequest = (string a) => { };
    /// <summary>
    /// Receives the reward type and the amount truncated to int.
    /// </summary>
    static public event Action<string, int> OnRewarded = (string a, int b) => { };
    static public event Action OnRewardedVideoAdClosed = () => {};
    static public event Action<int> OnRewardedVideoAdFailedToLoad = (int a) => { };
    static public event Action OnRewardedVideoAdLeftApplication = () => { };
    static public event Action OnRewardedVideoLoaded = () => {  };
    static public event Action OnRewardedVideoAdOpened = () => { };
    static public event Action OnRewardedVideoStarted = () => { };

    #region event listners
    
    private static void OnInterstitialLoadedListner()
    {
        _IsInterstitialReady = true;
        OnInterstitialLoaded();
    }

    /// <summary>
    /// The failure event always carries 0; the SDK's message is only printed by the handler.
    /// </summary>
    private static void OnInterstitialFailedLoadingListner()
    {
        _IsInterstitialReady = false;
        OnInterstitialFailedLoading(0);
    }

    private static void OnInterstitialOpenedListner()
    {
        _IsInterstitialReady = false;
        OnInterstitialOpened();
    }

    private static void OnInterstitialClosedListner()
    {
        _IsInterstitialReady = false;
        OnInterstitialClosed();
    }

    private static void OnInterstitialLeftApplicationListner()
    {
        OnInterstitialLeftApplication();
    }

    private static void OnAdInAppRequestListner(string itemId)
    {
        OnAdInAppRequest(itemId);
    }

    private static void OnRewardedVideoLoadedListner()
    {
        _IsRewardedVideoReady = true;
        OnRewardedVideoLoaded();
    }

    private static void OnRewardedVideoAdFailedToLoadListner()
    {
        _IsRewardedVideoReady = false;
        OnRewardedVideoAdFailedToLoad(0);
    }

    /// <summary>
    /// Every rewarded state change after loading clears the flag, so only a fresh load event
    /// re-enables ShowRewardedVideo.
    /// </summary>
    private static void OnRewardedVideoStartedListner()
    {
        _IsRewardedVideoReady = false;
        OnRewardedVideoStarted();
    }

    private static void OnRewardedVideoAdOpenedListner()
    {
        _IsRewardedVideoReady = false;
        OnRewardedVideoAdOpened();
    }

    private static void OnRewardedVideoAdClosedListner()
    {
        _IsRewardedVideoReady = false;
        OnRewardedVideoAdClosed();
    }

    private static void OnRewardedVideoAdLeftApplicationListner()
    {
        _IsRewardedVideoReady = false;
        OnRewardedVideoAdLeftApplication();
    }

    private static void OnRewardedListner(string itemId, int count)
    {
        _IsRewardedVideoReady = false;
        OnRewarded(itemId, count);
    }

    #endregion

    /// <summary>
    /// Lets callers drop a ready state without touching the ad object, so ShowInterstitialAd
    /// refuses until the next load event.
    /// </summary>
    static public void ResetInterstitialReady()
    {
        _IsInterstitialReady = false;
    }

    static public void Init()
    {
        // Starts the SDK with the app id before any ad object is built.
        MobileAds.Initialize(WelrinorGoogleMobileAdsSettings.Instance.GetAppID());

        bannerUnitID = WelrinorGoogleMobileAdsSettings.Instance.GetBannerID();
        interstitialUnitID = WelrinorGoogleMobileAdsSettings.Instance.GetInterstitialID();
        rewardedVideoUnitID = WelrinorGoogleMobileAdsSettings.Instance.GetRewardedVideoID();

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // On iOS, the SDK is told to pause the app while a full-screen ad covers it.
            MobileAds.SetiOSAppPauseOnBackground(true);
        }

        // Get singleton reward based video ad reference.
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        // Called when an ad request has successfully loaded.
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;

        // Called when a load fails; the handler logs the message and clears the ready flag.
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;

        // Called when an ad request opened the video overlay.
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;

        // Called when the ad started to play.
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;

        // Called when the user should be rewarded for watching a video.
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;

        // Called when the ad is closed.
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;

        // Called when the ad click caused the user to leave the application.
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

        // Set only after the setup steps above complete, so other calls stay refused if any of
        // them throws.
        _IsInited = true;
    }
    #region Interstisials

    /// <summary>
    /// Takes effect on the next LoadInterstitialAd, which builds the ad with this id.
    /// </summary>
    static public void SetInterstisialsUnitID(string id)
    {
        interstitialUnitID = id;
    }
    #endregion

    #region RewardedVideo

    /// <summary>
    /// Used by the next LoadRewardedVideo, which passes the id with its request.
    /// </summary>
    static public void SetRewardedVideoAdUnitID(string id)
    {
        rewardedVideoUnitID = id;
    }
    #endregion

    /// <summary>
    /// Builds a fresh request for each load: it registers every configured test device, sets
    /// child-directed tagging and adds every default keyword.
    /// </summary>
    static private AdRequest CreateAdRequest()
    {

        AdRequest.Builder builder = new AdRequest.Builder();
        if (WelrinorGoogleMobileAdsSettings.Instance.testDevices.Count > 0)
        {
            foreach (GMATestDevice device in WelrinorGoogleMobileAdsSettings.Instance.testDevices)
            {
                builder.AddTestDevice(device.ID);
            }
        }
        builder.TagForChildDirectedTreatment (WelrinorGoogleMobileAdsSettings.Instance.TagForChildDirectedTreatment);

        foreach (string keyword in WelrinorGoogleMobileAdsSettings.Instance.DefaultKeywords)
        {
            builder.AddKeyword(keyword);
        }
        return builder.Build();
    }

    #region Banners

    #region Banners EventHandler (C# interface for event handlers)
    
    /// <summary>
    /// Banner events are only printed; no flag or public event tracks banner state.
    /// </summary>
    static public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        print("HandleAdLoaded event received");
    }

    static public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: "
                            + args.Message);
    }

    static public void HandleOnAdOpened(object sender, EventArgs args)
    {
        print("HandleAdOpened event received");
    }

    static public void HandleOnAdClosed(object sender, EventArgs args)
    {
        print("HandleAdClosed event received");
    }

    static public void HandleOnAdLeavingApplication(object sender, EventArgs args)
    {
        print("HandleAdLeavingApplication event received");
    }
    #endregion

    #endregion

    #region Interstisials

    #region Interstisials EventHandler (C# interface for event handlers)

    /// <summary>
    /// The listener is not run inside the SDK callback. It is queued on the main-thread dispatcher,
    /// so the flag change and the public event happen later, from that queue.
    /// </summary>
    static public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        print("HandleInterstitialLoaded event received args : " + args);
        WelrinorSingleton<WelrinorMainThreadDispatcher>.Instance.Enqueue(OnInterstitialLoadedListner);
    }

    static public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
        WelrinorSingleton<WelrinorMainThreadDispatcher>.Instance.Enqueue(OnInterstitialFailedLoadingListner);
    }

    static public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        print("HandleInterstitialOpened event received");
        WelrinorSingleton<WelrinorMainThreadDispatcher>.Instance.Enqueue(OnInterstitialOpenedListner);
    }

    static public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        print("HandleInterstitialClosed event received");
        WelrinorSingleton<WelrinorMainThreadDispatcher>.Instance.Enqueue(OnInterstitialClosedListner);
    }
    
    static public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        print("HandleInterstitialLeftApplication event received");
        WelrinorSingleton<WelrinorMainThreadDispatcher>.Instance.Enqueue(OnInterstitialLeftApplicationListner);
    }
    #endregion

    #endregion

    #region RewardedVideo

    #region RewardedVideo EventHandler (C# interface for event handlers)

    static public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLoaded event received");
        WelrinorSingleton<WelrinorMainThreadDispatcher>.Instance.Enqueue(OnRewardedVideoLoadedListner);
    }

    static public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print(
            "HandleRewardBasedVideoFailedToLoad event received with message: "
                             + args.Message);
        WelrinorSingleton<WelrinorMainThreadDispatcher>.Instance.Enqueue(OnRewardedVideoAdFailedToLoadListner);
    }

    static public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoOpened event received");
        WelrinorSingleton<WelrinorMainThreadDispatcher>.Instance.Enqueue(OnRewardedVideoAdOpenedListner);
    }

    static public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoStarted event received");
        WelrinorSingleton<WelrinorMainThreadDispatcher>.Instance.Enqueue(OnRewardedVideoStartedListner);
    }

    static public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoClosed event received");
        WelrinorSingleton<WelrinorMainThreadDispatcher>.Instance.Enqueue(OnRewardedVideoAdClosedListner);
    }

    /// <summary>
    /// The Reward is read inside the queued action, and the amount is cast to int; for example, 2.9
    /// becomes 2.
    /// </summary>
    static public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        WelrinorSingleton<WelrinorMainThreadDispatcher>.Instance.Enqueue(() =>
        {
            string type = args.Type;
            double amount = args.Amount;
            print(
                "HandleRewardBasedVideoRewarded event received for "
                                + amount.ToString() + " " + type);
            OnRewardedListner(type, (int)amount);
        });
        
    }

    static public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLeftApplication event received");
        WelrinorSingleton<WelrinorMainThreadDispatcher>.Instance.Enqueue(OnRewardedVideoAdLeftApplicationListner);
    }

    #endregion

    #endregion

    #region Public functional (banners)

    /// <summary>
    /// Replaces any existing banner: the old view is destroyed, and a new one is built at the
    /// preset position, wired to the logging handlers and loaded at once.
    /// </summary>
    static public void CreateAdBanner (AdPosition pos, AdSize size) {
        if (!_IsInited)
        {
            Debug.LogWarning("CreateBannerAd shoudl be called only after Init function. Call ignored");
            return;
        }
        if (bannerView != null)
        {
            bannerView.Destroy();
        }

        bannerView = new BannerView(bannerUnitID, size, pos);

        bannerView.OnAdLoaded += HandleOnAdLoaded;
        bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        bannerView.OnAdOpening += HandleOnAdOpened;
        bannerView.OnAdClosed += HandleOnAdClosed;
        bannerView.OnAdLeavingApplication += HandleOnAdLeavingApplication;

        bannerView.LoadAd(CreateAdRequest());
    }

    /// <summary>
    /// Same as the preset-position overload, except that the banner is placed at the x, y
    /// coordinates.
    /// </summary>
    static public void CreateAdBanner(int x, int y, AdSize size)
    {
        if (!_IsInited)
        {
            Debug.LogWarning("CreateBannerAd shoudl be called only after Init function. Call ignored");
            return;
        }
        if (bannerView != null)
        {
            bannerView.Destroy();
        }

        bannerView = new BannerView(bannerUnitID, size, x, y);

        bannerView.OnAdLoaded += HandleOnAdLoaded;
        bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        bannerView.OnAdOpening += HandleOnAdOpened;
        bannerView.OnAdClosed += HandleOnAdClosed;
        bannerView.OnAdLeavingApplication += HandleOnAdLeavingApplication;

        bannerView.LoadAd(CreateAdRequest());
    }

    /// <summary>
    /// Destroys the current banner view if one was created.
    /// </summary>
    static public void DestroyBanner(int id)
    {
        if (!_IsInited)
        {
            Debug.LogWarning("DestroyCurrentBanner shoudl be called only after Init function. Call ignored");
            return;
        }
        if (bannerView != null)
        {
            bannerView.Destroy();
        }
    }
    #endregion

    #region Public functional  (interstisials)

    static public void LoadInterstitialAd()
    {
        if (!_IsInited)
        {
            Debug.LogWarning("LoadInterstitialAd shoudl be called only after Init function. Call ignored");
            return;
        }
        // A new InterstitialAd is built for every load. The previous one is destroyed first, and
        // the handlers are attached to the new object before it loads.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }

        interstitial = new InterstitialAd(interstitialUnitID);

        interstitial.OnAdLoaded += HandleInterstitialLoaded;
        interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
        interstitial.OnAdOpening += HandleInterstitialOpened;
        interstitial.OnAdClosed += HandleInterstitialClosed;
        interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;

        interstitial.LoadAd(CreateAdRequest());
    }

    /// <summary>
    /// The ready flag is cleared before showing, so a repeat call is refused until the next load
    /// event sets it again.
    /// </summary>
    static public void ShowInterstitialAd()
    {
        if (_IsInterstitialReady)
        {
            _IsInterstitialReady = false;
        }
        else
        {
            Debug.LogWarning("ShowInterstitialAd shoudl be called only what  Interstitial Ad is Ready ");
            return;
        }
        if (!_IsInited)
        {
            Debug.LogWarning("ShowInterstitialAd shoudl be called only after Init function. Call ignored");
            return;
        }

        interstitial.Show();
    }

    #endregion

    #region Public functional  (rewarded video)
    
    static public void LoadRewardedVideo()
    {
        if (!_IsInited)
        {
            Debug.LogWarning("LoadRewardedVideo shoudl be called only after Init function. Call ignored");
            return;
        }
        // Reuses the shared singleton whose handlers Init attached, and sends the current unit id
        // with each load request.
        rewardBasedVideo.LoadAd(CreateAdRequest(), rewardedVideoUnitID);
    }

    static public void ShowRewardedVideo()
    {
        // Follows the same one-shot rule as ShowInterstitialAd: one show per load event.
        if (_IsRewardedVideoReady)
        {
            _IsRewardedVideoReady = false;
        }
        else
        {
            Debug.LogWarning("ShowRewardedVideo shoudl be called only what  Interstitial Ad is Ready ");
            return;
        }
        if (!_IsInited)
        {
            Debug.LogWarning("ShowRewardedVideo shoudl be called only after Init function. Call ignored");
            return;
        }
      
        rewardBasedVideo.Show();
    }

    #endregion

    #region Public properties
    /// <summary>
    /// Read-only views of the static state, for callers such as AdvManager.
    /// </summary>
    static public bool IsInited
    {
        get { return _IsInited; }
    }

    static public string BannersUunitId
    {
        get { return bannerUnitID; }
    }

    static public string InterstisialUnitId
    {
        get { return interstitialUnitID; }
    }

    static public bool IsInterstitialReady
    {
        get { return _IsInterstitialReady; }
    }

    static public string RewardedVideoUnitId
    {
        get { return rewardedVideoUnitID; }
    }

    static public bool IsRewardedVideoReady
    {
        get { return _IsRewardedVideoReady; }
    }
    #endregion
}
