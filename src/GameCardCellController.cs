/*
 * Fills one card row of the main games list from a game and a cell kind, and passes taps back to
 * the list that owns it. SetCell stores both values and then dispatches on the kind to a filler
 * method, which sets the avatar and the two text lines and shows or hides the flag, last-updated
 * label, level star and chat badge. Game rows read their data from the stored game, while
 * random-opponent, invitation, tournament and team rows read shared resources and helper state
 * instead. The owning list calls SetCell first and one of the SetAs methods afterwards to pick the
 * background sprite and preferred height, and it assigns onCellClicked before any tap reaches
 * OnClick.
 */
using UnityEngine;
using UnityEngine.UI;

using Tacticsoft;

public class GameCardCellController : TableViewCell
{
	/// <summary>
	/// Signature of the tap callback; it receives this cell's kind and its game, which is null for
	/// rows created without one.
	/// </summary>
	public delegate void OnGameCardCellControllerClicked(MainTableViewContoller.CellKind cellkind, Spitfire.Game game);
	/// <summary>
	/// Preferred layout height for Single and Bottom rows, 15 units taller than normalHeaderHeight,
	/// which Top and Normal rows use.
	/// </summary>
	private const int biggerHeaderHeight = 140;
	private const int normalHeaderHeight = 125;

	// Inspector attached
	public ToggleUserImage avatarImage;
	public Text mainText;
	public Text secondaryText;
	/// <summary>
	/// Set by SetCell for each row; it picks the filler and decides in OnClick whether a tap is
	/// forwarded.
	/// </summary>
	public MainTableViewContoller.CellKind cellKind;
	public Image flag;
	public Image levelStar;
	/// <summary>
	/// Like levelStar, these objects keep their Text in child 0, which the fillers look up with
	/// GetChild(0).
	/// </summary>
	public GameObject chatNotification, lastUpdated;

	/// <summary>
	/// Game shown by this row; it is null for kinds built without one, so only the your-turn,
	/// waiting and finished fillers dereference it.
	/// </summary>
	private Spitfire.Game game;

	/// <summary>
	/// Position of the row within its group between headers and footer, recorded by the SetAs
	/// methods.
	/// </summary>
	public enum CellBackground
	{
		Normal,
		Bottom,
		Top,
		Single
	}

	// Cell Backgoround Images
	public Sprite normalImage, bottomImage, topImage, singleImage;
	private CellBackground cellBackgorund;
	/// <summary>
	/// Must be assigned before OnClick runs for any kind other than WaitingRandomOpponent, since it
	/// is invoked directly.
	/// </summary>
	public OnGameCardCellControllerClicked	onCellClicked;

	/// <summary>
	/// The kind is stored before filling because SetCellData and the tournament and team fillers
	/// branch on the field, not on a parameter.
	/// </summary>
	public void SetCell(Spitfire.Game game, MainTableViewContoller.CellKind cellKind)
	{
		this.cellKind = cellKind;
		this.game = game;
		SetCellData();
	}

	private void SetCellData()
	{
		// Each tournament and team kind shares one filler, which branches on cellKind again;
		// Header, Footer and PullToRefresh fall to default and leave the prefab's contents
		// unchanged.
		switch(cellKind)
		{
			case MainTableViewContoller.CellKind.YourTurnGames:
				SetYourTurnCellData();
				break;
			case MainTableViewContoller.CellKind.WaitingGames:
				SetWaitingCellData();
				break;
			case MainTableViewContoller.CellKind.FinishedGames:
				SetFinishedCellData();
				break;
			case MainTableViewContoller.CellKind.WaitingRandomOpponent:
				SetRandomOpponentCellData(false);
				break;
			case MainTableViewContoller.CellKind.ChallengeRandomOpponent:
				SetRandomOpponentCellData(true);
				break;
			case MainTableViewContoller.CellKind.PendingInvitation:
				SetPendingInviteCellData();
				break;
			case MainTableViewContoller.CellKind.TournamentPending:
			case MainTableViewContoller.CellKind.TournamentActive:
			case MainTableViewContoller.CellKind.TournamentFinished:
				SetTournamentCellData();
				break;
			case MainTableViewContoller.CellKind.TeamPlayNoTeam:
			case MainTableViewContoller.CellKind.TeamPlayHasTeam:
			case MainTableViewContoller.CellKind.TeamPlayActiveGame:
			case MainTableViewContoller.CellKind.TeamPlayClaimReward:
				SetTeamPlayCellData();
				break;
			default:
				Debug.Log("DEFAULT");
				break;
		}
	}

