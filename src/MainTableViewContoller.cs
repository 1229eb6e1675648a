/*
 * Builds the vertical list of rows on the main screen from the cached game lists and routes row
 * taps to the matching screen. SetupCellData resets its lists and destroys the previous rows, then
 * sorts active games into your-turn and waiting and splits requests into a random-opponent search
 * flag and friend invitations. It then instantiates rows under the content parent in a fixed order
 * and finally gives each game card a background that depends on its neighbours. Rows are recorded
 * in m_cells in creation order, which the background rules rely on; the pull-to-refresh row is
 * created separately and is not part of that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using Spitfire;

using Tacticsoft;

public class MainTableViewContoller : MonoBehaviour
{
	/// <summary>
	/// PlayerPrefs key under which confirming the clear action stores DateTime.Now.Ticks.
	/// </summary>
	private const string ClearGamesKey = "clear.completed.games.date";

	/// <summary>
	/// Header, Footer and PullToRefresh are structural kinds; the others select a game card filler
	/// or a tap action.
	/// </summary>
	public enum CellKind
	{
		Header,
		YourTurnGames,
		WaitingGames,
		FinishedGames,
		PendingInvitation,
		WaitingRandomOpponent,
		ChallengeRandomOpponent,
		TournamentPending,
		TournamentActive,
		TournamentFinished,
		Footer,
		TeamPlayNoTeam,
		TeamPlayHasTeam,
		TeamPlayActiveGame,
		TeamPlayClaimReward,

		PullToRefresh
	};

	[SerializeField] private GameObject m_headerPrefab;
	[SerializeField] private GameObject m_gameCellPrefab;
	[SerializeField] private GameObject m_teamPlayCellPrefab;
	[SerializeField] private GameObject m_footerPrefab;
	[SerializeField] private GameObject m_refreshPrefab;
	[SerializeField] private RectTransform m_parentContent;
	[SerializeField] private PullToRefreshController m_pullToRefreshController;
	[SerializeField] private MainViewController m_mainViewController;
	
	private int								m_numInstancesCreated;
	private PullToRefreshCell 								m_pullToRefreshCell;

	private List <MainViewCellDescription>	m_cells = new List<MainViewCellDescription>();
	private List<Game> 						m_yourTurnGames 						= new List<Game>();
	private List<Game> 						m_waitingGames 							= new List<Game>();
	/// <summary>
	/// Static so that GameCardCellController can read its count through GetPendingInvites; it is
	/// cleared and refilled on every SetupCellData.
	/// </summary>
	private static List<Game> 				m_pendingInvites 						= new List<Game>();
	/// <summary>
	/// Set by SeparateInvites when a request has opponent id -1, and reset at the start of each
	/// rebuild.
	/// </summary>
	public static bool						waitingForRandomOpponent				{ get; set; }
	/// <summary>
	/// Pairs a row object with its kind, so the background rules can inspect neighbouring rows
	/// without querying components.
	/// </summary>
	struct MainViewCellDescription
	{
		public GameObject 		cell;
		public CellKind	 		cellKind;
				
		public MainViewCellDescription(GameObject cell, CellKind cellKind)
		{
			this.cell 										= cell;
			this.cellKind 									= cellKind;			
		}
	}

	/// <summary>
	/// The pull-to-refresh row survives rebuilds because it is never added to m_cells, which
	/// DestroyCells empties.
	/// </summary>
	public void CreateStaticCells()
	{
		CreatePullToRefreshCell();
	}

	public void SetupCellData()
	{
		// Everything is rebuilt from scratch: the lists and the flag are reset before the cache is
		// read, otherwise games would repeat across refreshes.
		m_yourTurnGames.Clear();
		m_waitingGames.Clear();
		m_pendingInvites.Clear();
		DestroyCells();
		waitingForRandomOpponent = false;

		// The three lists must be List<Game> instances, because the as casts give null otherwise
		// and the loops that follow iterate them.
		GameLists lists = GameMethods.GetAllGameListsFromCache();
		SeparateActiveGames(lists.Games as List<Game>);
		SeparateInvites(lists.Requests as List<Game>);
		SetupCellList(lists.FinishedGames as List<Game>);
		
		// Backgrounds come last because each row's look depends on the kinds of the rows around
		// it.
		SetCellBackgrounds();
	}

	private void SetupCellList(List<Game> finishedGames)
	{
		// The random-match offer appears only when no game awaits the player's move and no search
		// is already running.
		if (m_yourTurnGames.Count == 0 && !waitingForRandomOpponent) {
			CreateCell (m_gameCellPrefab, null, CellKind.ChallengeRandomOpponent);
		}

		foreach (Game game in m_yourTurnGames) 
		{
			CreateCell(m_gameCellPrefab, game, CellKind.YourTurnGames);
		}

		if (TeamplayHelper.IsTeamPlayEnabledAndUnlocked ()) {
			CreateCell (m_gameCellPrefab, null, TeamplayHelper.GetTeamplayCellState ());	
		}

		// Tournament main menu cell
		if (TournamentHelper.IsTournamentPending ()) {
			CreateCell(m_gameCellPrefab, null, CellKind.TournamentPending);	
		}

		if (TournamentHelper.IsTournamentActive ()) {
			CreateCell(m_gameCellPrefab, null, CellKind.TournamentActive);	
		}

		// The waiting section appears when any of its three sources has entries, ordered as the
		// search row, then one combined invitations row, then the waiting games.
		if (m_waitingGames.Count > 0 || waitingForRandomOpponent || m_pendingInvites.Count > 0)
		{
			// Create header
			CreateHeaderCell("Waiting for opponent", false);

			// Add random opponent search cell
			if (waitingForRandomOpponent) {
				CreateCell(m_gameCellPrefab, null, CellKind.WaitingRandomOpponent);
			}

			// Add pending invites cell
			if (m_pendingInvites.Count > 0) {
				CreateCell(m_gameCellPrefab, null, CellKind.PendingInvitation);
			}

			// Add waiting game cells
			foreach (Game game in m_waitingGames) 
			{
				CreateCell(m_gameCellPrefab, game, CellKind.WaitingGames);
			}
		}
		// A finished tournament alone is enough to show the completed section with its clear
		// button.
		if (finishedGames.Count > 0 || TournamentHelper.IsTournamentFinished ()) {

			// Create header
			CreateHeaderCell("Completed Games", true);

			if (TournamentHelper.IsTournamentFinished ()) {
				CreateCell(m_gameCellPrefab, null, CellKind.TournamentFinished);
			}


			// Add finished game cells
			foreach (Game game in finishedGames) 
			{
				CreateCell(m_gameCellPrefab, game, CellKind.FinishedGames);
			}
		}

		// Footer		
		CreateFooterCell();
	}

	private void DestroyCells()
	{
		// Emoji images anywhere under this object, inactive ones included, are destroyed
		// immediately, while Destroy only queues the rows themselves for removal at the end of the
		// frame.
		EmojiImage[] emojiImages = GetComponentsInChildren<EmojiImage> (true);
		if (emojiImages != null) {
			foreach(EmojiImage emojiImage in emojiImages)
			{
				if(emojiImage != null)
					DestroyImmediate(emojiImage.gameObject);
			}			
		}
			
		foreach (MainViewCellDescription mvCell in m_cells) 
		{
			Destroy(mvCell.cell);
		}
		m_cells.Clear();
	}

	private void CreatePullToRefreshCell()
	{
		GameObject cell =(GameObject) Instantiate(m_refreshPrefab, Vector3.zero, Quaternion.identity);
		cell.transform.SetParent(m_parentContent,false);		
			
		m_pullToRefreshCell = cell.GetComponent<PullToRefreshCell>();
		// The controller receives a reference to this row, since this class does not keep it in
		// m_cells.
		m_pullToRefreshController.pullToRefreshCell = m_pullToRefreshCell;
	}

	private void CreateHeaderCell(string title, bool hasClearButton)
	{
		GameObject cell = (GameObject) Instantiate(m_headerPrefab);
		cell.transform.SetParent(m_parentContent,false);
		
		cell.GetComponent<HeaderCellController>().SetTitle(title, hasClearButton);

		// Runtime listeners are cleared before the clear handler is attached.
		if (hasClearButton) {
			cell.GetComponent<HeaderCellController>().clearAllGamesButton.onClick.RemoveAllListeners();
			cell.GetComponent<HeaderCellController>().clearAllGamesButton.onClick.AddListener(OnClearAllGamesClicked);
		}

		// Headers are recorded so that the background rules treat them as group boundaries.
		m_cells.Add(new MainViewCellDescription(cell, MainTableViewContoller.CellKind.Header));
	}

	private void CreateCell (GameObject prefab ,Game game, CellKind cellkind)
	{
		GameObject cell = (GameObject) Instantiate(prefab);
		cell.transform.SetParent(m_parentContent,false);

		GameCardCellController gameCardCellController = cell.GetComponent<GameCardCellController>();
		// The row is filled before the callback is assigned; the fillers do not touch the
		// callback.
		gameCardCellController.SetCell(game, cellkind);
		gameCardCellController.onCellClicked = OnCellClick;

		m_cells.Add(new MainViewCellDescription(cell, cellkind));
	}

	private void CreateFooterCell()
	{
		GameObject cell = (GameObject) Instantiate(m_footerPrefab);
		cell.transform.SetParent(m_parentContent,false);
		
		m_cells.Add(new MainViewCellDescription(cell, MainTableViewContoller.CellKind.Footer));  
	}

	private void SeparateActiveGames (List<Game> activeGames)
	{
		// A game whose current round waits for the opponent goes to the waiting list and any other
		// game to the your-turn list, keeping the cache order within each.
		foreach (Game game in activeGames) 
		{
			// Check if current round is waiting for opponent and put game in correct list
			if (game.CurrentRound.WaitingForOpponent) {
				m_waitingGames.Add(game);
			}
			else {
				m_yourTurnGames.Add(game);
			}
		}
	}

	private void SeparateInvites(List<Game> requests)
	{
		// Requests with opponent id -1 only set the flag, so several of them still produce a
		// single search row.
		foreach (Game request in requests) 
		{
			if (request.Opponent.userId == -1) {
				waitingForRandomOpponent = true;
			}
			else {
				m_pendingInvites.Add(request);
			}
		}
	}

	/// <summary>
	/// Only rows that carry a GameCardCellController get a background; headers and the footer are
	/// skipped but still count as neighbours. The checks run Single, Top, Bottom, Normal and the
	/// first match wins, so in Header, A, B, Footer row A is Top and B is Bottom, while Header, A,
	/// Header makes A Single.
	/// </summary>
	private void SetCellBackgrounds()
	{
		for (int i = 0; i < m_cells.Count; i ++) 
		{
			GameCardCellController cellBackground = m_cells[i].cell.GetComponent<GameCardCellController>();
			
			if (cellBackground != null) {
				if (IsSingleCell(i)){
					cellBackground.SetAsSingle();
				}
				else if (IsTopCell(i)) {
					cellBackground.SetAsTop();
				}
				else if (IsBottomCell(i)) {
					cellBackground.SetAsBottom();
				}
				else {
					cellBackground.SetAsNormal();
				}
			}
		}
	}

	/// <summary>
	/// This is only true at row 0 or after a header when the next row is a header or footer. The last row of the list
	/// never matches, because it needs a row after it.
	/// </summary>
	private bool IsSingleCell(int row)
	{
		// if it's the only cell, it's the top and the bottom
		if (m_cells.Count > row + 1) {
			// check for Header cells in between
			if (row == 0 || m_cells[row-1].cellKind == CellKind.Header) {
				if (m_cells[row+1].cellKind == CellKind.Header ||
				    m_cells[row+1].cellKind == CellKind.Footer) {
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Same position test as IsSingleCell, except that the next row must be another card.
	/// </summary>
	private bool IsTopCell(int row)
	{
		// if it's the first cell in a group, but not the last, it's the top
		if (m_cells.Count > row + 1) {
			// check for Header cells in between
			if (row == 0 || m_cells[row-1].cellKind == CellKind.Header) {
				if (m_cells[row+1].cellKind != CellKind.Header &&
				    m_cells[row+1].cellKind != CellKind.Footer) {
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Looks only at the next row, so it also matches first-in-group rows; SetCellBackgrounds tests
	/// IsSingleCell first so those rows stay Single.
	/// </summary>
	private bool IsBottomCell(int row)
	{
		// if it's the last cell in the group, check main view kind 
		if (m_cells.Count > row + 1) {
			if (m_cells[row+1].cellKind == CellKind.Header ||
			    m_cells[row+1].cellKind == CellKind.Footer) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Each dedicated kind opens its own screen; any other row with a game opens the classic
	/// summary, and header, footer or null-game rows do nothing.
	/// </summary>
	public void OnCellClick(MainTableViewContoller.CellKind cellKind, Game game)
	{
		if(cellKind == CellKind.PendingInvitation) {
			InvitedListController.Open ();

		} else if (cellKind == CellKind.TournamentPending) {

			TournamentWelcomeController.Open();

		} else if (cellKind == CellKind.TournamentActive) {

			TournamentOverviewController.Open();

		} else if (cellKind == CellKind.TournamentFinished) {	

			TournamentRewardController.Open();

		} else if (cellKind == CellKind.ChallengeRandomOpponent) {

			GameMethods.RequestRandomOpponent(FilePersistantManager.GetCurrentLanguage());
			StartCoroutine(AddWatingForRandomOpponentAfterDelay());

		} else if (cellKind == CellKind.TeamPlayClaimReward) {

		  	TeamRewardPopup.Open(TeamplayMethods.archivedLeague);

		} else if (cellKind == CellKind.TeamPlayNoTeam) {

			TeamTutorialController.Open ();

		} else if(cellKind == CellKind.TeamPlayActiveGame) {

			TeamGameSummaryController.Open(game);

		} else if (cellKind == CellKind.TeamPlayHasTeam){

			TeamViewController.Open();

		} else if (game != null){			
			ShowClassicGameSummaryView(game);
		}
	}

	void ShowClassicGameSummaryView(Game game)
	{
		ClassicGameSummaryController.Open (game);
	}

	/// <summary>
	/// Waits 0.2 seconds and then rebuilds the whole list; if the cache then holds a request with
	/// opponent id -1, the waiting row for the search appears.
	/// </summary>
	public IEnumerator AddWatingForRandomOpponentAfterDelay()
	{
		yield return new WaitForSeconds (0.2f);
		SetupCellData ();
		StopCoroutine(AddWatingForRandomOpponentAfterDelay());
	}

	/// <summary>
	/// Only confirming the popup runs ClearGamesConfirmDelegate; cancelling leaves the list as it
	/// is.
	/// </summary>
	public void OnClearAllGamesClicked()
	{
		MessageChoiceAlertData choiceData = new MessageChoiceAlertData();
		choiceData.OnConfirm = ClearGamesConfirmDelegate;
		choiceData.titleText = LocalizationManager.Localize("Remove completed games?");
		choiceData.bodyText = string.Format(LocalizationManager.Localize("Are you sure you want to remove all completed games?"));
		choiceData.confirmButtonText = LocalizationManager.Localize("Remove");
		choiceData.cancelButtonText = LocalizationManager.Localize("Cancel");
		m_mainViewController.GetComponent<RuzzleViewController>().ShowPopup(choiceData);
	}

	public void ClearGamesConfirmDelegate()
	{
		// Saves the current time under ClearGamesKey and rebuilds the list from the cache.
		PlayerPrefsX.SetLong (ClearGamesKey, System.DateTime.Now.Ticks);	
		SetupCellData ();
	}

	/// <summary>
	/// Returns the live static list rather than a copy, so callers see it cleared and refilled on
	/// every rebuild.
	/// </summary>
	public static List<Game> GetPendingInvites ()
	{
		return m_pendingInvites;
	}
}
