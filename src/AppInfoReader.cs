/*
 * Decides whether the running iOS build is older than, equal to or newer than the version the App
 * Store reports, and offers a native update dialog when it is older. Initialize starts the check
 * only when the event manager reports the refresh key ready and the build version is neither empty
 * nor "0". The coroutine fetches the iTunes service URL, parses the reply into UniRateAppInfo,
 * sets iosVersion and, on a usable answer, pushes the next check twelve hours out. RefreshPause
 * reruns Initialize on each resume that LocalAnalytics does not treat as a continued session.
 */
using System;
using System.Collections;

using Google2u;

using Welrinor;

using UnityEngine;

/// <summary>
/// This script is in charge of checking AppStore
/// and Testflight versions information in order to control
/// the native pop-ups that notify players of updates
/// </summary>
public class AppInfoReader : WelrinorSingleton<AppInfoReader>
{
    private const string PP_KEY = "AppInfoReader.ReadInfo";
    private const float REFRESH_HOURS = 12;

    private const string IOS_UPDATE_URL_FORMAT = "itms-apps://itunes.apple.com/app/id{0}?mt=8";

    /// <summary>
    /// Read through GetIosVersionType. It stays NONE, the enum's default, until a check succeeds,
    /// and every check resets it to NONE first.
    /// </summary>
    private IosVersion iosVersion;

    public enum IosVersion
    {
        NONE,
        OLD,
        LATEST,
        FUTURE
    }

    public void Initialize()
    {
        Debug.Log("IOSNativeUtility.IsRunningTestFlightBeta = " + IOSNativeUtility.IsRunningTestFlightBeta);

        // Read AppStore information via iTunes WS
        if (WelrinorEventManager.Instance.IsReady(PP_KEY, true) 
            && !string.IsNullOrEmpty(UniRate.Instance.applicationVersion) 
            && UniRate.Instance.applicationVersion != "0")
        {
            // An unregistered key counts as ready through the true default, so the first launch
            // always checks. The key is registered only after a successful comparison.
            StartCoroutine(ReadAppStoreInfo());
        }
    }

    protected override void RefreshPause()
    {
        base.RefreshPause();
        if(!WelrinorSingleton<LocalAnalytics>.Instance.IsContinuedSession)
            Initialize();
    }

    public IosVersion GetIosVersionType()
    {
        return iosVersion;
    }

    private void ShowUpdatePopup(string releaseNotes)
    {
        // Show native pop-up
        IOSDialog.Create(TextStrings.Get(Localization.rowIds.ID_UPDATE_AVAILABLE_TITLE),
                         TextStrings.Get(Localization.rowIds.ID_UPDATE_AVAILABLE_DESC) + " " + releaseNotes,
                         TextStrings.Get(Localization.rowIds.ID_UPDATE_NOW),
                         TextStrings.Get(Localization.rowIds.ID_UPDATE_LATER)
                         ).OnComplete += delegate(IOSDialogResult res)
        {
            if (res == IOSDialogResult.YES)
            {
                RedirectToStore();
            }
            else
            {
                UpdateLater();
            }
        };
    }

    private void RedirectToStore()
    {
        // The same App Store id whose version was looked up.
        Application.OpenURL(string.Format(IOS_UPDATE_URL_FORMAT, UniRate.Instance.appStoreID));
    }

    private void UpdateLater()
    {
    }

    #region WEB_SERVICES
    private IEnumerator ReadAppStoreInfo()
    {
        WWW www = new WWW(UniRate.Instance.GetItunesServiceUrl());
        yield return www;

        UniRateAppInfo info = null;
        if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
        {
            info = new UniRateAppInfo(www.text);
        }
        
        try
        {
            iosVersion = IosVersion.NONE;

            // If the request failed, the reply was not valid app info, or parsing threw, the
            // refresh key is not reset, so the next qualifying Initialize checks again.
            if (info != null && info.validAppInfo)
            {
                var currentVer = new Version(UniRate.Instance.applicationVersion);
                var appStoreVer = new Version(info.version);

                WelrinorLog.Info("BuildV = " + currentVer + " , appstoreVer = " + appStoreVer);

                // System.Version compares part by part as numbers. Build 1.2.0 against store 1.10
                // gives 2 < 10 in the minor part, so the result is OLD and the dialog appears.
                if (currentVer.CompareTo(appStoreVer) > 0)
                {
                    WelrinorLog.Warn("Beta version = " + currentVer + " , public ver= " + appStoreVer);
                    iosVersion = IosVersion.FUTURE;
                }
                else if (currentVer.CompareTo(appStoreVer) == 0)
                {
                    iosVersion = IosVersion.LATEST;
                }
                else
                {
                    iosVersion = IosVersion.OLD;

                    ShowUpdatePopup(info.releaseNotes);
                }

                WelrinorEventManager.Instance.ResetRegisterEventHours(PP_KEY, AppInfoReader.REFRESH_HOURS);
            }
        }
        catch (Exception)
       {
            // A version string that System.Version cannot parse throws inside the try, and the
            // result stays NONE.
            iosVersion = IosVersion.NONE;
        }
    }
    #endregion WEB_SERVICES

    public bool IsBetaVersion()
    {
        return false;
    }

    public bool IsFutureVersion()
    {
        return false;
    }
}
