/*
 * Starts the Adjust SDK when the object wakes. It picks the app token by runtime platform and
 * copies the environment, log level and event buffering settings from the Adjust component on the
 * same object.
 */
using com.adjust.sdk;
using UnityEngine;

[RequireComponent(typeof(Adjust))]
public class AdjustMultiplatform : MonoBehaviour
{
    public string iOSAppToken;
    public string AndroidAppToken;

    void Awake()
    {
        Debug.Log("Initializing adjust...");
        var adjust = GetComponent<Adjust>();
        if (adjust)
        {
            string appToken = null;
            if (Application.platform == RuntimePlatform.Android)
                appToken = AndroidAppToken;
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
                appToken = iOSAppToken;

            // The token stays null on any platform other than Android or iPhone, such as the
            // editor, so the SDK is not started there.
            if (appToken != null)
            {
                Debug.Log("Using app token " + appToken + " for adjust");
                AdjustConfig adjustConfig = new AdjustConfig(appToken, adjust.environment);
                adjustConfig.setLogLevel(adjust.logLevel);
                adjustConfig.setEventBufferingEnabled(adjust.eventBuffering);
                Adjust.start(adjustConfig);
            }
            else
            {
                Debug.Log("No app token for adjust... running in editor?");                
            }
        }
    }
}
