/*
 * Compares dates against TimeManager.serverTime, converting UTC values to local time first. It
 * also writes and parses dates in one fixed invariant-culture pattern, so the text round-trips
 * whatever the device locale.
 */
using System;
using System.Globalization;

namespace Pelteto
{
    /// <summary>
    /// Date checks against the server's clock (TimeManager), and dates as stored strings.
    /// </summary>
    public static class DateTimeUtil
    {
        const string storedFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// Only Utc-kind values are converted; Local and Unspecified values are compared as they
        /// are.
        /// </summary>
        static DateTime toLocal(DateTime time)
        {
            return time.Kind == DateTimeKind.Utc ? time.ToLocalTime() : time;
        }

        static public bool isToDay(DateTime time)
        {
            return toLocal(time).Date == TimeManager.serverTime.Date;
        }

        static public bool isPassedMoreADay(DateTime time)
        {
            return isPassedMoreTime(time, TimeSpan.FromDays(1));
        }

        /// <summary>
        /// An extension method on DateTime. The comparison is inclusive, so exactly 24 hours counts
        /// as passed for isPassedMoreADay.
        /// </summary>
        static public bool isPassedMoreTime(this DateTime time, TimeSpan term)
        {
            return TimeManager.serverTime - toLocal(time) >= term;
        }

        static public bool isExpired(DateTime expireTime)
        {
            // An expiry equal to the server time already counts as expired.
            return toLocal(expireTime) <= TimeManager.serverTime;
        }

        /// <summary>
        /// The server gives no end as the last representable year.
        /// </summary>
        static public bool isInfinite(DateTime expireTime)
        {
            // Only the year is compared, so any moment in the last representable year counts as
            // infinite.
            return expireTime.Year >= DateTime.MaxValue.Year;
        }

        static public string toString(DateTime time)
        {
            return time.ToString(storedFormat, CultureInfo.InvariantCulture);
        }

        static public DateTime toDateTime(string text)
        {
            // ParseExact throws a FormatException for any text that does not match the stored
            // pattern exactly.
            return DateTime.ParseExact(text, storedFormat, CultureInfo.InvariantCulture);
        }
    }
}
