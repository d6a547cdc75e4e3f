/*
 * Decides whether a gift listed in the downloaded config is meant for this install, and hands it
 * out through a confirmation dialog when asked. Check scans config.toAward for the first gift that
 * matches one of this device's identifiers and is neither used nor expired, sets MyGiftAvailable
 * and raises Checked. Check runs on Initialize, on every ConfigUpdated and on resumes that are not
 * continued sessions. AwardGiftIfAny repeats the same scan to pick the gift, unless a decline
 * snoozed gifts for an hour. Redeemed ids are kept as a JSON list in ObscuredPrefs, so later scans
 * skip a redeemed gift.
 */
using Welrinor.BuildConfig;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Google2u;
using Newtonsoft.Json;
using SA.Analytics.Google;
using SA.Common.Pattern;
using UnityEngine;
using Welrinor;
using Welrinor.Mogas;

public class AdminGiftChecker : WelrinorSingleton<AdminGiftChecker>
{
    /// <summary>
    /// ObscuredPrefs key under which the ids of redeemed gifts are stored as a JSON array.
    /// </summary>
    private const string PP_GIFT_ID_USED = "AdminGiftChecker.AdminGiftUsed";
    /// <summary>
    /// InMemoryMap key holding the UTC time until which AwardGiftIfAny holds off after the gift
    /// dialog is closed without OK.
    /// </summary>
    private const string PP_KEY = "AdminGiftChecker.GiftSilenced";

    /// <summary>
    /// Ids of redeemed gifts; ReadList replaces this whole list with the stored one.
    /// </summary>
    private List<string> giftUsed = new List<string>();

    /// <summary>
    /// True only while the last Check found a matching, unused, unexpired gift; it is cleared on
    /// redemption.
    /// </summary>
    public bool MyGiftAvailable;

    /// <summary>
    /// Starts as an empty delegate so Check can raise it with no subscribers.
    /// </summary>
    public static Action Checked = () => { };

    public void Initialize()
    {
        // Removing before adding keeps a single subscription even if Initialize runs more than
        // once.
        ConfigDownloader.ConfigUpdated -= Check; ConfigDownloader.ConfigUpdated += Check;

        var key = PP_GIFT_ID_USED;
        // On first launch this stores the empty list, so ReadList always has JSON to parse.
        if (!ObscuredPrefs.HasKey(key))
        {
            SaveList();
        }
        ReadList();

        Check();
    }

    protected override void RefreshPause()
    {
        base.RefreshPause();
        // Gifts are re-evaluated on resume because expiry depends on time, except when the session
        // counts as continued.
        if (!LocalAnalytics.Instance.IsContinuedSession)
        {
            Check();
        }
    }

    public void Check()
    {
        // Reset first, so a stale true cannot survive when toAward is null or no gift matches.
        MyGiftAvailable = false;
        if (ConfigDownloader.Instance.config.toAward != null)
        {
            foreach (var gift in ConfigDownloader.Instance.config.toAward)
            {
                WelrinorLog.Dbg("Downloaded gift: " + gift.ToString());
                if (IsItMine(gift) && IsValidGift(gift))
                {
                    WelrinorLog.Warn("I have a personal gift from admin");
                    MyGiftAvailable = true;
                    break;
                }
            }
        }

        // Raised whether or not a gift was found, so listeners can react to both outcomes.
        Checked();
    }

    public bool AwardGiftIfAny()
    {
        // The DateTime.MinValue default means no snooze was ever set, so the time test passes.
        // After a decline, the test fails until an hour later.
        if (MyGiftAvailable && InMemoryMap.Instance.Get<DateTime>(PP_KEY, DateTime.MinValue) < UnbiasedTime.Instance.UtcNow())
        {
            AwardGift();
            return true;
        }
        return false;
    }

    private void AwardGift()
    {
        // Uses the same matching rule as Check, so the gift awarded is the first one Check would
        // have found.
        foreach (var gift in ConfigDownloader.Instance.config.toAward)
        {
            if (IsItMine(gift) && IsValidGift(gift))
            {
                AwardGift(gift);
                break;
            }
        }
    }

