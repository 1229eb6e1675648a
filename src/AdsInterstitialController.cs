/*
 * Shows an interstitial ad when back is pressed on the RuzzleViewController on the same object, if
 * showAdOnBack is set. LoadAd lets other code preload ads. Both paths take a list of three
 * placements from the game mode flags on AbstractGameController. They check practice, tournament,
 * normal and team play in that order, so the first flag that is true decides. Nothing happens
 * while UserMethods.AllowAds() returns false or while no mode flag is set.
 */
using ObvoTec;
using UnityEngine;
using Fenlera;
using Spitfire;

public class AdsInterstitialController : MonoBehaviour
{
    [SerializeField] private bool showAdOnBack;

    private static RuzzleViewController s_viewController;

    /// <summary>
    /// Each mode has three placements, and their array order is the order ShowInterstitialAds tries
    /// them in.
    /// </summary>
    private static readonly string[] s_gamesummaryPlacements = { "gamesummaryA", "gamesummaryB", "gamesummaryC" };
    private static readonly string[] s_tournamentPlacements = { "tournamentsummaryA", "tournamentsummaryB", "tournamentsummaryC" };
    private static readonly string[] s_practicePlacements = { "practiceA", "practiceB", "practiceC" };
    private static readonly string[] s_teamplayPlacements = { "teamplaysummaryA", "teamplaysummaryB", "teamplaysummaryC" };

    void Awake()
    {
        s_viewController = GetComponent<RuzzleViewController>();
        s_viewController.OnBackPressed += OnBackPressed;
    }

    private void OnBackPressed()
    {
        if (showAdOnBack)
        {
            ShowInterstitialAds();
        }
    }

    private void LoadInterstitialAds()
    {
        if (!UserMethods.AllowAds())
        {
            return;
        }
        // Modes are checked in the same order as in ShowInterstitialAds.
        string[] placements = null;
        if (AbstractGameController.isPracticeMode)
        {
            placements = s_practicePlacements;
        }
        else if (AbstractGameController.isTournamentMode)
        {
            placements = s_tournamentPlacements;
        }
        else if (AbstractGameController.isNormalGameMode)
        {
            placements = s_gamesummaryPlacements;
        }
        else if (AbstractGameController.isTeamPlayMode)
        {
            placements = s_teamplayPlacements;
        }
        if (placements != null)
        {
            AdSupport.Interstitial.LoadPlacement(placements);
        }
    }

    private void ShowInterstitialAds()
    {
        if (!UserMethods.AllowAds())
        {
            return;
        }

        string[] placements = null;
        if (AbstractGameController.isPracticeMode)
        {
            placements = s_practicePlacements;
        }
        else if (AbstractGameController.isTournamentMode)
        {
            placements = s_tournamentPlacements;
        }
        else if (AbstractGameController.isNormalGameMode)
        {
            placements = s_gamesummaryPlacements;
        }
        else if (AbstractGameController.isTeamPlayMode)
        {
            placements = s_teamplayPlacements;
        }

        if (placements == null)
        {
            return;
        }

        // Takes the first placement in array order that is both ready and passes the interstitial
        // timing check. For example, if A is not ready but B and C are, B is shown. If none
        // qualifies, nothing is logged or shown.
        string firstReadyPlacement = null;
        foreach (var placement in placements)
        {
            if (AdSupport.Interstitial.IsPlacementReady(placement) && AdSupport.Interstitial.IsTimeForInterstitial(placement))
            {
				firstReadyPlacement = placement;
				break;
            }
        }

        if (firstReadyPlacement != null)
        {
			// The chosen placement is logged as a ShowPlacement analytics event before the ad is
			// shown.
			var trackVars = DavinciConnector.TrackVars.Create().Add("firstReadyPlacement", firstReadyPlacement);
            DavinciEvents.LogEvent2("ShowPlacement", trackVars);
			AdSupport.Interstitial.ShowPlacement(firstReadyPlacement);
        }
    }

    public void LoadAd()
    {
        LoadInterstitialAds();
    }
}
