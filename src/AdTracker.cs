/*
 * Forwards interstitial-dismissed notifications to analytics as an "InterstitialDismissed" event
 * that carries the ad unit id. The scene instance persists across scene loads, and Initialize must
 * run before any dismissal is logged.
 */
using DavinciConnector;
using UnityEngine;
using Spitfire;

public class AdTracker : MonoBehaviour
{
    private static AdTracker s_instance;

    public static AdTracker Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = (AdTracker)FindObjectOfType(typeof(AdTracker));
                return s_instance;
            }
            return s_instance;
        }
    }

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        s_instance = this;
    }

	public void Initialize()
    {
        // Each call adds another handler, so calling Initialize twice logs every dismissal twice.
        ObvoTec.AdSupport.Interstitial.OnInterstitialDismissed += InterstitialDismissed;
    }

    void InterstitialDismissed(string adUnitId)
	{
		TrackVars trackvars = TrackVars.Create ().Add ("adUnitId", adUnitId);
		DavinciEvents.LogEvent2("InterstitialDismissed", trackvars);
	}
}
