using System;

/// <summary>
/// The day's sale, worked out from the date on the game's clock (UnbiasedTime): on Saturdays and
/// Sundays an IN_APP_BONUS sale (extra gems in percent) runs until the day ends; other days have
/// none.
/// </summary>
public static class DailySale
{
    public const float WEEKEND_IN_APP_BONUS = 25;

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
            return UnbiasedTime.Instance.Now() < endsAt;
        }

        public TimeSpan TimeRemaining()
        {
            return IsActive() ? endsAt - UnbiasedTime.Instance.Now() : TimeSpan.Zero;
        }
    }

    /// <summary>
    /// The day's sale of this type, or null when none runs today.
    /// </summary>
    public static SaleInfo GetLargestSale(SaleInfo.Type type)
    {
        DateTime now = UnbiasedTime.Instance.Now();
        if (type != SaleInfo.Type.IN_APP_BONUS || (now.DayOfWeek != DayOfWeek.Saturday && now.DayOfWeek != DayOfWeek.Sunday))
        {
            return null;
        }
        return new SaleInfo { type = type, sale = WEEKEND_IN_APP_BONUS, endsAt = now.Date.AddDays(1) };
    }
}
