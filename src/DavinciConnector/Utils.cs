/*
 * Static helpers for checking server errors, getting epoch milliseconds in local or UTC time, and
 * reading the current zone's UTC offset.
 */
using System;

namespace DavinciConnector {

    public class Utils {

        public static bool IsServerError(Error error, string errorMessage) {
            // Returns false for null or for any non-server error; the message must match exactly,
            // including case.
            return error != null && error is ServerError && ((ServerError)error).ServerMessage.Equals(errorMessage);
        }

        public static long GetLocalEpochTimestamp() {
            DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local);
            // Local clock time minus local midnight of 1 January 1970, so the result differs from
            // GetEpochTimestamp by the UTC offset.
            return (long)(DateTime.Now - epochStart).TotalMilliseconds;
        }

        public static long GetEpochTimestamp() {
            DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return (long)(DateTime.UtcNow - epochStart).TotalMilliseconds;
        }

        public static TimeSpan GetUtcOffset(DateTime utcDateTime) {
            return TimeZone.CurrentTimeZone.GetUtcOffset(utcDateTime);
        }
    }
}