	private void SetYourTurnCellData()
	{
		GeneralCellData();
		// The displayed round is CurrentRound.round plus one, so a stored value of 0 is shown as
		// round 1.
		mainText.DoEmojiText(string.Format(LocalizationManager.Localize("Playing with {0}"), game.Opponent.usernameStripped));
		secondaryText.text = string.Format(LocalizationManager.Localize("Ready to play round {0}"), game.CurrentRound.round + 1);
	}

	private void SetWaitingCellData()
	{
		GeneralCellData();
		mainText.DoEmojiText(string.Format(LocalizationManager.Localize("Playing with {0}"), game.Opponent.usernameStripped));
		secondaryText.text = string.Format(LocalizationManager.Localize("Round {0}, opponents turn"), game.CurrentRound.round + 1);
	}

	/// <summary>
	/// Shared setup for active games: it shows the flag and last-updated label before calling the
	/// setters below, so SetFlagIcon and SetLastUpdatedTimeLabel can disable or hide them again
	/// when the language or the time is -1.
	/// </summary>
	private void GeneralCellData()
	{
		avatarImage.SetImage(game.Opponent, false);
		this.lastUpdated.SetActive (true);
		flag.gameObject.SetActive (true);
		SetFlagIcon (game.language);
		SetLastUpdatedTimeLabel (game.lastUpdated);
		SetChatNotification ();
		SetLevel ();
	}

	/// <summary>
	/// Finished games show neither the flag nor the time; the secondary line summarizes the outcome
	/// instead.
	/// </summary>
	private void SetFinishedCellData()
	{
		avatarImage.SetImage(game.Opponent, false);
		this.lastUpdated.SetActive(false);
		flag.gameObject.SetActive(false);
		mainText.DoEmojiText(string.Format(LocalizationManager.Localize("Game with {0}"), game.Opponent.usernameStripped));
		secondaryText.text = GetFinishedGameStateString(game);
		SetChatNotification();
		SetLevel ();
	}

	private void SetRandomOpponentCellData(bool challenge)
	{
		// The avatar sprite comes from the AvatarFlagResources component on the scene object named
		// WorldScripts; if that object is absent, the avatar keeps whatever it showed before.
		GameObject objectWithAvatarData = GameObject.Find ("WorldScripts");
		if (objectWithAvatarData != null) {
			avatarImage.SetImage (objectWithAvatarData.GetComponent<AvatarFlagResources> ().randomOpponentAvatar);
		}

		// False is the row for a search already under way, true is the row offering to start one;
		// both hide the game-only decorations below.
		if (challenge == false) {
			mainText.DoEmojiText (LocalizationManager.Localize ("Waiting for random opponent"));
			secondaryText.text = string.Empty;
		} else {
			mainText.DoEmojiText (LocalizationManager.Localize ("MAIN_RANDOM_OPPONENT_CELL_TITLE_2"));
			secondaryText.text = LocalizationManager.Localize ("MAIN_RANDOM_OPPONENT_CELL_SUBTITLE_2");
		}
		this.lastUpdated.SetActive(false);
		flag.gameObject.SetActive(false);
		levelStar.gameObject.SetActive(false);
		this.chatNotification.SetActive(false);
	}

