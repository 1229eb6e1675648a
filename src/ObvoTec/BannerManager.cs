using System.Collections.Generic;
using System;

namespace ObvoTec {

  public class BannerManager {

    /// <summary>
    /// Set by the first Initialize call and never cleared, not even by Terminate. A given instance
    /// can therefore be configured only once.
    /// </summary>
    private bool initialized;
    private IList<BannerPlacement> banners = new List<BannerPlacement>();
    /// <summary>
    /// These backing events are static, so every BannerManager instance shares one subscriber list
    /// per event, and the lists outlive AdSupport.Clear.
    /// </summary>
    private static event System.Action<float> _OnBannerLoaded;
    private static event System.Action _OnBannerFailed;
    private static event System.Action _OnBannerClicked;
    private static event System.Action _OnBannerExpanded;
    private static event System.Action _OnBannerCollapsed;

    /// <summary>
    /// The float is passed straight through from MoPub's ad loaded event; BannerLoaded names it the
    /// banner height.
    /// </summary>
    public event System.Action<float> OnBannerLoaded {
      add {
        _OnBannerLoaded += value;
      }
      remove {
        _OnBannerLoaded -= value;
      }
    }
    public event System.Action OnBannerFailed {
      add {
        _OnBannerFailed += value;
      }
      remove {
        _OnBannerFailed -= value;
      }
    }

    public event System.Action OnBannerClicked {
      add {
        _OnBannerClicked += value;
      }
      remove {
        _OnBannerClicked -= value;
      }
    }

    public event System.Action OnBannerExpanded {
      add {
        _OnBannerExpanded += value;
      }
      remove {
        _OnBannerExpanded -= value;
      }
    }

    public event System.Action OnBannerCollapsed {
      add {
        _OnBannerCollapsed += value;
      }
      remove {
        _OnBannerCollapsed -= value;
      }
    }

    /// <summary>
    /// Each relay checks for null first, because invoking an event that has no subscribers would
    /// throw a NullReferenceException.
    /// </summary>
    private void BannerLoaded(float bannerHeight) {
      if(_OnBannerLoaded != null) {
        _OnBannerLoaded(bannerHeight);
      }
    }

    private void BannerFailed() {
      if(_OnBannerFailed != null) {
        _OnBannerFailed();
      }
    }

    private void BannerClicked() {
      if(_OnBannerClicked != null) {
        _OnBannerClicked();
      }
    }

    private void BannerCollapsed() {
      if(_OnBannerCollapsed != null) {
        _OnBannerCollapsed();
      }
    }

    private void BannerExpanded() {
      if(_OnBannerExpanded != null) {
        _OnBannerExpanded();
      }
    }

    /// <summary>
    /// Scans the placements linearly, so the first placement whose name matches wins. It returns
    /// null for an unknown name, and CreateBanner then does nothing.
    /// </summary>
    private string GetAdUnitId(string placement) {
      AdSupport.Log("Getting adUnitId for " + placement);
      foreach(BannerPlacement banner in banners) {
        if(banner.name == placement) {
          return banner.adUnitId;
        }
      }
      return null;
    }

    public bool IsInitialized() {
      return initialized;
    }

    /// <summary>
    /// configuration and its placements array must both be non-null, because both are dereferenced
    /// without a check.
    /// </summary>
    public void Initialize(BannerConfiguration configuration) {
      if(initialized) {
        AdSupport.Log("Already initialized!");
        return;
      }
      // The flag is set before the placements are registered. If the loop throws, the instance
      // still counts as initialized and cannot be retried.
      initialized = true;

      AdSupport.Log("Initializing banners");
      // Register all available banners
      foreach(BannerPlacement banner in configuration.placements) {
        AdSupport.Log("Banner placement " + banner.name + " with adUnitId " + banner.adUnitId);
        this.AddBanner(banner);
      }

      // Subscribe to MoPub events
      MoPubManager.onAdLoadedEvent += BannerLoaded;
      MoPubManager.onAdFailedEvent += BannerFailed;
      MoPubManager.onAdClickedEvent += BannerClicked;
      MoPubManager.onAdExpandedEvent += BannerExpanded;
      MoPubManager.onAdCollapsedEvent += BannerCollapsed;
    }

    /// <summary>
    /// Removes only the MoPub relays. The placement list and the initialized flag stay as they are,
    /// and any banner already created is not destroyed.
    /// </summary>
    public void Terminate() {
      MoPubManager.onAdLoadedEvent -= BannerLoaded;
      MoPubManager.onAdFailedEvent -= BannerFailed;
      MoPubManager.onAdClickedEvent -= BannerClicked;
      MoPubManager.onAdExpandedEvent -= BannerExpanded;
      MoPubManager.onAdCollapsedEvent -= BannerCollapsed;
    }

    /// <summary>
    /// Contains uses reference equality, because neither BannerPlacement nor AdPlacement overrides
    /// Equals. Two placement objects with the same name are both kept, and GetAdUnitId returns the
    /// one added first.
    /// </summary>
    public void AddBanner(BannerPlacement banner) {
      if(!banners.Contains(banner)) {
        banners.Add(banner);
      }
    }

    /// <summary>
    /// Every banner is created at the bottom centre. For an unknown placement only the log line
    /// runs.
    /// </summary>
    public void CreateBanner(string placement) {
      string adUnitId = GetAdUnitId(placement);
      AdSupport.Log("CreateBanner(" + placement + ") -> adUnit: " + adUnitId);
      if(adUnitId != null) {
        AdSupport.Log("Attempting to create banner with adUnitId: " + adUnitId);
        MoPub.createBanner(adUnitId, MoPubAdPosition.BottomCenter);
      }
    }

    /// <summary>
    /// Takes no placement. It acts on whichever banner MoPub currently holds, and so does
    /// ShowBanner.
    /// </summary>
    public void DestroyBanner() {
      AdSupport.Log("Destroy banner!");
      MoPub.destroyBanner();
    }

    public void ShowBanner(bool shouldShow) {
      AdSupport.Log("Attempting to show banner!");
      MoPub.showBanner(shouldShow);
    }
  }

  /// <summary>
  /// Adds no members; it exists so the JSON placements array has a concrete element type.
  /// </summary>
  [System.Serializable]
  public class BannerPlacement : AdPlacement {
  }

  [System.Serializable]
  public class BannerConfiguration {
    public BannerPlacement[] placements;
  }

}
