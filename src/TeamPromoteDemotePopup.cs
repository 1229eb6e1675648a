/*
 * Announces that the local team has moved to a new division. Awake stores the view controller in a
 * static field, so the static SetTeamLeague and Open only work after this component has awoken.
 * SetTeamLeague compares the division of the player's team in an archived league with the current
 * team division and sets a flag. Open pushes the view only while that flag is set, and OnShown
 * clears it, so one comparison shows the popup at most once. Update eases the background scroll
 * speed toward a target and slides the raw image's UV rect sideways.
 */
using UnityEngine;
using UnityEngine.UI;

using Fenlera;
using Spitfire;

[RequireComponent(typeof(ViewController))]
public class TeamPromoteDemotePopup : MonoBehaviour {

    [SerializeField]
    private Gradient leagueBackgroundGradient;

    [SerializeField]
    private Image leagueLogoImage;

    [SerializeField]
    private Image leagueTrophyImage;

    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text returnText;

    [SerializeField]
    private Text motivationText;

    [SerializeField]
    private Text congratulationText;

    /// <summary>
    /// Set to true only by SetupWithTeamLeague when the division has changed, and read by Open
    /// through ShouldShowPopup.
    /// </summary>
    bool m_didPromoteDemote = false;

    [SerializeField]
    private RawImage leagueBackgroundRawImage;

    bool m_shouldScrollBackground = false;
    /// <summary>
    /// Speed in UV units per second once the ease-in is complete.
    /// </summary>
    public float targetBackgroundScrollSpeed = 0.01f;
    float m_backgroundScrollSpeed = 0f;

    // Static
    static RuzzleViewController s_viewController;	

    public static void Open() {
        if (s_viewController.GetComponent<TeamPromoteDemotePopup>().ShouldShowPopup()) {
		    Singleton<NavigationManager>.Instance.Push(s_viewController);
        }
	}

    public static void SetTeamLeague(TeamLeague archivedLeague) {
        s_viewController.GetComponent<TeamPromoteDemotePopup>().SetupWithTeamLeague(archivedLeague);
    }
	
	void Awake() {
		s_viewController = GetComponent<RuzzleViewController>();
		s_viewController.OnWillShow += OnWillShow;
		s_viewController.OnShown += OnShow;
	}

    void OnWillShow () {
        // The scroll speed restarts from zero each time the popup is shown, so the background
        // eases in again.
        m_shouldScrollBackground = true;
        m_backgroundScrollSpeed = 0;
	}
	
	void OnShow() {
        m_didPromoteDemote = false;
    }

    public void Update()
    {
        if (m_shouldScrollBackground == true) {
            // Lerp with a factor of 3 * deltaTime approaches the target exponentially: at 60 fps
            // each frame closes about 5% of the remaining gap.
            m_backgroundScrollSpeed = Mathf.Lerp(m_backgroundScrollSpeed, targetBackgroundScrollSpeed, 3f * Time.deltaTime);
        } else {
            m_backgroundScrollSpeed = Mathf.Lerp(m_backgroundScrollSpeed, 0f, 3f * Time.deltaTime);
        }

        if(m_backgroundScrollSpeed > 0) {
            Rect currentRect = leagueBackgroundRawImage.uvRect;
            // At the target of 0.01 and 60 fps, the UV x offset grows by about 0.00017 per frame.
            currentRect.x += m_backgroundScrollSpeed * Time.deltaTime;
            leagueBackgroundRawImage.uvRect = currentRect;
        }
    }

    public void CloseDialog() {
        Singleton<NavigationManager>.Instance.Pop();
    }

    public bool ShouldShowPopup() {
        return m_didPromoteDemote;
    }

    #region Setup

    public void SetupWithTeamLeague(TeamLeague archivedTeamLeague) {
        Team archivedTeam = TeamplayHelper.GetMyTeamFromList(archivedTeamLeague.teams);

        /// need to do it this way as we don't want to show promote/demote 2 times
        if (Spitfire.TeamplayMethods.team != null) {
            // The same division means no move; the flag is cleared and the texts and images keep
            // whatever they showed before.
            if (TeamplayMethods.team.division == archivedTeam.division) {
                m_didPromoteDemote = false;
                return;
            }
        } else {
            // With no current team the flag keeps its previous value.
            return;
        }
        m_didPromoteDemote = true;

        // The visuals show the new, current division, not the archived one.
        AvatarFlagResources.Instance.SetGradientToDivision(leagueBackgroundGradient, TeamplayMethods.team.division);
        leagueLogoImage.sprite = AvatarFlagResources.Instance.GetLeagueLogo(TeamplayMethods.team.division);
        leagueTrophyImage.sprite = AvatarFlagResources.Instance.GetLeagueTrophy(TeamplayMethods.team.division);
        titleText.text = TeamplayHelper.GetDivisionName(TeamplayMethods.team.division);

        // A higher division number counts as a promotion; equal divisions have already returned,
        // so the else branch is a demotion.
        if (TeamplayMethods.team.division > archivedTeam.division) {
            congratulationText.text = LocalizationManager.Localize("TEAM_PROMOTE_TITLE");
            returnText.text = LocalizationManager.Localize("TEAM_PROMOTE_SUB_TITLE");
            motivationText.text = LocalizationManager.Localize("TEAM_PROMOTE_BLURB");
        } else {
            congratulationText.text = LocalizationManager.Localize("TEAM_DEMOTE_TITLE");
            returnText.text = LocalizationManager.Localize("TEAM_DEMOTE_SUB_TITLE");
            motivationText.text = LocalizationManager.Localize("TEAM_DEMOTE_BLURB");
        }
    }

    #endregion
}
