/*
 * Stand-in for the MoPub plug-in's MoPubManager: the events through which ads answer. The game
 * requests no rewarded video, so those events are declared for its listeners but never raised.
 */
using System;
using UnityEngine;

public class MoPubManager : MonoBehaviour
{
    public class RewardedVideoData
    {
    }

    public static event Action<float> onAdLoadedEvent;
    /// <summary>
    /// Failure, click, expand and collapse events have no raiser in this stub, so a banner only
    /// ever loads, unlike the plug-in, which raises them from the ad network's callbacks.
    /// </summary>
    public static event Action onAdFailedEvent;
    public static event Action onAdClickedEvent;
    public static event Action onAdExpandedEvent;
    public static event Action onAdCollapsedEvent;

    public static event Action<string> onInterstitialLoadedEvent;
    public static event Action<string> onInterstitialFailedEvent;
    public static event Action<string> onInterstitialShownEvent;
    public static event Action<string> onInterstitialClickedEvent;
    public static event Action<string> onInterstitialDismissedEvent;
    public static event Action<string> onInterstitialExpiredEvent;

    public static event Action<string> onRewardedVideoLoadedEvent;
    public static event Action<string> onRewardedVideoFailedEvent;
    public static event Action<string> onRewardedVideoFailedToPlayEvent;
    public static event Action<string> onRewardedVideoExpiredEvent;
    public static event Action<string> onRewardedVideoShownEvent;
    public static event Action<string> onRewardedVideoClosedEvent;
    public static event Action<string> onRewardedVideoLeavingApplicationEvent;
    public static event Action<RewardedVideoData> onRewardedVideoReceivedRewardEvent;

    internal static void RaiseAdLoaded(float height)
    {
        if (onAdLoadedEvent != null) onAdLoadedEvent(height);
    }

    internal static void RaiseInterstitialLoaded(string adUnitId)
    {
        if (onInterstitialLoadedEvent != null) onInterstitialLoadedEvent(adUnitId);
    }

    internal static void RaiseInterstitialShown(string adUnitId)
    {
        if (onInterstitialShownEvent != null) onInterstitialShownEvent(adUnitId);
    }

    internal static void RaiseInterstitialDismissed(string adUnitId)
    {
        if (onInterstitialDismissedEvent != null) onInterstitialDismissedEvent(adUnitId);
    }
}
