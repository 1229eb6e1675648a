/*
 * Converts between Unix epoch milliseconds and DateTime; ToDateTimeFromUnix adds the current time
 * zone's offset to the UTC result to give local wall time.
 */
using System;

namespace Fenlera
{
    public static class DateTimeExtensions
    {
        public static DateTime ToDateTimeFromUnix( this long unixTime )
        {
            // The epoch has DateTimeKind.Unspecified, so the result is Unspecified too although it
            // holds UTC; 86400000 ms lands one day after the epoch.
            DateTime dateTimeRefUTC = new System.DateTime(1970, 1, 1, 0, 0, 0);
            DateTime dateTimeUTC = dateTimeRefUTC.AddMilliseconds(unixTime);

            // The offset comes from the current time zone, including any daylight saving it
            // reports for this value.
            TimeSpan utcOffset = dateTimeUTC.GetUtcOffset();
            return dateTimeUTC.Add(utcOffset);
        }

        public static DateTime ToDateTimeFromUnixUtc( this long unixTime )
        {
            DateTime dateTimeRefUTC = new System.DateTime(1970, 1, 1, 0, 0, 0);
            return dateTimeRefUTC.AddMilliseconds(unixTime);
        }

        /// <summary>
        /// Returns milliseconds, as the readers take them; a local date is converted to UTC first.
        /// </summary>
        public static long ToUnixTime( this DateTime date )
        {
            DateTime unixReference = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // ToUniversalTime treats an Unspecified date as local, and Convert.ToInt64 rounds the
            // fractional milliseconds to the nearest whole number.
            return Convert.ToInt64((date.ToUniversalTime() - unixReference).TotalMilliseconds);
        }

        public static TimeSpan GetUtcOffset( this DateTime utcDateTime )
        {
            return TimeZone.CurrentTimeZone.GetUtcOffset(utcDateTime);
        }
    }
}
