/*
 * Converts between millisecond Unix timestamps and DateTime values, mostly in local time, and maps
 * a start timestamp to a day number within a seven-day span.
 */
using System;

namespace Spitfire
{
	public class CommonHelper
	{
		public CommonHelper ()
		{
		}

		/// <summary>
		/// Calculates the current day depending on the start date of the playoff.
		/// </summary>
		/// <returns>The current day, max is 7</returns>
		/// <param name="startDate">start timestamp in ms</param>
		public static int GetCurrentDay(long startDate) {
			// Both sides are local, so whole elapsed days are counted, clamped to 0–6 and shifted
			// to 1–7. For example, 3.5 days after the start gives 4, and a start in the future
			// gives 1.
			DateTime epoch = new System.DateTime (1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
			DateTime todayUtcDate = DateTime.Now.ToLocalTime ();
			DateTime startDateLocal = epoch.AddMilliseconds (startDate).ToLocalTime ();
			int day = (todayUtcDate - startDateLocal).Days;
			if (day < 0) {
				day = 0;
			} else if (day > 6) {
				day = 6;
			}
			return day + 1;
		}

		public static DateTime FromUnixTime(long timestamp)
		{
			// The epoch is shifted to local time, so this pair of methods works with local
			// DateTime values.
			var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToLocalTime();
			return epoch.AddMilliseconds(timestamp);
		}
		
		public static long ToUnixTime(DateTime date)
		{
			var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToLocalTime();
			return Convert.ToInt64((date - epoch).TotalMilliseconds);
		}

		public static DateTime TimestampInMilliSecondsToDateTime(long timestamp) {
			DateTime dt = new DateTime(1970, 1, 1);
			dt = dt.AddMilliseconds(timestamp);
			// Adds the UTC offset in force at that moment.
			dt = dt.Add(GetLocalOffset(dt));
			return dt;
		}

		public static long GetCurrentUnixTimeInMilliSeconds() {
			return (long)(DateTime.UtcNow.Subtract(new DateTime(1970,1,1))).TotalMilliseconds;
		}

		private static TimeSpan GetLocalOffset(DateTime d)
		{
			return TimeZone.CurrentTimeZone.GetUtcOffset(d);
		}
		
		private static DateTime GetStartDate(DateTime startDate)
		{
			return startDate.Add(GetLocalOffset(startDate));
		}
		
		private static DateTime GetEndDate(DateTime endDate)
		{
			return endDate.Add(GetLocalOffset(endDate));
		}
	}
}
