/*
 * Declares the rewarded video manager, placement and configuration types that AdSupport builds
 * from the "rewardedVideo" section of the JSON configuration. A placement attaches its handlers to
 * MoPub's rewarded video events in SetupEventListeners and detaches them in RemoveEventListeners.
 * The failure handler also detaches them, so after a failure event the placement hears nothing
 * until SetupEventListeners runs again.
 */
using System.Collections.Generic;

namespace ObvoTec {

  public class RewardedVideoManager {

    private IList<RewardedVideoPlacement> rewardedVideos = new List<RewardedVideoPlacement>();

    public void Initialize(RewardedVideoConfiguration configuration) {
    }

    public void Terminate() {
    }

  }

  [System.Serializable]
  public class RewardedVideoPlacement : AdPlacement {
    /// <summary>
    /// Each call adds another copy of every handler. Calling it twice without RemoveEventListeners
    /// in between makes each handler run twice per event, and each RemoveEventListeners call
    /// removes only one copy.
    /// </summary>
    public void SetupEventListeners() {
      MoPubManager.onRewardedVideoLoadedEvent += OnVideoLoaded;
      MoPubManager.onRewardedVideoFailedEvent += OnVideoFailed;
      MoPubManager.onRewardedVideoFailedToPlayEvent += OnVideoFailedToPlay;
      MoPubManager.onRewardedVideoExpiredEvent += OnVideoExpired;
      MoPubManager.onRewardedVideoClosedEvent += OnVideoClosed;
      MoPubManager.onRewardedVideoLeavingApplicationEvent += OnVideoLeavingApplication;
      MoPubManager.onRewardedVideoReceivedRewardEvent += OnVideoReceivedReward;
      MoPubManager.onRewardedVideoShownEvent += OnVideoShown;
    }

    public void RemoveEventListeners() {
      MoPubManager.onRewardedVideoLoadedEvent -= OnVideoLoaded;
      MoPubManager.onRewardedVideoFailedEvent -= OnVideoFailed;
      MoPubManager.onRewardedVideoFailedToPlayEvent -= OnVideoFailedToPlay;
      MoPubManager.onRewardedVideoExpiredEvent -= OnVideoExpired;
      MoPubManager.onRewardedVideoClosedEvent -= OnVideoClosed;
      MoPubManager.onRewardedVideoLeavingApplicationEvent -= OnVideoLeavingApplication;
      MoPubManager.onRewardedVideoReceivedRewardEvent -= OnVideoReceivedReward;
      MoPubManager.onRewardedVideoShownEvent -= OnVideoShown;
    }

    private void OnVideoLoaded(string what) {
    }

    /// <summary>
    /// The ad unit id is not checked, so a failure reported for any ad unit detaches this
    /// placement.
    /// </summary>
    private void OnVideoFailed(string what) {
      RemoveEventListeners();
    }

    private void OnVideoFailedToPlay(string what) {
    }

    private void OnVideoExpired(string what) {
    }

    private void OnVideoClosed(string what) {
    }

    private void OnVideoLeavingApplication(string what) {
    }

    private void OnVideoReceivedReward(MoPubManager.RewardedVideoData rewardedVideoData) {
    }

    private void OnVideoShown(string what) {
    }
  }

  /// <summary>
  /// JsonUtility matches field names, so here the intervals are read from the key
  /// "intervalConfigurations", not "intervals" as in the interstitial section.
  /// </summary>
  [System.Serializable]
  public class RewardedVideoConfiguration {
    public RewardedVideoPlacement[] placements;
    public AdIntervalConfiguration[] intervalConfigurations;
  }

}