	private void SetPendingInviteCellData()
	{
		// The count comes from the list controller's static invite list, filled during the last
		// SetupCellData, because this row's game is null.
		int numberOfPendingInvites = MainTableViewContoller.GetPendingInvites().Count;
		GameObject objectWithAvatarData = GameObject.Find ("WorldScripts");
		if (objectWithAvatarData != null) {
			avatarImage.SetImage (objectWithAvatarData.GetComponent<AvatarFlagResources> ().pendingAvatar);
		}
		this.lastUpdated.SetActive(false);
		flag.gameObject.SetActive(false);
		levelStar.gameObject.SetActive(false);
		mainText.DoEmojiText(LocalizationManager.Localize("Pending game invitations"));
		// Counts above one use the plural format, so 3 gives the three-friends text; one or fewer
		// use the fixed singular text.
		if (numberOfPendingInvites > 1) {
			secondaryText.text = string.Format (LocalizationManager.Localize ("Waiting for {0} friends to accept game"), numberOfPendingInvites);
		} else {
			secondaryText.text = LocalizationManager.Localize ("Waiting for 1 friend to accept game");
		}
		this.chatNotification.SetActive(false);
	}

	private void SetTournamentCellData()
	{
		GameObject objectWithAvatarData = GameObject.Find ("WorldScripts");
		if (objectWithAvatarData != null) {
			avatarImage.SetImage (objectWithAvatarData.GetComponent<AvatarFlagResources> ().tournamentAvatar);
		}
		// Every optional element is hidden first, and the active and finished branches below turn
		// back on only what they need.
		this.flag.gameObject.SetActive(false);
		lastUpdated.SetActive(false);
		levelStar.gameObject.SetActive (false);
		mainText.DoEmojiText (LocalizationManager.Localize ("TOURNAMENT_MENU_CELL_TITLE"));
		secondaryText.text = string.Empty;
		if (cellKind == MainTableViewContoller.CellKind.TournamentActive) {
			lastUpdated.SetActive (true);
			lastUpdated.transform.GetChild (0).GetComponent<Text> ().text = string.Format (LocalizationManager.Localize ("TOURNAMENT_MENU_CELL_DAY_X"), Spitfire.TournamentHelper.GetCurrentDay ());
			// Both placements are shown one higher than the helper returns, so a daily placement
			// of 0 appears as 1.
			secondaryText.text = string.Format (LocalizationManager.Localize ("TOURNAMENT_MENU_CELL_DESCRIPTION_ACTIVE"), Spitfire.TournamentHelper.GetMeDailyPlacement () + 1, Spitfire.TournamentHelper.GetMeWeeklyPlacement () + 1);

		} 
		if (cellKind == MainTableViewContoller.CellKind.TournamentFinished) {
			// With no reward, the finished row keeps the empty secondary text that was set above.
			if (Spitfire.TournamentHelper.GetMyWeeklyTournamentParticipant ().reward != null) {
				secondaryText.text = string.Format (LocalizationManager.Localize ("TOURNAMENT_MENU_CELL_DESCRIPTION_FINISHED"), Spitfire.TournamentHelper.GetMyWeeklyTournamentParticipant ().reward.amount);
			}
		}
		chatNotification.SetActive(false);
	}

