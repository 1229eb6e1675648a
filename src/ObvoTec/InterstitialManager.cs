/*
 * Keeps interstitial placements keyed by name, and interval rules and their persisted counters
 * keyed by interval id, and uses them to decide whether an interstitial may be shown. Each
 * InterstitialPlacement listens to MoPub interstitial events itself and records, in a static table
 * keyed by ad unit id, whether its ad is loaded. The manager relays the same events to its own
 * subscribers, translated from ad unit id to placement name. IsTimeForInterstitial checks an
 * AdInterval's counters, the time since its last impression and its daily impression count against
 * the AdIntervalConfiguration, then counts a tick. ShowPlacement records the impression on the
 * interval before asking MoPub to show the ad, and AdInterval saves its counters to PlayerPrefs as
 * JSON so they survive restarts.
 */
using System.Collections.Generic;
using System;
using System.Globalization;
using DavinciConnector;
using UnityEngine;
using Newtonsoft.Json;

namespace ObvoTec {

  public class InterstitialManager {

    /// <summary>
    /// One-way flag, as in BannerManager: AdSupport has to replace the instance to apply a new
    /// configuration.
    /// </summary>
    private bool initialized;
    /// <summary>
    /// Keyed by placement name. A later placement with the same name replaces the earlier one in
    /// this map.
    /// </summary>
    private IDictionary<string, InterstitialPlacement> interstitials = new Dictionary<string, InterstitialPlacement>();
    /// <summary>
    /// intervalConfigurations and intervals are filled together under the same id, so any id that
    /// has a configuration also has an AdInterval.
    /// </summary>
    private IDictionary<string, AdIntervalConfiguration> intervalConfigurations = new Dictionary<string, AdIntervalConfiguration>();
    private IDictionary<string, AdInterval> intervals = new Dictionary<string, AdInterval>();

    /// <summary>
    /// Static backing events, shared by every InterstitialManager instance and kept across
    /// AdSupport.Clear.
    /// </summary>
    private static event System.Action<string> _OnInterstitialLoaded;
    private static event System.Action<string> _OnInterstitialFailed;
    private static event System.Action<string> _OnInterstitialShown;
    private static event System.Action<string> _OnInterstitialClicked;
    private static event System.Action<string> _OnInterstitialDismissed;
    private static event System.Action<string> _OnInterstitialExpired;

    public event System.Action<string> OnInterstitialLoaded {
      add {
        _OnInterstitialLoaded += value;
      }
      remove {
        _OnInterstitialLoaded -= value;
      }
    }
    public event System.Action<string> OnInterstitialFailed {
      add {
        _OnInterstitialFailed += value;
      }
      remove {
        _OnInterstitialFailed -= value;
      }
    }

    public event System.Action<string> OnInterstitialShown {
      add {
        _OnInterstitialShown += value;
      }
      remove {
        _OnInterstitialShown -= value;
      }
    }

    public event System.Action<string> OnInterstitialClicked {
      add {
        _OnInterstitialClicked += value;
      }
      remove {
        _OnInterstitialClicked -= value;
      }
    }

    public event System.Action<string> OnInterstitialDismissed {
      add {
        _OnInterstitialDismissed += value;
      }
      remove {
        _OnInterstitialDismissed -= value;
      }
    }

    public event System.Action<string> OnInterstitialExpired {
      add {
        _OnInterstitialExpired += value;
      }
      remove {
        _OnInterstitialExpired -= value;
      }
    }

    /// <summary>
    /// MoPub reports an ad unit id, and GetPlacementName turns it into a placement name.
    /// Subscribers receive null for ad units that no configured placement uses.
    /// </summary>
    private void InterstitialLoaded(string adUnitId = null) {
      if(_OnInterstitialLoaded != null) {
        _OnInterstitialLoaded(GetPlacementName(adUnitId));
      }
    }

    private void InterstitialFailed(string adUnitId = null) {
      if(_OnInterstitialFailed != null) {
        _OnInterstitialFailed(GetPlacementName(adUnitId));
      }
    }

    private void InterstitialShown(string adUnitId = null) {
      if(_OnInterstitialShown != null) {
        _OnInterstitialShown(GetPlacementName(adUnitId));
      }
    }

    private void InterstitialClicked(string adUnitId = null) {
      if(_OnInterstitialClicked != null) {
        _OnInterstitialClicked(GetPlacementName(adUnitId));
      }
    }

