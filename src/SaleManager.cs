using System;
using UnityEngine;
using Welrinor;

/// <summary>
/// The shop's in-app sale: the bonus percent added to gem purchases while a DailySale runs.
/// </summary>
public class SaleManager : WelrinorSingleton<SaleManager>
{
    private const string PP_LAST_VIEWED = "SaleLastViewed";

    public void Initialize()
    {
        DailySale.SaleInfo info = GetIAPSaleInfo();
        WelrinorLog.Info("SaleManager: IAP sale = " + (info == null ? "none" : info.sale + "% for " + info.TimeRemaining()));
    }

    public DailySale.SaleInfo GetIAPSaleInfo()
    {
        return DailySale.GetLargestSale(DailySale.SaleInfo.Type.IN_APP_BONUS);
    }

    /// <summary>
    /// Bonus percent on gem purchases, 0 without a sale.
    /// </summary>
    public int GetIAPSale()
    {
        DailySale.SaleInfo info = GetIAPSaleInfo();
        return info == null ? 0 : (int)info.sale;
    }

    public bool IsIAPSaleOn
    {
        get { return GetIAPSale() > 0; }
    }

    /// <summary>
    /// Records when the player last opened the shop during a sale.
    /// </summary>
    public void SaleViewed()
    {
        if (IsIAPSaleOn)
        {
            PlayerPrefs.SetString(PP_LAST_VIEWED, DateTime.Now.ToString("o"));
        }
    }
}

// Namespace imported by AdvManager and AdminGiftChecker.
namespace Welrinor.BuildConfig { }
