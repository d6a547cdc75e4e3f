using System;
using System.Collections.Generic;

/// <summary>
/// The sales that run now: each has a type, a value (for IN_APP_BONUS, extra gems in percent) and
/// an end. The game defines none itself; a sale counts until it ends.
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

    public static readonly List<SaleInfo> Sales = new List<SaleInfo>();

    /// <summary>
    /// The active sale of this type with the largest value, or null when none runs.
    /// </summary>
    public static SaleInfo GetLargestSale(SaleInfo.Type type)
    {
        SaleInfo largest = null;
        foreach (SaleInfo info in Sales)
        {
            if (info.type == type && info.IsActive() && (largest == null || info.sale > largest.sale))
            {
                largest = info;
            }
        }
        return largest;
    }
}
