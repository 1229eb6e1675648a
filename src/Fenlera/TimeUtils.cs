using System;

namespace Fenlera
{
    public static class TimeUtils
    {
        /// <summary>
        /// True when the time of day of date lies strictly between start and end; a window whose
        /// end is before its start runs over midnight (23:00 to 07:00).
        /// </summary>
        public static bool IsTimeBetweenTwoTimes(DateTime date, TimeSpan start, TimeSpan end)
        {
            TimeSpan time = date.TimeOfDay;
            if (start <= end)
            {
                return time > start && time < end;
            }
            return time > start || time < end;
        }
    }
}