    private void InterstitialDismissed(string adUnitId = null) {
      if(_OnInterstitialDismissed != null) {
        _OnInterstitialDismissed(GetPlacementName(adUnitId));
      }
    }

    private void InterstitialExpired(string adUnitId = null) {
      if(_OnInterstitialExpired != null) {
        _OnInterstitialExpired(GetPlacementName(adUnitId));
      }
    }

    /// <summary>
    /// configuration.placements and configuration.intervals must both be non-null, because both are
    /// enumerated without a check.
    /// </summary>
    public void Initialize(InterstitialsConfiguration configuration) {
      if(initialized) {
        AdSupport.Log("Already initialized!");
        return;
      }
      initialized = true;

      // Register all available interstitials
      foreach(InterstitialPlacement placement in configuration.placements) {
        // A placement with an empty name is skipped entirely. It gets no event listeners, and no
        // method here can find it.
        if(!string.IsNullOrEmpty(placement.name)) {
          placement.SetupEventListeners();
          interstitials[placement.name] = placement;
        }
      }

      // Register all ad intervals
      foreach(AdIntervalConfiguration intervalConfiguration in configuration.intervals) {
        if(!string.IsNullOrEmpty(intervalConfiguration.id)) {
          intervalConfigurations[intervalConfiguration.id] = intervalConfiguration;
          // AdInterval.Create loads any counters stored under this id. Counters therefore carry
          // over across app runs and across configurations that reuse the same interval id.
          intervals[intervalConfiguration.id] = AdInterval.Create(intervalConfiguration.id);
        }
      }

      // Subscribe to MoPub events
      MoPubManager.onInterstitialLoadedEvent += InterstitialLoaded;
      MoPubManager.onInterstitialFailedEvent += InterstitialFailed;
      MoPubManager.onInterstitialShownEvent += InterstitialShown;
      MoPubManager.onInterstitialClickedEvent += InterstitialClicked;
      MoPubManager.onInterstitialDismissedEvent += InterstitialDismissed;
      MoPubManager.onInterstitialExpiredEvent += InterstitialExpired;
    }

    /// <summary>
    /// Detaches both the manager's relays and each registered placement's listeners. The static
    /// readiness table in InterstitialPlacement is left as it is, so a placement with the same ad
    /// unit id still reads as ready later.
    /// </summary>
    public void Terminate() {
      MoPubManager.onInterstitialLoadedEvent -= InterstitialLoaded;
      MoPubManager.onInterstitialFailedEvent -= InterstitialFailed;
      MoPubManager.onInterstitialShownEvent -= InterstitialShown;
      MoPubManager.onInterstitialClickedEvent -= InterstitialClicked;
      MoPubManager.onInterstitialDismissedEvent -= InterstitialDismissed;
      MoPubManager.onInterstitialExpiredEvent -= InterstitialExpired;

      foreach(string placementName in interstitials.Keys) {
        interstitials[placementName].RemoveEventListeners();
      }
    }

    /// <summary>
    /// Loads the placements in array order; each one is handled independently by the single-name
    /// overload.
    /// </summary>
    public void LoadPlacement(string[] placements) {
      foreach(string placement in placements) {
        LoadPlacement(placement);
      }
    }

    /// <summary>
    /// Skips the MoPub request when the ad unit already reports loaded. For an unknown placement,
    /// IsPlacementReady is false and GetAdUnitId is null, so nothing is requested.
    /// </summary>
    public void LoadPlacement(string placement) {
      if(IsPlacementReady(placement)) {
        AdSupport.Log("Interstitial already loaded for placement " + placement);
        return;
      }
      string adUnitId = GetAdUnitId(placement);
      if(adUnitId != null) {
        AdSupport.Log("Attempting to load interstitial ad with adUnitId: " + adUnitId);
        MoPub.requestInterstitialAd(adUnitId, String.Empty);
      }
    }

    /// <summary>
    /// Checks neither readiness nor interval rules; callers are expected to use IsPlacementReady
    /// and IsTimeForInterstitial first. The impression is recorded on the interval before the MoPub
    /// call, so it counts even if MoPub then fails to show the ad. A placement without a matching
    /// interval is shown with no bookkeeping.
    /// </summary>
    public void ShowPlacement(string placement) {
      string adUnitId = GetAdUnitId(placement);
      if(adUnitId != null) {
        AdSupport.Log("Attempting to show interstitial ad with adUnitId: " + adUnitId);
        InterstitialPlacement interstitialPlacement = GetPlacement(placement);
        // GetAdUnitId returned a non-null id, so the placement exists at this point.
        AdInterval adInterval = GetAdInterval(interstitialPlacement.intervalId);
        if(adInterval != null) {
          adInterval.Shown();
        }
        MoPub.showInterstitialAd(adUnitId);
      }
    }

