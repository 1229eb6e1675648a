/*
 * Ties a banner ad to the RuzzleViewController on the same object. When the view is about to show,
 * the banner is created once and then shown. When the view is hidden, the banner is hidden and
 * destroyed. Every step is skipped while UserMethods.AllowAds() returns false.
 */
using ObvoTec;
using UnityEngine;
using Fenlera;
using Spitfire;

public class AdsBannerController : MonoBehaviour {


    [SerializeField] private string m_bannerPlacement;
    /// <summary>
    /// Set after CreateBanner and cleared in HideBanner, so each show after a hide creates a fresh
    /// banner.
    /// </summary>
    private bool bannerCreated;

    private static RuzzleViewController s_viewController;

    void Awake()
    {
        s_viewController = GetComponent<RuzzleViewController>();

        s_viewController.OnWillShow += OnWillShow;
        s_viewController.OnHidden += OnHide;
    }

    private void OnWillShow()
    {
        LoadBanner();
        ShowBanner();
    }

    private void OnHide()
    {
        HideBanner();
    }

    private void LoadBanner()
    {
        Debug.Log("BANNER Load");
        if (!UserMethods.AllowAds())
        {
            return;
        }
        Debug.Log("BANNER ads allowed");
        // Creation also waits for the banner system to be initialized and for a placement to be
        // set. ShowBanner still runs when creation is skipped.
        if (AdSupport.Banner.IsInitialized() && !bannerCreated && m_bannerPlacement != null)
        {
            Debug.Log("BANNER create");
            AdSupport.Banner.CreateBanner(m_bannerPlacement);
            bannerCreated = true;
            Debug.Log("BANNER created");
		}
    }

    private void ShowBanner()
    {
        Debug.Log("BANNER Show");
        if (!UserMethods.AllowAds())
        {
            return;
        }
        AdSupport.Banner.ShowBanner(true);
        Debug.Log("BANNER Shown");
    }


    private void HideBanner()
    {
        if (!UserMethods.AllowAds())
        {
            return;
        }
        AdSupport.Banner.ShowBanner(false);
        AdSupport.Banner.DestroyBanner();
        bannerCreated = false;
    }
}
