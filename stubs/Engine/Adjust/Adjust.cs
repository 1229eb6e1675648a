// Stands in for the Adjust SDK (com.adjust.sdk), the install tracker: the Adjust component holds
// its inspector settings and start is logged; nothing is sent.
using UnityEngine;

namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Sandbox,
        Production
    }

    public enum AdjustLogLevel
    {
        Verbose = 1,
        Debug,
        Info,
        Warn,
        Error,
        Assert,
        Suppress
    }

    public class Adjust : MonoBehaviour
    {
        public AdjustEnvironment environment = AdjustEnvironment.Sandbox;
        public AdjustLogLevel logLevel = AdjustLogLevel.Info;
        public bool eventBuffering;

        public static void start(AdjustConfig adjustConfig)
        {
            // A null config throws here, unlike the Adjust SDK, which logs that the config is
            // missing and returns without starting.
            UnityEngine.Debug.Log("Adjust: started with app token " + adjustConfig.m_appToken + ", " + adjustConfig.m_environment
                + ", log level " + adjustConfig.m_logLevel + ", event buffering " + adjustConfig.m_eventBuffering);
        }
    }

    public class AdjustConfig
    {
        internal readonly string m_appToken;
        internal readonly AdjustEnvironment m_environment;
        internal AdjustLogLevel m_logLevel = AdjustLogLevel.Info;
        internal bool m_eventBuffering;

        public AdjustConfig(string appToken, AdjustEnvironment environment)
        {
            m_appToken = appToken;
            m_environment = environment;
        }

        public void setLogLevel(AdjustLogLevel logLevel)
        {
            m_logLevel = logLevel;
        }

        public void setEventBufferingEnabled(bool eventBufferingEnabled)
        {
            m_eventBuffering = eventBufferingEnabled;
        }
    }
}
