/*
 * Works out which of the configured promo apps are not installed on this device and picks one of
 * them, by weight, to promote. Update walks the config list frame by frame and checks one app with
 * status NONE at a time. Android checks are asynchronous and finish in OnPackageCheckResult, while
 * iOS and other platforms set the status at once. Apps found not installed are copied into
 * canPromote, and when the scan completes GetAppToPromote picks and caches a choice and prefetches
 * its least-viewed images. Per-URL view counts are kept in obscured prefs, and Viewed drops the
 * cached choice.
 */
using System;
using System.Collections.Generic;
using Welrinor;
using UnityEngine;
using SA.IOSNative.System;
using SA.Common.Pattern;
using SA.Common.Models;
using CodeStage.AntiCheat.ObscuredTypes;

public class AppInstallChecker : WelrinorSingleton<AppInstallChecker>
{
    /// <summary>
    /// Obscured-prefs key under which Save stores the view counts as JSON and Initialize reads them
    /// back.
    /// </summary>
    string PP_KEY = "AppInstallChecker.ViewCount";
    Dictionary<string, int> viewCount = new Dictionary<string, int>();

    /// <summary>
    /// Cached result of GetAppToPromote; null means the next call recomputes it.
    /// </summary>
    PromoApp toPromoteNext;

    /// <summary>
    /// True while an Android package query is pending, so Check sends no second query until
    /// OnPackageCheckResult clears it.
    /// </summary>
    bool isChecking;

    List<PromoApp> EMPTY_LIST = new List<PromoApp>();

    /// <summary>
    /// Set once Update finds no app left to check; UpdatePromoApps clears it to start a new scan.
    /// </summary>
    public bool AllChecked = false;

    public List<PromoApp> toPromote
    {
        get
        {
            // Falls back to a shared empty list, so callers can iterate without a null check
            // before any config has arrived.
            if (ConfigDownloader.HasInstance &&
                ConfigDownloader.Instance.config != null &&
                ConfigDownloader.Instance.config.toPromote != null)
                return ConfigDownloader.Instance.config.toPromote;
            return EMPTY_LIST;
        }
    }

    public void Initialize()
    {
        viewCount = WelrinorJsonConvert.DeserializeObscuredPrefs<Dictionary<string, int>>(PP_KEY);

        // Falls back to an empty map when deserializing yields null, so the lookups below never
        // see null.
        if (viewCount == null)
        {
            viewCount = new Dictionary<string, int>();
        }
    }

    int GetViewCount(string url)
    {
        if (viewCount.ContainsKey(url))
        {
            return viewCount[url];
        }

        return 0;
    }

    /// <summary>
    /// Returns the URL with the smallest view count, or null for a null or empty list. The strict
    /// comparison keeps the earlier URL on ties, so counts a:2, b:1, c:1 give b.
    /// </summary>
    public string GetLowestViewed(List<string> urls)
    {
        if (urls == null || urls.Count == 0)
        {
            return null;            
        }
        string ret = urls[0];
        foreach (string url in urls)
        {
            if (GetViewCount(ret) > GetViewCount(url))
            {
                ret = url;
            }
        }
        return ret;
    }

    /// <summary>
    /// Counts one view of the URL in memory only; the count reaches prefs on the next Save.
    /// </summary>
    public  void Viewed(string url)
    {
        if (!viewCount.ContainsKey(url))
        {
            viewCount[url] = 0;
        }
        viewCount[url]++;
        toPromoteNext = null; // 다음 프로모션 갱신
    }

    protected override void Save()
    {
        base.Save();

        ObscuredPrefs.SetString(PP_KEY, WelrinorJsonConvert.Serialize(viewCount));
    }

    /// <summary>
    /// Overrides base
    /// </summary>
    protected override void RefreshPause()
    {
        base.RefreshPause();

        Initialize();
    }

    /// <summary>
    /// Copies of the not-installed apps with image URLs prefixed by the config's PromoAppDir; the
    /// weighted pick draws only from this list.
    /// </summary>
    public List<PromoApp> canPromote = new List<PromoApp>();
    private void AddtoCanPromote(PromoApp orig)
    {
        canPromote.Add(new PromoApp(orig, ConfigDownloader.Instance.config.PromoAppDir));
    }

    /// <summary>
    /// Matches by iosId and package rather than by reference, because the entries here are copies
    /// and never the config objects themselves.
    /// </summary>
    private bool CanPromoteContains(PromoApp orig)
    {
        foreach (PromoApp p in canPromote)
        {
            if (p.iosId == orig.iosId && p.package == orig.package)
            {
                return true;
            }
        }
        return false;
    }

    void OnPackageCheckResult(AN_PackageCheckResult result)
    {
        // Unity's equality reports a destroyed component as null, so a result that arrives after
        // destruction is dropped.
        if(this == null)
        {
            return;
        }

        UpdateStatusAndroid(result.packageName, result.IsSucceeded);

        isChecking = false;
    }

    /// <summary>
    /// Marks the first config app whose store-specific package equals the reported name; a failed
    /// check counts as not installed.
    /// </summary>
    void UpdateStatusAndroid(string packageName, bool isInstalled)
    {
        foreach (PromoApp p in toPromote)
        {
            if (GetPackage(p) == packageName)
            {
                p.status = isInstalled ? PromoApp.Status.INSTALLED : PromoApp.Status.NOT_INSTALLED;
                return;
            }
        }
        WelrinorLog.Error("Package not found: " + packageName);
    }