	private void SetTeamPlayCellData() {
		// Decorations are reset first because the same filler handles all four team states, and
		// only the has-team state re-enables any of them.
		flag.gameObject.SetActive(false);
		this.lastUpdated.SetActive (false);
		levelStar.gameObject.SetActive(false);
		this.chatNotification.SetActive (false);

		switch (cellKind) {
		case MainTableViewContoller.CellKind.TeamPlayClaimReward: {
				avatarImage.SetImage (AvatarFlagResources.Instance.GetTeamAvatarFromId (Spitfire.TeamplayMethods.team.icon));
				mainText.DoEmojiText (LocalizationManager.Localize ("TEAM_MAIN_CELL_TITLE"));
				int reward = Spitfire.TeamplayHelper.GetRewardAmount ();
				// Reuses the tournament finished-text format, filled with the team reward amount.
				secondaryText.text = string.Format (LocalizationManager.Localize ("TOURNAMENT_MENU_CELL_DESCRIPTION_FINISHED"), reward);
				break;
			}
		case MainTableViewContoller.CellKind.TeamPlayActiveGame: {
				avatarImage.SetImage (AvatarFlagResources.Instance.GetTeamAvatarFromId (Spitfire.TeamplayMethods.team.icon));
				mainText.DoEmojiText (string.Format (LocalizationManager.Localize ("TEAM_MAIN_CELL_TITLE_GAME_WITH_X"), Spitfire.TeamplayMethods.teamGame.Opponent.username));
				secondaryText.text = string.Format (LocalizationManager.Localize ("Ready to play round {0}"), Spitfire.TeamplayMethods.teamGame.round + 1);
				break;
			}
		case MainTableViewContoller.CellKind.TeamPlayHasTeam: {
				// Day 1 and a single team are the defaults when no league is loaded; with a
				// league, the day is computed from its start date and the count from its team
				// list.
				int day = 1;
				int numOfParticipatingTeams = 1;
				if (Spitfire.TeamplayMethods.teamLeague != null) {
					day = Spitfire.CommonHelper.GetCurrentDay (Spitfire.TeamplayMethods.teamLeague.startDate);
					numOfParticipatingTeams = Spitfire.TeamplayMethods.teamLeague.teams.Count;
				}
				lastUpdated.SetActive (true);
				lastUpdated.transform.GetChild (0).GetComponent<Text> ().text = string.Format (LocalizationManager.Localize ("TOURNAMENT_MENU_CELL_DAY_X"), day);
				
				string teamName = LocalizationManager.Localize ("TEAM_MAIN_CELL_TITLE");
				// The placeholder position 1/1 stays until the team is fetched; after that it
				// becomes the team's position over the participating-team count, so position 3
				// among 8 teams gives 3/8.
				string positionString = "" + 1 + "/" + 1;
				int chatCount = 0;
				Sprite avatar = AvatarFlagResources.Instance.defaultTeamAvatar;
				if (Spitfire.TeamplayHelper.IsTeamFetched ()) {
					teamName = Spitfire.TeamplayMethods.team.name;
					chatCount = Spitfire.TeamplayHelper.GetNumberOfUnreadChatMessages (Spitfire.TeamplayMethods.team.chatConversation);
					avatar = AvatarFlagResources.Instance.GetTeamAvatarFromId (Spitfire.TeamplayMethods.team.icon);
					positionString = "" + Spitfire.TeamplayMethods.team.stats.position + "/" + numOfParticipatingTeams;
				}
				mainText.DoEmojiText (teamName);
				avatarImage.SetImage (avatar);
				
				secondaryText.text = string.Format (LocalizationManager.Localize ("TOURNAMENT_PANEL_PLACE_X"), positionString);
				
				// chat notification?
				if (chatCount > 0) {
					// The badge was hidden at the top of the method, so it only needs turning on
					// when there are unread messages.
					this.chatNotification.SetActive (true);
					this.chatNotification.transform.GetChild (0).GetComponent<Text> ().text = chatCount.ToString ();
				}
				break;
			}
		case MainTableViewContoller.CellKind.TeamPlayNoTeam: {
				avatarImage.SetImage (AvatarFlagResources.Instance.defaultTeamAvatar);
				mainText.DoEmojiText(LocalizationManager.Localize("TEAM_MAIN_CELL_TITLE"));
				secondaryText.DoEmojiText(LocalizationManager.Localize("TEAM_MAIN_CELL_SUBTITLE"));
				break;
			}
		}

	}

	/// <summary>
	/// A resignation takes precedence over the scores; otherwise the scores decide between win,
	/// loss and draw, so 250 against 180 gives the won text with both numbers.
	/// </summary>
	private string GetFinishedGameStateString(Spitfire.Game game)
	{
		string statusText;
		if(game.IsGameResigned)
		{
			// When MyScore is exactly 300 the first key is used; any other score in a resigned
			// game uses the lost-by-resign key.
			if(game.MyScore == 300){
				statusText = LocalizationManager.Localize ("MAIN_COMPLETED_GAME_RESIGN_OPPONENT_FORMAT");
			}
			else{
				statusText = LocalizationManager.Localize("REMATCH_ALERT_TITLE_LOST_RESIGN");
			}
		}
		else if(game.MyScore > game.OpponentScore)
			statusText = string.Format(LocalizationManager.Localize("You won! Score: {0} - {1}"), game.MyScore, game.OpponentScore);
		else if(game.MyScore < game.OpponentScore)
			statusText = string.Format(LocalizationManager.Localize("You lost! Score: {0} - {1}"), game.MyScore, game.OpponentScore);
		else
			statusText = string.Format(LocalizationManager.Localize("It's a draw! Score: {0} - {1}"), game.MyScore, game.OpponentScore);
		return statusText;
	}

