/*
 * Runs the home screen: on show it fills the top bar with the player's profile, the team-play
 * ribbon and the unread team chat count, fetches game and team data, and then keeps polling on a
 * timer until the view hides. Every data arrival, whether from the game-list listener, the team
 * callbacks or Clear, goes through OnGameListRefreshed, which rebuilds the table, offers the first
 * pending invite as a popup and resets the pull-to-refresh control. The static view controller is
 * only set in Awake, so the static Open, PopTo and Clear need an instance to have woken first.
 * When an invite popup hides, the invites still in the stored list are offered next.
 */
using UnityEngine;
using System.Collections;
using Fenlera;
using System;
using Spitfire;
using System.Collections.Generic;
using DavinciConnector;
using SampleClassLibrary.IAP;
using SampleClassLibrary;

[RequireComponent(typeof(Fenlera.ViewController))]
public class MainViewController : MonoBehaviour
{
	[SerializeField]
	private ToggleUserImage m_profileImage;
	[SerializeField]
	private UnityEngine.UI.Text m_username;
	[SerializeField]
	private MainTableViewContoller m_tableView;
	[SerializeField]
	private UnityEngine.UI.Text m_teamPlayRibbon;
	[SerializeField]
	private GameObject m_chatNotifiationTeamPlay;
	
	private PullToRefreshController m_ptrController;
	/// <summary>
	/// Seconds between polls, 60 by default; it is static, so a non-zero server value applied in
	/// OnWillShow stays in force for later instances too.
	/// </summary>
	private static float s_refreshFrequency = 60.0f;
	private static RuzzleViewController s_viewController;
	/// <summary>
	/// Invites most recently offered; its head is the invite the open popup refers to, and the
	/// popup handlers act on and remove that head.
	/// </summary>
	private List<Game> m_processedGameInvites = new List<Game>();

	public static void Open()
	{
		NavigationManager.Instance.SetViewControllerAsRoot(s_viewController);
	}

	public static void PopTo()
	{
		NavigationManager.Instance.PopToViewController(s_viewController);
	}

	public static void Clear()
	{
		// Re-runs the refresh handler on the live instance so the table and invite popup reflect
		// the current cache.
		s_viewController.GetComponent<MainViewController>().OnGameListRefreshed();
	}
	
	void Awake()
	{
		// The sibling view controller's events drive the show and hide lifecycle, and
		// pull-to-refresh triggers the same Refresh that showing the view does.
		s_viewController = GetComponent<RuzzleViewController>();
		s_viewController.OnWillShow += OnWillShow;
		s_viewController.OnShown += OnShow;
		s_viewController.OnWillHide += OnWillHide;
		s_viewController.OnBackPressed += HandleAndroidBackButton;
		m_teamPlayRibbon.text = LocalizationManager.Localize("RIBBON_COMING_SOON");
		
		m_tableView.CreateStaticCells();
		
		m_ptrController = GetComponentInChildren<PullToRefreshController>();
		m_ptrController.pullToRefreshActivated += Refresh;
	}

	public void Refresh()
	{
		// Team data is read only when team play is unlocked; both callbacks end in
		// OnGameListRefreshed whether or not they report an error.
		GameMethods.GetAllGameLists();
		if (TeamplayHelper.IsTeamPlayEnabledAndUnlocked())
		{
			TeamplayMethods.ReadMyTeam(TeamUpdated);
			TeamplayMethods.ReadMyLeague(TeamLeagueUpdated);
		}
	}

	void OnWillShow()
	{
		// With no player, the top bar and listeners are left untouched, though OnShow still
		// refreshes and starts polling.
		if (UserMethods.Player == null) return;
		
		// Zero means there is no server override, so the current interval is kept.
		if (CommonMethods.mainRefreshTime != 0)
		{
			s_refreshFrequency = (float)CommonMethods.mainRefreshTime;
		}

		SetTopbarProfile();
		SetTopbarTeamPlay();
		GameMethods.RegisterListener(OnGameListRefreshed);
		CommonMethods.SettingsUpdatedEvent += OnSettingsUpdated;
	}
	
