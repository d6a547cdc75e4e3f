/*
 * Boots the game from the first scene. Awake sets input and logging and initializes core
 * singletons, then Start loads level data and runs StartGameCoroutine. The coroutine shows a
 * loading overlay and loads the UI loader scene, then initializes the remaining singletons in
 * LoadData. After the game loader scene loads it initializes LoginManager, waits, and loads the
 * menu. The Loader object survives these loads and destroys itself once the home screen is
 * visible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Welrinor;
using Welrinor.Mogas;
using Welrinor.Mogas.API;

public class Loader : MonoBehaviour
{
    public WelrinorLog.LoggingLevel logging;

    public bool fresh;

    public bool forceAddDelay = true;

    /// <summary>
    /// ERROR and WARNING map to their Unity log types, and every other level falls back to Log.
    /// </summary>
    LogType GetUnityLogType()
    {
        if (logging == WelrinorLog.LoggingLevel.ERROR)
            return LogType.Error;
        else if (logging == WelrinorLog.LoggingLevel.WARNING)
            return LogType.Warning;
        return LogType.Log;
    }

    void Awake()
    {
        Input.multiTouchEnabled = false;
        // Keeps this object, and the coroutine started in Start, alive through the scene loads
        // below, which replace the current scene.
        DontDestroyOnLoad(gameObject);
        // Only messages of the mapped type get script-only stack traces.
        Application.SetStackTraceLogType(GetUnityLogType(), StackTraceLogType.ScriptOnly);

        WelrinorLog.SetLoggingLevel(logging);
        WelrinorLog.Info("Initializing: "+UnbiasedTime.Instance.name);
        WelrinorSingleton<WelrinorUpdateManager>.Instance.Initialize();
        WelrinorSingleton<LocalAnalytics>.Instance.Initialize();
        WelrinorSingleton<WelrinorSetting>.Instance.Initialize();
        WelrinorSingleton<WelrinorTween>.Instance.Initialize();
        WelrinorSingleton<WelrinorEventManager>.Instance.Initialize();
        WelrinorSingleton<WelrinorIdentifiers>.Instance.Initialize();
        WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.Initialize();
        WelrinorSingleton<PlayGiftManager>.Instance.Initialize();
        WelrinorSingleton<ViewPortRectManager>.Instance.Initialize();
        WelrinorSingleton<FacebookManager>.Instance.Initialize();
        WelrinorSingleton<WelrinorMainThreadDispatcher>.Instance.Initialize();

    }

    /// <summary>
    /// Uses the same IsNewFreshUser(100) test as the extra delay in StartGameCoroutine.
    /// </summary>
    public bool IsNewInstallation
    {
        get {
            return WelrinorSingleton<LocalAnalytics>.Instance.IsNewFreshUser(100);
        }
    }

    void Start()
    {
        Application.targetFrameRate = 60;
        WelrinorSingleton<LevelsConfigDownloader>.Instance.Initialize();
        GlobalData.LoadLevelData();

        WelrinorLog.Info("Initialize: "+AppsFlyerTrackerCallbacks.Instance.name);

        StartCoroutine(StartGameCoroutine());
    }


    /// <summary>
    /// Runs once, after the UI loader scene finishes loading. Call order is initialization order,
    /// so moving a line changes which managers already exist when the next one initializes.
    /// </summary>
    void LoadData()
    {
        WelrinorSingleton<Welrinor.Mogas.Mogas>.Instance.Initialize("YOUR_COGNITO_IDENTITY_POOL_ID", logging==WelrinorLog.LoggingLevel.DEBUG);
        WelrinorSingleton<WebCacher>.Instance.Initialize();
        WelrinorSingleton<InMemoryMap>.Instance.Initialize();
        WelrinorSingleton<DownloadImage>.Instance.Initialize();
        WelrinorSingleton<TwitterManager>.Instance.Initialize();
        WelrinorSingleton<MogasAPI>.Instance.Initialize();
        WelrinorSingleton<GameServiceManager>.Instance.Initialize();
        WelrinorSingleton<ScoreManager>.Instance.Initialize();
        WelrinorSingleton<AppInfoReader>.Instance.Initialize();
        WelrinorSingleton<LocalNotifications>.Instance.Initialize();
        WelrinorSingleton<BillingManager>.Instance.Initialize();
        WelrinorSingleton<ItemManager>.Instance.Initialize();
        CoinManager.Instance.Initialize();
        WelrinorSingleton<UnlockManager>.Instance.Initialize();
        WelrinorSingleton<BoostManager>.Instance.Initialize();
        WelrinorSingleton<SaleManager>.Instance.Initialize();
        WelrinorSingleton<BubbleThemeManager>.Instance.Initialize();
        WelrinorSingleton<AdminGiftChecker>.Instance.Initialize();
        WelrinorSingleton<WelrinorSocialRewarder>.Instance.Initialize();
        WelrinorSingleton<WelrinorQuestManager>.Instance.Initialize();
        WelrinorSingleton<WelrinorMapAchievementManager>.Instance.Initialize();
        WelrinorSingleton<AppInstallChecker>.Instance.Initialize();
        ImmersiveMode.Instance.EnableImmersiveMode();
        WelrinorSingleton<WelrinorPushManager>.Instance.Initialize();
        WelrinorSingleton<LevelUpMonitor>.Instance.Initialize();
        WelrinorSingleton<WelrinorIosRecorder>.Instance.Initialize();
        WelrinorSingleton<GiftSharingManager>.Instance.Initialize();
        WelrinorSingleton<AdvManager>.Instance.Initialize();
        WelrinorSingleton<WelrinorLoginReporter>.Instance.Initialize();
        AdWordsConversionTrackingIOS.AdwordsConversionTrackingInit("YOUR_CONVERSION_ID", "YOUR_CONVERSION_LABEL", "1.00", true);
    }

    IEnumerator StartGameCoroutine()
    {
        Debug.Log("StartGameCoroutine");
        WelrinorSingletonSafe<WelrinorLoading>.Instance.Show(showLayover:true);
        AsyncOperation loader = SceneManager.LoadSceneAsync(Constants.Levels.UILOADER);
        yield return new WaitUntil(() => loader.isDone);
        LoadData();

        AsyncOperation gameLoader = SceneManager.LoadSceneAsync(Constants.Levels.GAMELOADER);
        yield return new WaitUntil(() => gameLoader.isDone);
        // LoginManager starts only after the game loader scene and after every manager set up in
        // LoadData.
        WelrinorSingleton<LoginManager>.Instance.Initialize();

        yield return new WaitForSeconds(1f);
        // The total wait is 1 second, or 2 when forceAddDelay is set or the user counts as new.
        // With forceAddDelay left at its default of true, it is 2.
        if (forceAddDelay || WelrinorSingleton<LocalAnalytics>.Instance.IsNewFreshUser(100))
        {
            yield return new WaitForSeconds(1f);
        }

        AsyncOperation homeLoader = SceneManager.LoadSceneAsync(Constants.Levels.MENU);
        yield return new WaitUntil(() => homeLoader.isDone);

        // The menu scene must contain a HomeCanvas, or home is null and the next line throws. The
        // canvas stays hidden behind the overlay for half a second.
        HomeCanvas home = FindObjectOfType<HomeCanvas>();
        home.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);

        WelrinorSingletonSafe<WelrinorLoading>.Instance.Hide();

        home.gameObject.SetActive(true);

        // Waits one frame after showing the home canvas before destroying this persistent loader.
        yield return null;
        Destroy(gameObject);
    }
}
