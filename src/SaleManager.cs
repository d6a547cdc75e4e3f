using System;
using UnityEngine;
using Welrinor;

/// <summary>
/// The shop's in-app sale: the bonus percent added to gem purchases while a DailySale runs.
/// </summary>
public class SaleManager : WelrinorSingleton<SaleManager>
{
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
    /// Called as the shop opens; only logged, nothing keeps when a sale was seen.
    /// </summary>
    public void SaleViewed()
    {
        if (IsIAPSaleOn)
        {
            WelrinorLog.Info("SaleManager: sale viewed");
        }
    }
}
