/*
 * A JSON-read enable setting that adds a read-only minute delay, filled by Json.NET from the
 * "MinuteDelay" property.
 */
using Newtonsoft.Json;

namespace Fenlera
{
    [System.Serializable]
    public class EnableDelayConfig : EnableConfig
    {
        [JsonProperty("MinuteDelay")]
        private int m_minuteDelay;

        [JsonIgnore]
        public int MinuteDelay
        {
            get { return m_minuteDelay; }
        }
    }
}
