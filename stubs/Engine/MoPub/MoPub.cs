/*
 * Stand-in for the MoPub ads plug-in (MoPub, MoPubAdPosition). No ad network is reached: each
 * call is logged; a requested interstitial loads at once, and shown it is dismissed at once; a
 * banner loads at once with the standard height of 50. The answers are raised through
 * MoPubManager's events before the call returns.
 */
using UnityEngine;

public enum MoPubAdPosition
{
    BottomCenter
}

public class MoPub
{
    private const float BannerHeight = 50f;

    public static void createBanner(string adUnitId, MoPubAdPosition position)
    {
        Debug.Log("[MoPub] createBanner " + adUnitId + " " + position);
        MoPubManager.RaiseAdLoaded(BannerHeight);
    }

    public static void destroyBanner()
    {
        Debug.Log("[MoPub] destroyBanner");
    }

    public static void showBanner(bool shouldShow)
    {
        Debug.Log("[MoPub] showBanner " + shouldShow);
    }

    public static void requestInterstitialAd(string adUnitId, string keywords = "")
    {
        Debug.Log("[MoPub] requestInterstitialAd " + adUnitId);
        MoPubManager.RaiseInterstitialLoaded(adUnitId);
    }

    public static void showInterstitialAd(string adUnitId)
    {
        Debug.Log("[MoPub] showInterstitialAd " + adUnitId + ": shown and dismissed");
        MoPubManager.RaiseInterstitialShown(adUnitId);
        MoPubManager.RaiseInterstitialDismissed(adUnitId);
    }
}
