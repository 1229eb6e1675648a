/*
 * Drives the team screen with two tabs, my team and league. OnWillShow switches back to the team
 * tab, fills it from the cached team and registers team and league listeners. OnShow requests
 * fresh data, starts a periodic refresh and, after a short delay, asks the promote/demote popup to
 * open. OnWillHide cancels the refresh and removes the listeners, so registration is paired with
 * each showing. A null team update pops this view.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using Fenlera;
using Spitfire;

[RequireComponent(typeof(ViewController))]
public class TeamViewController : MonoBehaviour {

    /// <summary>
    /// InvokeRepeating and CancelInvoke use this name, so it must match the RefreshTeam method.
    /// </summary>
    static string s_refreshTeam = "RefreshTeam";
    /// <summary>
    /// Public and static, so a change applies to every later OnShow: with 60, the first refresh
    /// comes 1 second after showing and the next ones follow every 60 seconds.
    /// </summary>
    public static float s_refreshFrequency = 60f; 

    [SerializeField]
    private GameObject myTeamContent;

    [SerializeField]
    private GameObject leaugeContent;

    [SerializeField]
    private Text playerMatches;

    [SerializeField]
    private Text playerWins;

    [SerializeField]
    private Text playerLosses;

    [SerializeField]
    private TopBarButtonsController topButtonsController;

    [SerializeField]
    private Text playButtonText;

    // Chat
    [SerializeField]
    private ChatButtonController m_chatButtonController;

    [SerializeField]
    private TimeUntilChipsRefill m_timeUntilRefillText;

    // This can be null if no team
    Team m_team;

    DashboardController m_progressionController;

    /// <summary>
    /// The tab methods act only on a real change; this starts true because the team tab is the
    /// first one shown.
    /// </summary>
    bool m_teamVisible = true;

    // Static
    static RuzzleViewController s_viewController;	

	public static void Open() {
		Singleton<NavigationManager>.Instance.Push(s_viewController);
	}
	
    void Awake() {
		s_viewController = GetComponent<RuzzleViewController>();
		s_viewController.OnWillShow += OnWillShow;
		s_viewController.OnShown += OnShow;
		s_viewController.OnWillHide += OnWillHide;
	}

    void OnWillShow() {
        topButtonsController.ResetButtons();
        // If the league tab was left open, this switches back and destroys the league rows.
        MyTeamToggleClicked();
        // Without a team m_team is cleared, so the chat badge is not set from a team left earlier.
        if (TeamplayMethods.team != null) {
            m_team = TeamplayMethods.team;
            myTeamContent.GetComponent<TeamInfoController>().SetTeamData(m_team);
        } else {
            m_team = null;
            myTeamContent.GetComponent<TeamInfoController>().ResetTeamData();
        }
        SetChatNotification();

        // Chips
        m_timeUntilRefillText.OnChipWalletUpdated(CommerceMethods.GetCachedCommerceWalletChips());

        // Register
        TeamplayMethods.RegisterTeamListener(TeamUpdated);
        TeamplayMethods.RegisterTeamLeagueListener(LeagueUpdated);
		// An active team game turns the play label into continue, matching the branch in
		// ShowChooseOpponentView.
		if (TeamplayHelper.HasActiveTeamGame()) {
			playButtonText.DoEmojiText(LocalizationManager.Localize("TUTORIAL_BUTTON_CONTINUE"));
		} else {
			playButtonText.DoEmojiText(LocalizationManager.Localize("Play"));
		}

    }

    private void OnShow() {
        TeamplayMethods.ReadMyTeam();
        TeamplayMethods.ReadMyLeague();
        // The first timed refresh comes 1 second later and repeats the reads that were just
        // requested.
        InvokeRepeating(s_refreshTeam, 1f, s_refreshFrequency);
        // The popup is asked to open 0.1 seconds after this view is shown, and it opens only if it
        // has a division change to report.
        StartCoroutine(ShowPromoteDemotePopup());
    }

	void OnWillHide() {
        // CancelInvoke with no arguments cancels every pending Invoke on this component, not just
        // the refresh.
        CancelInvoke();
        TeamplayMethods.UnregisterTeamListener(TeamUpdated);
        TeamplayMethods.UnregisterTeamLeagueListener(LeagueUpdated);
	}

    void RefreshTeam() {
        TeamplayMethods.ReadMyTeam();
        TeamplayMethods.ReadMyLeague();
    }

    void TeamUpdated(Team team) {
        // Pop does not end this method, so it returns right after with a null team.
        if (team == null) {
            // no team, leave this view
            Singleton<NavigationManager>.Instance.Pop();
            return;
        }

        // Chips
        m_timeUntilRefillText.OnChipWalletUpdated(CommerceMethods.GetCachedCommerceWalletChips());

        // The team is stored before SetChatNotification, which reads m_team.
        m_team = team;
        SetChatNotification();
        SetPlayerMatchData();
        myTeamContent.GetComponent<TeamInfoController>().SetTeamData(team);
        myTeamContent.GetComponent<TeamInfoController>().SetPlayerDataTeamView();
    }

    void LeagueUpdated(TeamLeague league) {
        myTeamContent.GetComponent<TeamInfoController>().SetLeagueData(league);
    }

    void SetPlayerMatchData() {
        TeamMember playerMember = TeamplayHelper.GetPlayerTeamMember();

        // Each localized string is used as a format string, with the count as argument 0.
        playerMatches.text = String.Format(LocalizationManager.Localize("TEAM_TABLE_MATCHES_NUMBER"), playerMember.stats.played);
        playerWins.text = String.Format(LocalizationManager.Localize("TEAM_TABLE_WINS_NUMBER"), playerMember.stats.won);
        playerLosses.text = String.Format(LocalizationManager.Localize("TEAM_TABLE_LOSSES_NUMBER"), playerMember.stats.lost);
    }

    public void ShowChooseOpponentView() {
		// An active team game opens its summary instead of the opponent choice.
		if (TeamplayHelper.HasActiveTeamGame()) {
			TeamGameSummaryController.Open(TeamplayMethods.teamGame);
		} else {
        	ChooseOpponentController.Open();
		}
    }

    // Top Tab buttons
    public void LeagueToggleClicked() {
        // Change out the content
        if (m_teamVisible) {
            myTeamContent.SetActive(false);
            leaugeContent.SetActive(true);
            m_teamVisible = false;
            leaugeContent.GetComponent<LeagueViewController>().ShowLeagueView();
        }
    }

    public void MyTeamToggleClicked() {
        if (!m_teamVisible) {
            leaugeContent.SetActive(false);
            myTeamContent.SetActive(true);
            m_teamVisible = true;
            // League rows are destroyed on leaving the tab; ShowLeagueView builds them again the
            // next time.
            leaugeContent.GetComponent<LeagueViewController>().DestroyCells();
        }
    }

    IEnumerator ShowPromoteDemotePopup() {
        yield return new WaitForSeconds(0.1f);
        TeamPromoteDemotePopup.Open();
    }

    public void ShowTeamInfo() {
        TeamSettingsController.Open();
    }

    void SetChatNotification() {
        // With no team, the chat badge is left as it is.
        if (m_team != null) {
            int numberOfUnreadMessages = TeamplayHelper.GetNumberOfUnreadChatMessages(m_team.chatConversation);
            m_chatButtonController.SetTeamChatNotification(numberOfUnreadMessages, m_team);
        }
    }
}