	private void SetLevel()
	{
		levelStar.gameObject.SetActive (true);
		// The opponent's level goes into the star's first child, and the star is made visible for
		// every row that calls this.
		levelStar.transform.GetChild (0).GetComponent<Text> ().text = game.Opponent.GetLevel().ToString();
	}

	/// <summary>
	/// A value of -1 hides the label; otherwise hours are floored for display, so 2.7 hours gives 2
	/// h.
	/// </summary>
	private void SetLastUpdatedTimeLabel(long lastUpdatedTime)
	{
		if (lastUpdatedTime == -1) {
			lastUpdated.SetActive(false);
		}
		else {

			double hourDifference = Spitfire.CommonMethods.HoursSinceLastUpdate(lastUpdatedTime);

			// Floor already turns values from 0 up to 0.5 into 0, so this clamp matters for
			// negative differences: -0.2 would otherwise display as -1 h.
			if (hourDifference < 0.5) {
				hourDifference = 0;
			}
			
			lastUpdated.transform.GetChild (0).GetComponent<Text> ().text = (System.Math.Floor (hourDifference)) + " h";
		}
	}

	private void SetFlagIcon(int language)
	{
		// A value of -1 disables the Image component rather than its GameObject; any other value
		// looks up the flag sprite for that language in the shared resources.
		if (language == -1) {
			flag.enabled = false;
		}
		else {
			// Get reference to global class with avatars
			GameObject objectWithAvatarData = GameObject.Find ("WorldScripts");
			if (objectWithAvatarData != null) {
				flag.sprite = objectWithAvatarData.GetComponent<AvatarFlagResources>().GetFlagFromLanguage(language);			}
		}
	}

	private void SetChatNotification() {
		// The badge is set both ways here, so a count of zero or less hides it.
		int chatCount = GameHelper.GetNumberOfUnreadChatMessages(game.chatConversation);
		if (chatCount > 0) {
			chatNotification.SetActive(true);
			chatNotification.transform.GetChild(0).GetComponent<Text>().text = chatCount.ToString();
		}
		else {
			chatNotification.SetActive(false);
		}
	}

	/// <summary>
	/// Each SetAs method swaps the background sprite, records the position and sets the
	/// LayoutElement height; Single and Bottom get the taller height, Top and Normal the shorter
	/// one.
	/// </summary>
	public void SetAsSingle()
	{
		GetComponent<Image>().sprite 								= singleImage;
		cellBackgorund 												= CellBackground.Single;
		GetComponent<LayoutElement>().preferredHeight				= biggerHeaderHeight;
	}
	
	public void SetAsTop()
	{
		GetComponent<Image>().sprite 								= topImage;
		cellBackgorund 												= CellBackground.Top;
		GetComponent<LayoutElement>().preferredHeight				= normalHeaderHeight;
	}
	
	public void SetAsBottom()
	{
		GetComponent<Image>().sprite 								= bottomImage;
		cellBackgorund 												= CellBackground.Bottom;
		GetComponent<LayoutElement>().preferredHeight				= biggerHeaderHeight;
	}
	
	public void SetAsNormal()
	{
		GetComponent<Image>().sprite 								= normalImage;
		cellBackgorund 												= CellBackground.Normal;
		GetComponent<LayoutElement>().preferredHeight				= normalHeaderHeight;
	}

	public void OnClick()
	{
		// Taps on the row for a search under way are ignored; every other kind is forwarded,
		// including rows whose game is null.
		if (cellKind == MainTableViewContoller.CellKind.WaitingRandomOpponent) {
			return;
		}

		onCellClicked(cellKind, game);
	}
}