	void OnShow()
	{
		Refresh();
		// Starts the polling loop, which OnWillHide ends with StopAllCoroutines.
		StartCoroutine(RefreshGameLists());
		
		if (UserMethods.Player == null) return;
		
		// The rate-us prompt is tried only when the pause popup was not shown, so at most one of
		// the two appears.
		if (!GamePausePermissionManager.TryShowGamePausePopup())
		{
			IncentivisedRateUsPopupController.TryShowRateUs();
		}
		if (AchievementMethods.newlyCompletedAchievements.Count > 0)
		{
			AchievementHelper.ShowAchievementDetailPopup();
		}
	}
	
	void OnWillHide()
	{
		StopAllCoroutines();
		GameMethods.UnregisterListener(OnGameListRefreshed);
	}

	void OnSettingsUpdated(RuzzleSettings settings)
	{
		SetTopbarTeamPlay();
		Refresh();
	}

	private void TeamUpdated(Team team, Error error)
	{
		OnGameListRefreshed();
	}

	private void TeamLeagueUpdated(TeamLeague league, Error error)
	{
		OnGameListRefreshed();
	}
	
	/// <summary>
	/// Each pass waits the interval, refreshes, then starts a fresh copy of itself, giving an
	/// endless poll (every 60 s by default). These team reads pass no callback, so the ribbon is
	/// set from the team data already held.
	/// </summary>
	IEnumerator RefreshGameLists ()
	{
		yield return new WaitForSeconds(s_refreshFrequency);
		GameMethods.GetAllGameLists();
		if (TeamplayHelper.IsTeamPlayEnabledAndUnlocked())
		{
			TeamplayMethods.ReadMyTeam();
			TeamplayMethods.ReadMyLeague();
			SetTopbarTeamPlay();
		}
		StartCoroutine(RefreshGameLists());
	}

	public void OnGameListRefreshed()
	{
		m_tableView.SetupCellData();
		// The cached Invites are cast to List<Game>; the popup method then decides whether to
		// prompt.
		ShowGameInvitePopup(GameMethods.GetAllGameListsFromCache().Invites as List<Game>);
		m_ptrController.ResetRefresh();
	}
	
	public void ShowGameInvitePopup(List<Game> invites)
	{
		// Popups are offered only while this controller's view is on top, so invites that arrive
		// behind another screen wait for a later refresh.
		if (invites.Count > 0 && NavigationManager.Instance.CurrentView.GetComponent<MainViewController>() != null)
		{
			// Don't show the same game invite twice
			if (m_processedGameInvites.Count > 0 && m_processedGameInvites[0].id == invites[0].id)
			{
				// Only the heads are compared: a stored [A, B] and an incoming [A, B, C] both
				// start with A, so nothing is shown.
				return;
			}

			// Keeps a reference to the given list rather than a copy, so the removals in the
			// handlers act on that same list object.
			m_processedGameInvites = invites;

			MessageChoiceAlertData data = new MessageChoiceAlertData();

			// The invite's type separates team invites from game invites; a team invite names the
			// inviter's team from player1User, while a game invite names the Opponent.
			if (m_processedGameInvites[0].type == TeamplayHelper.TeamInviteType)
			{
				// Team invite
				if (TeamplayHelper.IsTeamPlayEnabledAndUnlocked())
				{
					data.OnConfirm = InviteToTeamPopupConfirm;
					data.OnCancel = InviteToTeamPopupCancel;
					data.titleText = LocalizationManager.Localize("TEAM_INVITE_TITLE");
					data.bodyText = String.Format(LocalizationManager.Localize("TEAM_INVITE_DIALOG_LANGUAGE"), m_processedGameInvites[0].player1User.usernameStripped, m_processedGameInvites[0].player1User.teamDetails.name, BoardConstants.GetLanguageStringForIndex(m_processedGameInvites[0].language));
					data.confirmButtonText = LocalizationManager.Localize("JOIN");
					data.cancelButtonText = LocalizationManager.Localize("Cancel");
				}
				else
				{
					// Decline team play invites if feature is not unlocked, and offer the rest
					GameMethods.DeclineGameInvite(m_processedGameInvites[0].id, m_processedGameInvites[0].language);
					m_processedGameInvites.RemoveAll(x => x.id == m_processedGameInvites[0].id);
					InvitesPopupHidden();
					return;
				}
			}
			else
			{
				// Regular game invite
				data.OnConfirm = InviteToGamePopupConfirm;
				data.OnCancel = InviteToGamePopupCancel;
				data.titleText = LocalizationManager.Localize("Game Invite");
				data.bodyText = String.Format(LocalizationManager.Localize("{0} has invited you to a game (Language: {1})"), m_processedGameInvites[0].Opponent.usernameStripped, BoardConstants.GetLanguageStringForIndex(m_processedGameInvites[0].language));
				data.confirmButtonText = LocalizationManager.Localize("GAME_INVITE_ACCEPT");
				data.cancelButtonText = LocalizationManager.Localize("Cancel");
			}

			// Set in both branches, so hiding the popup hands the stored list back to this method.
			data.OnHidden = InvitesPopupHidden;
			s_viewController.ShowPopup(data);
		}
	}