    /// <summary>
    /// Returns false for an unknown placement. It returns true, with no tick, for a placement whose
    /// intervalId matches no configuration, meaning no limits apply. Otherwise every rule is
    /// evaluated without stopping early, so each failing rule gets logged. The result is true only
    /// if none of them fails.
    /// </summary>
    public bool IsTimeForInterstitial(string placement, bool tick = true) {
      AdSupport.Log("Check if time to show interstitial for placement " + placement);
      var timeForInterstitial = true;
      InterstitialPlacement interstitialPlacement = GetPlacement(placement);

      if(interstitialPlacement == null) {
        AdSupport.Log("No interstitial placement found for placement " + placement);
        return false;
      }

      AdIntervalConfiguration intervalConfiguration = GetAdIntervalConfiguration(interstitialPlacement.intervalId);

      if(intervalConfiguration == null) {
        AdSupport.Log("No interval configuration found for placement " + placement);
        return true;
      }

      AdInterval adInterval = GetAdInterval(intervalConfiguration.id);
      // A fresh interval's last impression is DateTime.MinValue, so the span is huge and the time
      // rule passes on the very first check.
      TimeSpan timeSpanSinceLastImpression = DateTime.Now - adInterval.LastImpressionDate;

      // TickCount counts checks since the last show, and Shown resets it to 0. The tick is added
      // after the test, so with tickDelay 3 the checks after a show see 0, 1 and 2 and fail, and
      // the fourth check sees 3 and passes.
      if(intervalConfiguration.tickDelay > adInterval.TickCount) {
        AdSupport.Log("tickDelay: " + intervalConfiguration.tickDelay + " TickCount: " + adInterval.TickCount);
        timeForInterstitial = false;
      }

      // SessionTickCount is zeroed whenever stored data is loaded, and Shown never resets it. This
      // rule therefore blocks the first sessionTickDelay checks of each run; with a value of 10,
      // the eleventh check is the first that can pass.
      if(intervalConfiguration.sessionTickDelay > adInterval.SessionTickCount) {
        AdSupport.Log("sessionTickDelay: " + intervalConfiguration.sessionTickDelay + " SessionTickCount: " + adInterval.SessionTickCount);
        timeForInterstitial = false;
      }

      // TotalTickCount is never reset by this code and is persisted, so this rule only delays the
      // first totalTickDelay checks made on a device.
      if(intervalConfiguration.totalTickDelay > adInterval.TotalTickCount) {
        AdSupport.Log("totalTickDelay: " + intervalConfiguration.totalTickDelay + " TotalTickCount: " + adInterval.TotalTickCount);
        timeForInterstitial = false;
      }

      // The delay is compared with TotalMinutes, so timeDelay is in minutes. For example, 30
      // blocks until 30 minutes after the last impression.
      if(intervalConfiguration.timeDelay > timeSpanSinceLastImpression.TotalMinutes) {
        AdSupport.Log("timeDelay: " + intervalConfiguration.timeDelay + " timeSpanSinceLastImpression: " + timeSpanSinceLastImpression.TotalMinutes);
        timeForInterstitial = false;
      }

      // A maxImpressions of 0 or less means no daily cap. With 5, once the fifth show of the day
      // has been recorded, this returns false.
      if(intervalConfiguration.maxImpressions > 0 && intervalConfiguration.maxImpressions <= adInterval.TodayImpressionCount) {
        AdSupport.Log("maxImpressions: " + intervalConfiguration.maxImpressions + " TodayImpressionCount: " + adInterval.TodayImpressionCount);
        timeForInterstitial = false;
      }

      // The tick is counted whatever the result. Passing tick false lets a caller ask without
      // moving any counter. Each tick also writes to PlayerPrefs.
      if(tick) {
        adInterval.Tick();
      }
      AdSupport.Log("Check if time for interstitial for placement " + placement + " returning " + timeForInterstitial);
      return timeForInterstitial;
    }

