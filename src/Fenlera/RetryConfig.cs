using UnityEngine;
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace Fenlera
{
    public class RetryConfig
    {
        public enum RetryType
        {
            Custom,
            Recurring
        }

        private RetryType? m_type;
        /// <summary>
        /// Both PlayerPrefs entries are derived from Key: the last attempt time under Key, and the
        /// attempt count under Key + "Interval".
        /// </summary>
        [JsonProperty("Key")]
        private string m_key;
        [JsonProperty("Type")]
        private string m_typeStr;
        [JsonProperty("Intervals")]
        private TimeSpanConfig[] m_intervals;
        [JsonProperty("MaxRetries")]
        private int m_maxRetries;

        public bool IsTimeToRetry()
        {
            switch (Type)
            {
                // defines a list of intervals
                case RetryType.Custom:
                    return IsTimeToRetryLimited();
                // recurring interval, defines a single interval that repeats for maxRetries
                case RetryType.Recurring:
                    return IsTimeToRetryRecurring();
            }

            return false;
        }

        private RetryType Type
        {
            get
            {
                if (m_type == null)
                {
                    // A missing or unknown Type falls back to Custom.
                    m_type = EnumHelper.EnumFromString<RetryType>(m_typeStr, RetryType.Custom);
                }

                return m_type.Value;
            }
        }

        /// <summary>
        /// The stored index selects which interval to wait. Once the index passes the last
        /// interval, retries stop.
        /// </summary>
        bool IsTimeToRetryLimited()
        {
            int interval = GetIntervalIndex();

            // first time exceed
            if (interval == -1)
                return true;

            // intervals have been exceed
            if (interval < 0 || interval >= m_intervals.Length)
                return false;

            // do the actual interval check
            return HasExceededTimeAtInterval(interval);
        }

        /// <summary>
        /// Uses the single interval at index 0 each time, up to MaxRetries attempts.
        /// </summary>
        bool IsTimeToRetryRecurring()
        {
            int interval = GetIntervalIndex();

            // first time exceed we will return true, after we will return true
            if (interval == -1)
                return true;

            // if we already meet the max retries, don't retry anymore, unless we reset it
            if (interval >= m_maxRetries)
                return false;

            // do the actual interval check, we are getting the first interval element with interval == 0 on recurring type
            return HasExceededTimeAtInterval(0);
        }

        bool HasExceededTimeAtInterval(int interval)
        {
            // Without a stored time this is DateTime.MinValue, so the check passes.
            DateTime timeToCheck = new DateTime();

            if (PlayerPrefs.HasKey(m_key))
            {
                string str = PlayerPrefs.GetString(m_key);
                // Parses with the invariant culture that ToString used when saving, so a change of
                // the device's culture between runs reads it the same.
                timeToCheck = DateTime.Parse(str, CultureInfo.InvariantCulture);
                timeToCheck = timeToCheck.Add(m_intervals[interval].ToTimeSpan());
            }

            return DateTime.Now >= timeToCheck;
        }

        int GetIntervalIndex()
        {
            return PlayerPrefs.GetInt(m_key + INTERVAL_INDEX_POSTFIX, -1);    // we are using default -1 to mark as first time exceeded
        }

        // Call this method after IsTimeToRetry when we are still retrying
        public void ScheduleNextRetryTime()
        {
            // Stores local time. The index is incremented after it is read, so the first call
            // stores 0.
            PlayerPrefs.SetString(m_key, DateTime.Now.ToString(CultureInfo.InvariantCulture));
            int intervalIndex = GetIntervalIndex();
            PlayerPrefs.SetInt(m_key + INTERVAL_INDEX_POSTFIX, ++intervalIndex);
        }

        const string INTERVAL_INDEX_POSTFIX = "Interval";
    }
}
