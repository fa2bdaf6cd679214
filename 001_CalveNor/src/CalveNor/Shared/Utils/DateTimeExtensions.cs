using System;

namespace CalveNor.Shared
{
    internal static class DateTimeExtensions
    {
        internal static long ToMillisecondsSinceEpoch(this DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - DateTime.UnixEpoch).TotalMilliseconds;
        }

        /// <summary>
        /// A DateTime never set holds default(DateTime).
        /// </summary>
        internal static bool IsUnusedValue(this DateTime dateTime)
        {
            return dateTime == default;
        }

        /// <summary>
        /// Daily totals need no reset while the stored day is today (UTC).
        /// </summary>
        internal static bool IsDailyNoResetNeeded(this DateTime day)
        {
            return day.Date == DateTime.UtcNow.Date;
        }
    }
}