	void InviteToGamePopupConfirm()
	{
		InviteToGamePopupDelegate(true);
	}
	
	void InviteToGamePopupCancel()
	{
		InviteToGamePopupDelegate(false);
	}

	/// <summary>
	/// Both buttons act on the head invite; an empty list returns before anything is indexed.
	/// </summary>
	void InviteToGamePopupDelegate(bool confirm)
	{
		if (m_processedGameInvites.Count == 0)
		{
			return;
		}

		if (confirm)
		{
			// Accepting passes the invite type along with the id and language, while declining
			// needs only the id and language.
			GameMethods.AcceptGameInvite(m_processedGameInvites[0].id, m_processedGameInvites[0].language, m_processedGameInvites[0].type);
		}
		else
		{
			GameMethods.DeclineGameInvite(m_processedGameInvites[0].id, m_processedGameInvites[0].language);
		}
		
		// Dropping the handled invite lets the next one become the head.
		m_processedGameInvites.RemoveAll(x => x.id == m_processedGameInvites[0].id);
	}

	void InviteToTeamPopupConfirm()
	{
		InviteToTeamPopupDelegate(true);
	}
	
	void InviteToTeamPopupCancel()
	{
		InviteToTeamPopupDelegate(false);
	}
	
	void InviteToTeamPopupDelegate(bool confirm)
	{
		if (confirm)
		{
			// Joining uses the inviter's team id, and JoinTeamDone reports the outcome; the invite
			// is declined on both paths, so it leaves the invite list either way.
			TeamplayMethods.JoinTeam(m_processedGameInvites[0].player1User.teamDetails.teamId, JoinTeamDone);
		}
		
		// Decline invite - Just remove others in case they have already been accepted
		GameMethods.DeclineGameInvite(m_processedGameInvites[0].id, m_processedGameInvites[0].language);
		m_processedGameInvites.RemoveAll(x => x.id == m_processedGameInvites[0].id);
	}

	void JoinTeamDone(TeamResult result, Error error)
	{
		if (null == error)
		{
			// Opens the team screen, which itself does nothing unless team play is unlocked.
			ShowTeamPlayView();
		}
		else
		{
			s_viewController.ShowConnectionErrorPopup();
		}		
	}
	
	public void InvitesPopupHidden()
	{
		// The handled invite has left the list: the rest are offered as new ones.
		List<Game> remaining = m_processedGameInvites;
		m_processedGameInvites = new List<Game>();
		ShowGameInvitePopup(remaining);
	}

	public void SetTopbarProfile()
	{
		if (UserMethods.Player != null)
		{
			// A null or empty usernameStripped makes FirstCharToUpper throw here.
			m_profileImage.SetImage((DavinciConnector.User)UserMethods.Player, false);
			m_username.DoEmojiText(FirstCharToUpper(UserMethods.Player.usernameStripped));
		}
	}

