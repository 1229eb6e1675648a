namespace Fenlera
{
    [System.Serializable]
    public class EnableDelayConfig : EnableConfig
    {
        /// <summary>
        /// Has no JSON property attribute and no setter in this class, so it stays 0 unless
        /// assigned elsewhere.
        /// </summary>
        private int m_minuteDelay;

        public int MinuteDelay
        {
            get { return m_minuteDelay; }
        }
    }
}
