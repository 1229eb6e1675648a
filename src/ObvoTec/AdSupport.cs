/*
 * Gives static access to one banner manager, one interstitial manager and one rewarded video
 * manager, each created on first use, and drives all three from a single JSON configuration.
 * Initialize parses the JSON with Unity's JsonUtility into AdConfiguration and hands each section
 * to the matching manager. Before that, Clear terminates the current managers and replaces them
 * with new ones, because each manager accepts only one Initialize call. The last JSON text applied
 * is kept, so calling Initialize again with identical text does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DavinciConnector;

/**
* Abstractions for integrating ad networks
*/
namespace ObvoTec {

  /// <summary>
  /// Base for the placement objects that JsonUtility fills from the configuration. Callers look
  /// placements up by name, adUnitId is the id passed to MoPub, and intervalId links a placement to
  /// an interval rule; only interstitials use intervalId.
  /// </summary>
  [System.Serializable]
  public abstract class AdPlacement {
    public string name;
    public string adUnitId;
    public string intervalId;
  }

  public static class AdSupport {

    private static BannerManager _bannerManager;
    private static InterstitialManager _interstitialManager;
    private static RewardedVideoManager _rewardedVideoManager;

    /// <summary>
    /// Holds the exact JSON text last applied, or null after Clear. Matching is by plain string
    /// equality, so the same settings written with different whitespace count as a new
    /// configuration and cause a full reinitialize.
    /// </summary>
    private static string initializedJsonConfig;

    /// <summary>
    /// Creates the manager on first access. Clear later replaces it, so callers should read this
    /// property each time rather than keep the returned instance.
    /// </summary>
    public static BannerManager Banner {
      get {
        if(_bannerManager == null) {
          _bannerManager = new BannerManager();
        }
        return _bannerManager;
      }
    }

    public static InterstitialManager Interstitial {
      get {
        if(_interstitialManager == null) {
          _interstitialManager = new InterstitialManager();
        }
        return _interstitialManager;
      }
    }

    public static RewardedVideoManager RewardedVideo {
      get {
        if(_rewardedVideoManager == null) {
          _rewardedVideoManager = new RewardedVideoManager();
        }
        return _rewardedVideoManager;
      }
    }

    // Helper to namespace logs from this library
    public static void Log(string message) {
      Debug.Log("(ObvoTec) => " + message);
    }

    /**
    * Initialize all managed monetization networks using a json string
    *
    * The jsonString expected shape:
    * {
    *  "testMode": 0|1
    *  "startupNetworks": [
    *   {"name" : "APS"|"MoPub"}
    *  ],
    *  "banner":{
    *   "placements":[
    *     { "name": "MyAdPlacement",
    *       "adUnitId": [Id_Available_In_MoPub_Console],
    *       "intervalId": "MyInterval" },
    *       ...
    *   ]
    *   "interstitial":{
    *   "placements":[
    *     { "name": "MyAdPlacement",
    *       "adUnitId": "[Id_Available_In_MoPub_Console]",
    *       "intervalId": "MyInterval" },
    *       ...
    *   ],
    *   "intervals":[
    *     { "id": "MyInterval",
    *       "timeDelay": 3600,
    *       "tickDelay": 3,
    *       "maxImpressions": 0,
    *       "sessionTickDelay": 10,
    *       "totalTickDelay": 5},
    *     ...
    *   ]
    *  },
    *  "rewardedVideo":{
    *   "placements":[
    *     { "name": "MyAdPlacement",
    *       "adUnitId": "[Id_Available_In_MoPub_Console]" },
    *       ...
    *   ]
    *  }
    * }
    */
    public static void Initialize(string jsonConfig) {
      if(string.IsNullOrEmpty(jsonConfig)) {
        Log("Provided configuration is empty, will not initialize ObvoTec");
        return;
      }

      // Returning here keeps the live managers, their MoPub subscriptions and their loaded
      // placements untouched.
      if(jsonConfig == initializedJsonConfig) {
        Log("Already initialized with provided configuration");
        return;
      }

      Log("Initializing ObvoTec with configuration <" + jsonConfig + ">");
      // Clear has to run before the new managers are initialized. Each manager sets a one-way
      // initialized flag and ignores any later Initialize call, so only new instances can take a
      // new configuration.
      Clear();

      AdConfiguration configuration = JsonUtility.FromJson<AdConfiguration>(jsonConfig);

      Banner.Initialize(configuration.banner);
      Interstitial.Initialize(configuration.interstitial);
      RewardedVideo.Initialize(configuration.rewardedVideo);
      // The text is recorded only after all three managers have initialized. If any of them
      // throws, this stays null and the next call with the same text tries again.
      initializedJsonConfig = jsonConfig;
    }

    /**
    * Remove terminate and remove all configuration
    */
    public static void Clear() {
      // If a manager did not exist yet, the getter creates one here first. Terminate on a manager
      // that was never initialized only removes handlers that were never added, which C# event
      // removal treats as a no-op.
      Interstitial.Terminate();
      Banner.Terminate();
      RewardedVideo.Terminate();
      // The old instances are dropped. The banner and interstitial subscriber lists live in static
      // events, so handlers added through the old managers still fire for the new ones.
      _interstitialManager = new InterstitialManager();
      _bannerManager = new BannerManager();
      _rewardedVideoManager = new RewardedVideoManager();
      initializedJsonConfig = null;
    }
  }

  /// <summary>
  /// Mirrors the root of the JSON configuration. ToString prints startupNetworks through the
  /// array's default ToString, which gives its type name rather than its items.
  /// </summary>
  [System.Serializable]
  public class AdConfiguration {
    public bool testMode;
    public StartupNetwork[] startupNetworks;
    public BannerConfiguration banner;
    public InterstitialsConfiguration interstitial;
    public RewardedVideoConfiguration rewardedVideo;

    public override string ToString() {
      return "testMode: " + testMode + "\nstartupNetworks: " + startupNetworks + "\nbanner: " + banner + "\ninterstitial: "
        + interstitial + "\nrewardedVideo: " + rewardedVideo;
    }

  }

  public class StartupNetwork {
    private string name;
    private bool shouldStart;
    private IDictionary<string, System.Object> data;
  }

}