    /// <summary>
    /// Readiness comes from the static table keyed by the placement's ad unit id, so placements
    /// that share an ad unit also share readiness.
    /// </summary>
    public bool IsPlacementReady(string placement) {
      InterstitialPlacement interstitialPlacement = GetPlacement(placement);
      return interstitialPlacement != null && interstitialPlacement.IsReady;
    }

    /// <summary>
    /// Returns the first ready placement in array order, or null when none is ready or the array is
    /// empty.
    /// </summary>
    public string GetFirstReadyPlacement(string[] placements) {
      foreach(string placement in placements) {
        bool isReady = IsPlacementReady(placement);
        if(isReady) {
          return placement;
        }
      }
      return null;
    }

    /// <summary>
    /// A null or empty name returns null here instead of reaching TryGetValue, which would throw
    /// ArgumentNullException on a null key. The two interval lookups below use the same guard.
    /// </summary>
    private InterstitialPlacement GetPlacement(string placement) {
      InterstitialPlacement interstitialPlacement = null;
      if(!String.IsNullOrEmpty(placement)) {
        interstitials.TryGetValue(placement, out interstitialPlacement);
      }
      return interstitialPlacement;
    }

    private AdIntervalConfiguration GetAdIntervalConfiguration(string intervalId) {
      AdIntervalConfiguration adIntervalConfig = null;
      if(!string.IsNullOrEmpty(intervalId)) {
        intervalConfigurations.TryGetValue(intervalId, out adIntervalConfig);
      }
      return adIntervalConfig;
    }

    private AdInterval GetAdInterval(string intervalId) {
      AdInterval adInterval = null;
      if(!string.IsNullOrEmpty(intervalId)) {
        intervals.TryGetValue(intervalId, out adInterval);
      }
      return adInterval;
    }

    private string GetAdUnitId(string placement) {
      InterstitialPlacement iPlacement = GetPlacement(placement);
      if(iPlacement != null) {
        return iPlacement.adUnitId;
      }
      return null;
    }

    /// <summary>
    /// Linear search over the dictionary's values. Dictionary enumeration order is not defined, so
    /// if two placements share an ad unit id, which of their names is returned is not fixed.
    /// </summary>
    private string GetPlacementName(string adUnitId) {
      foreach(InterstitialPlacement interstitial in interstitials.Values) {
        if(interstitial.adUnitId == adUnitId) {
          return interstitial.name;
        }
      }
      return null;
    }
  }

  [System.Serializable]
  public class InterstitialPlacement : AdPlacement {

    /// <summary>
    /// Keyed by ad unit id and static, so it is shared by all placements and all manager instances
    /// and survives AdSupport.Clear.
    /// </summary>
    static IDictionary<string, bool> adUnitLoaded = new Dictionary<string, bool>();

    public void SetupEventListeners() {
      ObvoTec.AdSupport.Log("SetupEventListeners for interstitial with adUnitId: " + adUnitId);

      MoPubManager.onInterstitialLoadedEvent += OnInterstitialLoaded;
      MoPubManager.onInterstitialFailedEvent += OnInterstitialFailed;
      MoPubManager.onInterstitialShownEvent += OnInterstitialShown;
      MoPubManager.onInterstitialClickedEvent += OnInterstitialClicked;
      MoPubManager.onInterstitialDismissedEvent += OnInterstitialDismissed;
      MoPubManager.onInterstitialExpiredEvent += OnInterstitialExpired;
    }

    public void RemoveEventListeners() {
      ObvoTec.AdSupport.Log("RemoveEventListeners for interstitial with adUnitId: " + adUnitId);

      MoPubManager.onInterstitialLoadedEvent -= OnInterstitialLoaded;
      MoPubManager.onInterstitialFailedEvent -= OnInterstitialFailed;
      MoPubManager.onInterstitialShownEvent -= OnInterstitialShown;
      MoPubManager.onInterstitialClickedEvent -= OnInterstitialClicked;
      MoPubManager.onInterstitialDismissedEvent -= OnInterstitialDismissed;
      MoPubManager.onInterstitialExpiredEvent -= OnInterstitialExpired;
    }

    /// <summary>
    /// Load and Show call MoPub directly with this placement's own ad unit id. Unlike
    /// ShowPlacement, Show records nothing on any AdInterval.
    /// </summary>
    public void Load() {
      if(!String.IsNullOrEmpty(adUnitId)) {
        ObvoTec.AdSupport.Log("Attempting to load ad with id " + adUnitId);
        MoPub.requestInterstitialAd(adUnitId, String.Empty);
      }
    }

