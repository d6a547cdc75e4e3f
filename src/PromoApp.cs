/*
 * Describes one promoted app as listed in the downloaded config: ids for each store, image URLs, a
 * weight for the random pick and a per-device install status. Its copy constructor builds the
 * entries that AppInstallChecker keeps in canPromote.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

using Welrinor;
using SA.IOSNative.StoreKit;

[Serializable]
public class PromoApp
{
    public enum Status
    {
        NONE,
        NOT_INSTALLED,
        INSTALLED
    }

    public PromoApp()
    {
        iconUrls = new List<string>();
        interstitialUrls = new List<string>();
        rankOrder = 0;
        status = PromoApp.Status.NONE;
    }

    //generator
    public PromoApp(PromoApp copy, string baseUrl) : this()
    {
        // Copies every field except status, which stays NONE from the default constructor, and
        // prefixes each image path with baseUrl, so icon.png with baseUrl B becomes B followed by
        // icon.png. Both URL lists of the copied app must be non-null.
        name = copy.name;
        description = copy.description;
        package = copy.package;
        iosId = copy.iosId;
        amazonPackage = copy.amazonPackage;
        iosUrl = copy.iosUrl;
        rankOrder = copy.rankOrder;
        weightage = copy.weightage;
        foreach (string url in copy.iconUrls)
        {
            iconUrls.Add(baseUrl + url);
        }
        foreach (string url in copy.interstitialUrls)
        {
            interstitialUrls.Add(baseUrl + url);
        }
    }

    public string name { get; set; }
    public string description { get; set; }
    public string package { get; set; }
    public string iosId { get; set; }
    public string amazonPackage { get; set; }
    public string iosUrl { get; set; }
    public List<string> iconUrls { get; set; }
    public List<string> interstitialUrls { get; set; }
    public int rankOrder { get; set; }
    public int weightage { get; set; }
    public PromoApp.Status status { get; set; }

    //debug
    public override string ToString()
    {
        return WelrinorJsonConvert.Serialize(this);
    }
}