	private void SetTopbarTeamPlay()
	{
		// When unlocked, the ribbon's parent is hidden. Otherwise it shows the unlock level if the
		// feature is enabled but locked, and keeps the coming-soon text from Awake if the feature
		// is disabled.
		if (TeamplayHelper.IsTeamPlayEnabledAndUnlocked())
		{
			m_teamPlayRibbon.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			m_teamPlayRibbon.transform.parent.gameObject.SetActive(true);

			if (TeamplayHelper.IsTeamPlayEnabled())
			{
				// GetComponentInChildren also searches the ribbon's own object, so this can return
				// m_teamPlayRibbon itself.
				UnityEngine.UI.Text ribbon = m_teamPlayRibbon.GetComponentInChildren<UnityEngine.UI.Text>();
				if (ribbon != null)
				{
					ribbon.text = string.Format(LocalizationManager.Localize("RIBBON_TEXT_SHORT"), GameConfigurationMethods.GetLevelForFeature(GameFeature.TeamPlay));
				}
			}
		}

		SetChatNotificationTeamPlay();
	}
	
	public void ShowProfileView()
	{
		ProfileController.Open();
	}
	
	public void ShowTournamentView()
	{
		// Checked in the order pending, finished, active; when none of them holds, the tap does
		// nothing.
		if (TournamentHelper.IsTournamentPending())
		{
			TournamentWelcomeController.Open();
		}
		else if(TournamentHelper.IsTournamentFinished())
		{
			TournamentRewardController.Open();
		}			
		else if (TournamentHelper.IsTournamentActive())
		{
			TournamentTopListController.Open();
		}
	}

	public void ShowTeamPlayView()
	{
		if (TeamplayHelper.IsTeamPlayEnabledAndUnlocked() == false)
		{
			// FTUE not complete
			return;
		}
		
		if (TeamplayHelper.IsInTeam())
		{
			TeamViewController.Open();
		}
		else
		{
			TeamTutorialController.Open();
		}
	}
	
	/// <summary>
	/// Uppercases only the first character using the current culture, so "bob" becomes "Bob"; null
	/// or empty input throws ArgumentException.
	/// </summary>
	public static string FirstCharToUpper(string input) 
	{
		if (String.IsNullOrEmpty(input))
		{
			throw new ArgumentException("input is null");
		}
		return input[0].ToString().ToUpper() + input.Substring(1);
	}

	void HandleAndroidBackButton()
	{
		RuzzleCustomActivator activator = s_viewController.GetComponent<RuzzleCustomActivator>();
		// Back does nothing unless this view's activator is active.
		if (activator.isActive)
		{
			// The setting defaults to 1, so the confirm dialog shows unless settings hold another
			// value; the dialog sets no cancel handler.
			if (CommonMethods.GetSettingProperty("BackButtonDialogEnabled", 1) == 1)
			{
				MessageChoiceAlertData data = new MessageChoiceAlertData();
				data.OnConfirm = QuitApplicationDelegate;
				data.titleText = LocalizationManager.Localize("QUIT_APPLICATION_TITLE");
				data.bodyText = LocalizationManager.Localize("QUIT_APPLICATION_DESCRIPTION");
				data.confirmButtonText = LocalizationManager.Localize("QUIT_APPLICATION_EXIT_BUTTON");
				data.cancelButtonText = LocalizationManager.Localize("Cancel");
				
				s_viewController.ShowPopup(data);
			}
			else
			{
				QuitApplicationDelegate();
			}
		}
	}
	
	public void QuitApplicationDelegate()
	{
		Application.Quit();
	}

	void SetChatNotificationTeamPlay()
	{
		// Hidden first, so every path that finds locked team play, no team or no unread messages
		// leaves the badge off.
		m_chatNotifiationTeamPlay.SetActive(false);

		if (TeamplayHelper.IsTeamPlayEnabledAndUnlocked())
		{
			if (TeamplayMethods.team != null)
			{
				int numUnreadMessages = TeamplayHelper.GetNumberOfUnreadChatMessages(TeamplayMethods.team.chatConversation);
				if (numUnreadMessages > 0)
				{
					m_chatNotifiationTeamPlay.SetActive(true);
					m_chatNotifiationTeamPlay.GetComponentInChildren<UnityEngine.UI.Text>().text = numUnreadMessages.ToString();
				}
			}
		}
	}
}
