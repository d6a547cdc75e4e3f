using System;
using System.Collections.Generic;

/// <summary>
/// The day's sales. The shop runs an in-app bonus (extra gems, in percent) on weekends; each sale
/// ends at the next midnight. The list is rebuilt when the date changes.
/// </summary>
public static class DailySale
{
    public class SaleInfo
    {
        public enum Type
        {
            IN_APP_BONUS
        }

        public Type type;
        public float sale;
        public DateTime endsAt;

        public bool IsActive()
        {
            return DateTime.Now < endsAt;
        }

        public TimeSpan TimeRemaining()
        {
            return IsActive() ? endsAt - DateTime.Now : TimeSpan.Zero;
        }
    }

    // In-app bonus percent by day of week, Sunday first.
    private static readonly int[] IAP_BONUS_BY_DAY = { 50, 0, 0, 0, 0, 25, 50 };

    private static List<SaleInfo> sales = new List<SaleInfo>();
    private static DateTime salesDate = DateTime.MinValue;

    private static void Refresh()
    {
        DateTime today = DateTime.Today;
        if (today == salesDate)
        {
            return;
        }
        salesDate = today;
        sales.Clear();
        int bonus = IAP_BONUS_BY_DAY[(int)today.DayOfWeek];
        if (bonus > 0)
        {
            sales.Add(new SaleInfo { type = SaleInfo.Type.IN_APP_BONUS, sale = bonus, endsAt = today.AddDays(1) });
        }
    }

    /// <summary>
    /// The active sale of this type with the largest value, or null when none runs.
    /// </summary>
    public static SaleInfo GetLargestSale(SaleInfo.Type type)
    {
        Refresh();
        SaleInfo largest = null;
        foreach (SaleInfo info in sales)
        {
            if (info.type == type && info.IsActive() && (largest == null || info.sale > largest.sale))
            {
                largest = info;
            }
        }
        return largest;
    }
}
