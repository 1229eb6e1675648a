/*
 * Holds a JSON duration in days, hours, minutes and seconds, and turns it into a TimeSpan.
 */
using Newtonsoft.Json;

namespace Fenlera
{
    /*
     * {
     *   "Days": 0,
     *   "Hours": 2,
     *   "Minutes": 30,
     *   "Seconds": 0
     * } 
     */
    public class TimeSpanConfig
    {
        /// <summary>
        /// Each part may be left out of the JSON; the properties below read a missing part as 0.
        /// </summary>
        [JsonProperty("Days")]
        private int? m_days;
        [JsonProperty("Hours")]
        private int? m_hours;
        [JsonProperty("Minutes")]
        private int? m_minutes;
        [JsonProperty("Seconds")]
        private int? m_seconds;

        [JsonIgnore]
        public int Days
        {
            get
            {
                return !m_days.HasValue ? 0 : m_days.Value;
            }
        }

        [JsonIgnore]
        public int Hours
        {
            get
            {
                return !m_hours.HasValue ? 0 : m_hours.Value;
            }
        }

        [JsonIgnore]
        public int Minutes
        {
            get
            {
                return !m_minutes.HasValue ? 0 : m_minutes.Value;
            }
        }

        [JsonIgnore]
        public int Seconds
        {
            get
            {
                return !m_seconds.HasValue ? 0 : m_seconds.Value;
            }
        }

        public System.TimeSpan ToTimeSpan()
        {
            // The TimeSpan constructor carries overflowing parts into larger units, e.g. Hours 30
            // and Minutes 90 give 1.07:30:00; a total beyond TimeSpan's range throws
            // ArgumentOutOfRangeException.
            return new System.TimeSpan(Days, Hours, Minutes, Seconds);
        }

        public override string ToString()
        {
            // Uses TimeSpan's constant format, e.g. the sample's 2h 30m prints "02:30:00".
            return ToTimeSpan().ToString();
        }
    }
}