    public void Show() {
      if(!String.IsNullOrEmpty(adUnitId)) {
        ObvoTec.AdSupport.Log("Attempting to show ad with id " + adUnitId);
        MoPub.showInterstitialAd(adUnitId);
      }
    }

    /// <summary>
    /// Reads false for an empty ad unit id or one MoPub has never reported as loaded. The setter
    /// ignores an empty id.
    /// </summary>
    public bool IsReady {
      get {
        bool isReady = false;
        if(!String.IsNullOrEmpty(adUnitId)) {
          adUnitLoaded.TryGetValue(adUnitId, out isReady);
        }
        return isReady;
      }
      set {
        if(!String.IsNullOrEmpty(adUnitId)) {
          adUnitLoaded[adUnitId] = value;
        }
      }
    }

    /// <summary>
    /// Every placement hears every MoPub interstitial event, so each handler acts only when the
    /// event's ad unit id equals this placement's non-empty id.
    /// </summary>
    private bool shouldHandleEventWithAdUnitId(string adUnitId) {
      return !String.IsNullOrEmpty(this.adUnitId) && this.adUnitId == adUnitId;
    }

    /// <summary>
    /// A load sets the ad ready. A failure, show, dismissal or expiry clears it, so after a show
    /// the ad must load again before IsPlacementReady returns true.
    /// </summary>
    private void OnInterstitialLoaded(string adUnitId = null) {
      if(shouldHandleEventWithAdUnitId(adUnitId)) {
        ObvoTec.AdSupport.Log("Loaded ad with id " + this.adUnitId);
        IsReady = true;
      }
    }

    private void OnInterstitialFailed(string adUnitId = null) {
      if(shouldHandleEventWithAdUnitId(adUnitId)) {
        IsReady = false;
      }
    }

    private void OnInterstitialShown(string adUnitId = null) {
      if(shouldHandleEventWithAdUnitId(adUnitId)) {
        IsReady = false;
      }
    }

    /// <summary>
    /// A click leaves readiness unchanged.
    /// </summary>
    private void OnInterstitialClicked(string adUnitId = null) {
    }

    private void OnInterstitialDismissed(string adUnitId = null) {
      if(shouldHandleEventWithAdUnitId(adUnitId)) {
        IsReady = false;
      }
    }

    private void OnInterstitialExpired(string adUnitId = null) {
      if(shouldHandleEventWithAdUnitId(adUnitId)) {
        IsReady = false;
      }
    }
  }

  /// <summary>
  /// Runtime counters for one interval id, loaded from and saved to PlayerPrefs under the key
  /// "adinterval_" followed by the id.
  /// </summary>
  public class AdInterval {
    [System.Serializable]
    private class AdIntervalData {
      /// <summary>
      /// tickCount counts checks since the last show, sessionTickCount counts checks since the last
      /// load, totalTickCount counts checks ever, and todayImpressionCount counts shows since the
      /// date in todayImpressionCountDateString.
      /// </summary>
      public uint tickCount;
      public uint sessionTickCount;
      public uint totalTickCount;
      public uint todayImpressionCount;
      /// <summary>
      /// Dates are stored as strings in the invariant culture, so a change of the device's culture
      /// reads them the same.
      /// </summary>
      public string lastImpressionDateString;
      /// <summary>
      /// The date on which the current daily impression count started.
      /// </summary>
      public string todayImpressionCountDateString;

      public AdIntervalData() {
        // Both dates start at DateTime.MinValue, so a new interval has no recent impression.
        lastImpressionDateString = DateTime.MinValue.ToString(CultureInfo.InvariantCulture);
        todayImpressionCountDateString = DateTime.MinValue.ToString(CultureInfo.InvariantCulture);
      }
    }

    private string intervalId;
    /// <summary>
    /// Initialized here so counters exist even when Load returns early for an empty id.
    /// </summary>
    private AdIntervalData intervalData = new AdIntervalData();

    /// <summary>
    /// With an empty id, Load and Save both return early, so the counters stay in memory and are
    /// never persisted.
    /// </summary>
    public static AdInterval Create(string intervalId) {
      AdInterval adInterval = new AdInterval();
      adInterval.intervalId = intervalId;
      adInterval.Load(intervalId);
      return adInterval;
    }

    public uint TickCount {
      get {
        return intervalData.tickCount;
      }
    }

