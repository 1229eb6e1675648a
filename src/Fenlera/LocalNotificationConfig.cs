/*
 * Describes one local notification read from JSON: a mode string choosing the reference time, an
 * enable rule, and a day, hour, minute and second offset. IsEnabled must be true before
 * GetFireDate is used, because only IsEnabled checks that the mode is valid and the offset is
 * present. The mode string is parsed on first use and the enum result is cached.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Fenlera
{
    /*
     *  {
     *   "FireOffsetMode": "Midnight",
     *   "Enabled": {
     *      "Usage": "Always"
     *   },
     *   "FireOffset": {
     *       "Days": 0,
     *       "Hours": 2,
     *       "Minutes": 30,
     *       "Seconds": 0
     *   }
     * } 
     */
    public class LocalNotificationConfig
    {
        public enum OffsetMode
        {
            Undefined,
            Midnight,
            AppClose
        }

        /// <summary>
        /// Null until FireOffsetMode first runs; after that the parsed value is reused even if the
        /// string later changes.
        /// </summary>
        private OffsetMode? m_fireOffetMode;

        [JsonProperty("FireOffsetMode")]
        private string m_fireOffsetModeStr;

        [JsonProperty("Enabled")]
        private EnableConfig m_enabled;

        [JsonProperty("FireOffset")]
        private TimeSpanConfig m_fireOffset;

        private OffsetMode FireOffsetMode
        {
            get
            {
                if (!m_fireOffetMode.HasValue)
                {
                    // Matching ignores case, and a missing or unknown string gives Undefined.
                    m_fireOffetMode = EnumHelper.EnumFromString<OffsetMode>(m_fireOffsetModeStr, OffsetMode.Undefined);
                }
                return m_fireOffetMode.Value;
            }
        }

        public bool IsEnabled
        {
            get
            {
                if (FireOffsetMode == OffsetMode.Undefined)
                {
                    Debug.LogError("[LocalNotificationConfig] FireOffsetMode is not set to a valid value");
                    return false;
                }

                // All three parts must be present: the enable rule must exist and report its
                // conditions met, and the offset must exist.
                return m_enabled != null && m_enabled.IsEnabledAndHasMetConditions && m_fireOffset != null;
            }
        }

        public DateTime GetFireDate()
        {
            switch (FireOffsetMode)
            {
                case OffsetMode.Midnight:
                    DateTime date = DateTime.Today;
                    // Counts from the next local midnight, e.g. with the sample offset of 2h 30m
                    // the notification fires at 02:30 the next day.
                    var midnight = date.AddDays(1);
                    return midnight.Add(m_fireOffset.ToTimeSpan());
                case OffsetMode.AppClose:
                    // The offset is added to the current local time.
                    return DateTime.Now.Add(m_fireOffset.ToTimeSpan());
                default:
                    // Undefined mode returns the current time with no offset.
                    return DateTime.Now;
            }
        }
    }
}