    private void AwardGift(AdminGift gift)
    {
        // Only gifts with a message are acted on. With an empty message nothing is shown or
        // recorded, and the gift stays available.
        if (!string.IsNullOrEmpty(gift.Message))
        {
            //Show Popup...
            WelrinorDialogUI dlg = WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(gift.Message, gift.Title,
                new string[] { TextStrings.Get(Google2u.Localization.rowIds.ID_OK) }, true, SpriteLoader.Instance.others.adminGift);
                       dlg.Closed += (string buttonText) =>
                {
                    // The dialog offers only OK; any other close result counts as declining.
                    if (buttonText == TextStrings.Get(Google2u.Localization.rowIds.ID_OK))
                    {
                        if (gift.AwardCoins != 0)
                        {
                            GiftManager.Instance.AddGems(gift.AwardCoins, ReasonLabel.AdminGift);
                        }

                        if (gift.UnlockTillLevel > 0)
                        {
                            ScoreManager.Instance.CheckLevelsAreUnlocked(gift.UnlockTillLevel);
                        }

                        // The id is recorded and saved before Check runs again, so this gift now
                        // fails IsValidGift and Check moves on to any further gift for this
                        // player.
                        giftUsed.Add(gift.Id);
                        SaveList();
                        MyGiftAvailable = false;

                        Manager.Client.SendEventHit("AdminGift", "Redeemed", gift.Id, -1);
                        Check();
                    }
                    else
                    {
                        // Declining snoozes AwardGiftIfAny for one hour on the unbiased clock; the
                        // gift itself stays unredeemed.
                        InMemoryMap.Instance.Set(PP_KEY, UnbiasedTime.Instance.UtcNow().AddHours(1d));
                    }
                };
        }
    }

    private bool IsItMine(AdminGift gift)
    {
        // A match on any one of four identifiers is enough. Empty fields in the gift are skipped,
        // so a blank id never counts as a match.
        if (!string.IsNullOrEmpty(gift.DeviceId) && gift.DeviceId.Equals(WelrinorIdentifiers.Instance.DeviceId))
        {
            return true;
        }

        if (!string.IsNullOrEmpty(gift.AdvertiserId) && gift.AdvertiserId.Equals(WelrinorIdentifiers.Instance.WelrinorAdvertiserId))
        {
            return true;
        }

        // The player and Mogas checks run only when those services exist and report an id.
        if (!string.IsNullOrEmpty(gift.PlayerId) && 
            UM_GameServiceManager.HasInstance && 
            UM_GameServiceManager.Instance.Player != null && 
            gift.PlayerId == UM_GameServiceManager.Instance.Player.PlayerId)
        {
            return true;
        }

        if (!string.IsNullOrEmpty(gift.MogasId) &&
            Welrinor.Mogas.Mogas.HasInstance &&
            gift.MogasId == Welrinor.Mogas.Mogas.Instance.UserId)
        {
            return true;
        }

        return false;
    }

    private bool IsValidGift(AdminGift gift)
    {
        if (giftUsed.Contains(gift.Id))
        {
            WelrinorLog.Warn("Already used this gift: " + gift.Id);
            return false;
        }

        // Expiry is tested against the device clock (DateTime.UtcNow), while the snooze uses
        // UnbiasedTime.
        if (gift.ExpiryUtc < DateTime.UtcNow)
        {
            WelrinorLog.Warn("Gift is expired: " + gift.Id);
            return false;
        }

        return true;
    }

    private void SaveList()
    {
        var key = PP_GIFT_ID_USED;
        var jsonList = JsonConvert.SerializeObject(giftUsed);
        ObscuredPrefs.SetString(key, jsonList);
    }

    private void ReadList()
    {
        var key = PP_GIFT_ID_USED;
        // Initialize seeds the key before calling this, so the stored string is at least an empty
        // JSON list.
        giftUsed = JsonConvert.DeserializeObject<List<string>>(ObscuredPrefs.GetString(key));
    }
}
