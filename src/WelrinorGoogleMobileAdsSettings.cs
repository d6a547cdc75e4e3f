/*
 * Holds Google Mobile Ads configuration as a ScriptableObject: app and unit ids for iOS and
 * Android, test devices, keywords and several boolean flags. Instance loads the asset named
 * WelrinorGoogleMobileAdSettings from any Resources folder on first use and caches it. When none
 * is found, it creates an unsaved in-memory instance whose ids are all empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class WelrinorGoogleMobileAdsSettings : ScriptableObject
{
    private static WelrinorGoogleMobileAdsSettings instance = null;
    private const string SettingPath = "WelrinorGoogleMobileAds/Setting/Resources";
    private const string SettingsAssetName = "WelrinorGoogleMobileAdSettings";
    private const string SettingsAssetExtension = ".asset";
    public bool IsTestSettinsOpened = false;
    public bool TagForChildDirectedTreatment = false;
    public bool IsKeywordsOpened = false;
    public string IOS_AppId = string.Empty;
    public string IOS_BannersUnitId = string.Empty;
    public string IOS_InterstisialsUnitId = string.Empty;
    public string IOS_RewardedVideoAdUnitId = string.Empty;

    public string Android_AppId = string.Empty;
    public string Android_BannersUnitId = string.Empty;
    public string Android_InterstisialsUnitId = string.Empty;
    public string Android_RewardedVideoAdUnitId = string.Empty;

    [SerializeField] public List<GMATestDevice> testDevices = new List<GMATestDevice>();

    public List<string> DefaultKeywords = new List<string>();


    public static WelrinorGoogleMobileAdsSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load(SettingsAssetName) as WelrinorGoogleMobileAdsSettings;

                if (instance == null)
                {
                    // If not found, autocreate the asset object.
                    instance = CreateInstance<WelrinorGoogleMobileAdsSettings>();
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Changes only the in-memory list; nothing here saves the asset.
    /// </summary>
    public void AddDevice(GMATestDevice p)
    {
        this.testDevices.Add(p);
    }

    public void RemoveDevice(GMATestDevice p)
    {
        this.testDevices.Remove(p);
    }

    /// <summary>
    /// Each of these getters returns the Android field; the iOS fields are stored but not read
    /// here.
    /// </summary>
    public string GetAppID()
    {
        return Android_AppId;
    }

    public string GetBannerID()
    {
        return Android_BannersUnitId;
    }

    public string GetInterstitialID()
    {
        return Android_InterstisialsUnitId;
    }

    public string GetRewardedVideoID()
    {
        return Android_RewardedVideoAdUnitId;
    }
}

/// <summary>
/// Serializable so that the testDevices list is stored inside the settings asset.
/// </summary>
[System.Serializable]
public class GMATestDevice
{
    public bool IsOpen = false;
    public string Name = "[New Test Device]";
    public string ID = "put your device id here";
}