    string GetPackage(PromoApp p)
    {
        // Amazon builds identify apps by amazonPackage instead of package.
        if (WelrinorLibSetting.IsAmazon())
        {
            return p.amazonPackage;
        }
        return p.package;
    }

    bool IsValidApp(PromoApp p)
    {
        if (p == null)
        {
            return false;
        }

        // An app with no package for this store is skipped by Update on every platform, iOS
        // included.
        return !string.IsNullOrEmpty(GetPackage(p));
    }

    /// <summary>
    /// Not-installed apps are added to canPromote once. The first app still in NONE gets Check and
    /// ends this frame's pass, so apps are checked one at a time and the scan moves on once that
    /// app's status changes.
    /// </summary>
    void Update()
    {
        if (AllChecked || toPromote == null)
            return;

        foreach (PromoApp p in toPromote)
        {
            if (IsValidApp(p))
            {
                if (p.status == PromoApp.Status.NOT_INSTALLED && !CanPromoteContains(p))
                {
                    AddtoCanPromote(p);
                }
                else
                {
                    if (p.status == PromoApp.Status.NONE)
                    {
                        Check(p);
                        return;
                    }
                }
            }
        }
        // Reached only when no valid app is still in NONE, so the weighted choice is made after
        // every app has been checked.
        AllChecked = true;
        GetAppToPromote();
    }

    void Start()
    {
        // Removing before adding keeps a repeated Start from subscribing twice.
        ConfigDownloader.ConfigUpdated -=  UpdatePromoApps;
        ConfigDownloader.ConfigUpdated +=  UpdatePromoApps;

        AndroidNativeUtility.OnPackageCheckResult -= OnPackageCheckResult;
        AndroidNativeUtility.OnPackageCheckResult += OnPackageCheckResult;

        WelrinorLog.Info("Initialize: " + AndroidNativeUtility.Instance.name);
    }

    protected override void AppIsQuiting()
    {
        base.AppIsQuiting();

        ConfigDownloader.ConfigUpdated -= UpdatePromoApps;
        AndroidNativeUtility.OnPackageCheckResult -= OnPackageCheckResult;
    }

    public void UpdatePromoApps()
    {
        // canPromote is not cleared, so a rescan only adds apps that are not already in it.
        AllChecked = false;
    }

    public PromoApp GetAppToPromote()
    {
        if (toPromoteNext == null)
        {
            toPromoteNext = CalculateNextAppToPromote();
        }
        return toPromoteNext;
    }

    private PromoApp CalculateNextAppToPromote()
    {
        if (canPromote == null || canPromote.Count == 0)
        {
            return null;
        }
        int total = 0;
        foreach (PromoApp app in canPromote)  // 총 웨이트 합산
        {
            total += app.weightage;
        }

        // The first app whose running remainder drops below zero is taken, so each app gets as many
        // of the total's values as its weight. If all weights are 0, one app is picked at random.
        int rndm = UnityEngine.Random.Range(0, total);
        // With weights 3 and 1 the total is 4 and rndm is 0 to 3. Values 0, 1 and 2 drop below
        // zero at the first app, which is 3 chances in 4. The value 3 reaches 0 after the first
        // app and -1 at the second.
        foreach (PromoApp app in canPromote)  // 남은가중치 만큼 순환
        {
            rndm -= app.weightage;
            if (rndm < 0)  // 남은가중치가 0 미만이면
            {
                return CacheApp(app);
            }            
        }
        // Reached only when no remainder drops below zero.
        return CacheApp(WelrinorRandom.pickRandom(canPromote));
    }

    private PromoApp CacheApp(PromoApp app)
    {
        if (app != null)
        {
            // Prefetches the least-viewed icon and interstitial image into the download cache;
            // CacheOnly ignores the texture.
            DownloadImage.Instance.Download(GetLowestViewed(app.iconUrls), CacheOnly, false);
            DownloadImage.Instance.Download(GetLowestViewed(app.interstitialUrls), CacheOnly, false);
        }
        return app;
    }

    void CacheOnly(Texture2D tex)
    {
    }

    private void Check(PromoApp app)
    {
        // Does nothing while an Android query is pending, which leaves the app in NONE so Update
        // tries it again on a later frame.
        if (!isChecking && app != null)
        {
            if (Application.platform == UnityEngine.RuntimePlatform.Android)
            {
                string package_name = GetPackage(app);

                // An app whose package equals Communicator.PACKAGE is marked installed without a
                // native query.
                if (package_name == Communicator.PACKAGE)
                {
                    app.status = PromoApp.Status.INSTALLED;
                    return;
                }

                if (!string.IsNullOrEmpty(package_name) && AndroidNativeUtility.HasInstance)
                {
                    Debug.Log("CheckIsPackageInstalled: " + package_name);
                    isChecking = true;
                    AndroidNativeUtility.Instance.CheckIsPackageInstalled(package_name);
                }
            }
            else if (Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
            {
                // A fixed iOS id is treated as installed without a URL check.
                if (app.iosId == "1242707648")
                {
                    app.status = PromoApp.Status.INSTALLED;
                    return;
                }

                if (!string.IsNullOrEmpty(app.iosUrl))
                {
                    app.status = SharedApplication.CheckUrl(app.iosUrl) ? PromoApp.Status.INSTALLED : PromoApp.Status.NOT_INSTALLED;
                }
                else
                {
                    // With no URL scheme to check, the app counts as not installed.
                    app.status = PromoApp.Status.NOT_INSTALLED;
                }
            }
            else
            {
                // On any other platform, such as the editor, every app counts as not installed, so
                // all valid apps become candidates.
                app.status = PromoApp.Status.NOT_INSTALLED;
            }
        }
    }
}