    public uint SessionTickCount {
      get {
        return intervalData.sessionTickCount;
      }
    }

    public uint TotalTickCount {
      get {
        return intervalData.totalTickCount;
      }
    }

    public uint TodayImpressionCount {
      get {
        return intervalData.todayImpressionCount;
      }
    }

    public DateTime LastImpressionDate {
      get {
        // Parsed on every read from the invariant-culture string that Shown wrote.
        return DateTime.Parse(intervalData.lastImpressionDateString, CultureInfo.InvariantCulture);
      }
    }

    public void Tick() {
      intervalData.tickCount += 1;
      intervalData.sessionTickCount += 1;
      intervalData.totalTickCount += 1;
      // Persists after every tick, so the counts survive the app closing between checks.
      Save(intervalId);
    }

    /// <summary>
    /// The impression is added after the day check, so the first show of a new day counts 1.
    /// </summary>
    public void Shown() {
      // Resetting tickCount restarts the tickDelay wait from the moment of this show.
      intervalData.tickCount = 0;
      intervalData.lastImpressionDateString = DateTime.Now.ToString(CultureInfo.InvariantCulture);
      DateTime todayImpressionCountDateString = DateTime.Parse(intervalData.todayImpressionCountDateString, CultureInfo.InvariantCulture);
      // Only the day of year is compared. On a different day, the daily count restarts and the
      // start date becomes now.
      if(todayImpressionCountDateString.DayOfYear != DateTime.Now.DayOfYear) {
        AdSupport.Log("Reset today impression counter for interval " + intervalId);
        intervalData.todayImpressionCountDateString = DateTime.Now.ToString(CultureInfo.InvariantCulture);
        intervalData.todayImpressionCount = 0;
      }
      intervalData.todayImpressionCount += 1;

      Save(intervalId);
    }

    private void Save(string intervalId) {
      if(string.IsNullOrEmpty(intervalId)) {
        return;
      }

      string adIntervalKey = "adinterval_" + intervalId;
      // Serializes the whole data object with Newtonsoft.Json, including its date strings.
      string adIntervalJson = JsonConvert.SerializeObject(intervalData);

      PlayerPrefs.SetString(adIntervalKey, adIntervalJson);

      AdSupport.Log("Saved interval data with key: " + adIntervalKey + " and json: " + adIntervalJson);
    }

    private void Load(string intervalId) {
      if(string.IsNullOrEmpty(intervalId)) {
        return;
      }

      string adIntervalKey = "adinterval_" + intervalId;
      // PlayerPrefs.GetString returns an empty string for a missing key, which leads to fresh
      // counters.
      string adIntervalJson = PlayerPrefs.GetString(adIntervalKey);

      if(string.IsNullOrEmpty(adIntervalJson)) {
        intervalData = new AdIntervalData();
      } else {
        intervalData = JsonConvert.DeserializeObject<AdIntervalData>(adIntervalJson);
        AdSupport.Log("Loaded interval data with key: " + adIntervalKey + " and json: " + adIntervalJson);

        DateTime todayImpressionCountDateString = DateTime.Parse(intervalData.todayImpressionCountDateString, CultureInfo.InvariantCulture);

        // The stale daily count is zeroed here, but the stored start date is left as it is; Shown
        // updates it later.
        if(todayImpressionCountDateString.DayOfYear != DateTime.Now.DayOfYear) {
          AdSupport.Log("Reset today impression counter for interval " + intervalId);
          intervalData.todayImpressionCount = 0;
        }

        // Zeroing the session count makes each Create, and so each manager Initialize, start a new
        // session.
        intervalData.sessionTickCount = 0;
      }
    }
  }

  /// <summary>
  /// The id is what placements reference through intervalId. Delays are minimums for the matching
  /// counters, timeDelay is in minutes, and a maxImpressions of 0 or less means no cap. Zero or
  /// negative delays never block.
  /// </summary>
  [System.Serializable]
  public class AdIntervalConfiguration {
    public string id;
    public int timeDelay;
    public int tickDelay;
    public int maxImpressions;
    public int sessionTickDelay;
    public int totalTickDelay;
  }

  /// <summary>
  /// Both arrays are read by InterstitialManager.Initialize, under the JSON keys "placements" and
  /// "intervals".
  /// </summary>
  [System.Serializable]
  public class InterstitialsConfiguration {
    public InterstitialPlacement[] placements;
    public AdIntervalConfiguration[] intervals;
  }

}
