/*
 * Feeds a table view with either a friends ranking or a global ranking, switched by the header
 * cell's tabs. Row 0 is the header, and the friends list may end in a Facebook login row.
 * SetupTopListView starts several sources: the cached and fetched friend lists, the player's own
 * statistics, Facebook friends who play, and the global ranking. Each callback merges into
 * friendsRanking or replaces globalRanking, re-sorts by ranking where needed and reloads the
 * table.
 */
using UnityEngine;
using System.Collections.Generic;
using Tacticsoft;
using Spitfire;

public class TopListContentController : MonoBehaviour, ITableViewDataSource {

	public TopListCellController userPrefab;
	public TopBarButtonsController topButtonsPrefab;
	public LoginFacebookCellContoller loginFbPrefab;
	public TableView tableView;
	private int m_numInstancesCreated = 0;
	public bool addGameStatisticsCell = true;

	private List<Spitfire.RuzzleUser> friendsRanking = new List<Spitfire.RuzzleUser>();
	private List<Spitfire.RankUser> globalRanking = new List<Spitfire.RankUser>();

	/// <summary>
	/// Which tab is shown; the row count, the cell chosen per row and which callbacks reload the
	/// table all depend on it.
	/// </summary>
	private bool friendsTopListVisible = true;
	private bool showLoginWithFBCell;

	private FacebookIntegration facebook;

	/// <summary>
	/// Keeps the player from being added twice when both the direct statistics result and its
	/// callback deliver them.
	/// </summary>
	private bool playerAdded;

	public void SetupTopListView() {
		
		tableView.dataSource = this;

		friendsRanking.Clear();

		facebook = GameObject.FindGameObjectWithTag ("Facebook").GetComponent<FacebookIntegration> ();

		int currentLanguage = FilePersistantManager.GetCurrentLanguage(); 

		RuzzleUserList myRuzzleUsers = Spitfire.UserMethods.GetMyRuzzleFriends(currentLanguage, GotMyRuzzleFriendsCallback);
		// When logged out, a login row is offered; when logged in, Facebook friends are merged now
		// if already fetched, otherwise FacebookDone is set as the callback, replacing any earlier
		// one.
		if (!Facebook.Unity.FB.IsLoggedIn) {
			showLoginWithFBCell = true;
		}
		else {
			showLoginWithFBCell = false;
			if (FacebookIntegration.ruzzleUsers == null) {
				facebook.onFacebookReceivedAllDataDone = FacebookDone;
			}
			else {
				FacebookDone ();
			}
		}

		if (myRuzzleUsers != null) {
			AddPlayer ();
			if (myRuzzleUsers.users != null) {
				this.DontAddDublicatesToList (myRuzzleUsers.users);
			}
		}

		Spitfire.GameMethods.FetchGlobalRanking (currentLanguage, RecivedGlobalRanking);
	}

	// TableView Methods
	public int GetNumberOfRowsForTableView(TableView tableView)
	{
		// Friends mode counts the header, each friend and the optional login row: 5 friends with
		// the login row give 7 rows, row 6 being the login row; global mode counts the header plus
		// entries.
		if (friendsTopListVisible) { 

			if (showLoginWithFBCell)
				return friendsRanking.Count + 2;
			else
				return friendsRanking.Count + 1;
		}
		else 
			return globalRanking.Count + 1;
	}

	public float GetHeightForRowInTableView(TableView tableView, int row)
	{
		if (row == 0) { 
			return ((topButtonsPrefab.transform as RectTransform).rect.height);
		} else if (friendsTopListVisible && showLoginWithFBCell && row == friendsRanking.Count + 1) {
			return ((loginFbPrefab.transform as RectTransform).rect.height);
		}

		return ((userPrefab.transform as RectTransform).rect.height);
	}

	public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
	{
		if (row == 0) {
			TopBarButtonsController cell = tableView.GetReusableCell(topButtonsPrefab.reuseIdentifier) as TopBarButtonsController;
			// Handlers and labels are set only on a newly made cell, so a reused header keeps the
			// subscriptions it was created with.
			if (cell == null)
			{
				cell = GameObject.Instantiate(topButtonsPrefab) as TopBarButtonsController;
				cell.name = "TopBarButtonsController_" + ++m_numInstancesCreated;

				cell.onLeftClicked += FriendsRankingClicked;
				cell.onRightClicked += GlobalRankingClicked;

				cell.LabelsTopButtons ("RANKING_BUTTON_FRIENDS", "RANKING_BUTTON_GLOBAL");
				cell.ResetButtons ();
			}

			return cell;
		} else if (friendsTopListVisible && showLoginWithFBCell && row == friendsRanking.Count + 1) {
			return CreateFacebookCell();
		}


		TopListCellController cell2 = tableView.GetReusableCell(userPrefab.reuseIdentifier) as TopListCellController;
		if (cell2 == null)
		{
			cell2 = GameObject.Instantiate(userPrefab) as TopListCellController;
			cell2.name = "TopListCellController_" + ++m_numInstancesCreated;
		}

		// Rows are offset by one for the header, so row 1 shows entry 0.
		if (friendsTopListVisible)
			cell2.SetCellData(friendsRanking[row-1], row);
		else
			cell2.SetCellData(globalRanking[row-1], row);

		return cell2;
	}

	private LoginFacebookCellContoller CreateFacebookCell() {

		LoginFacebookCellContoller cell = tableView.GetReusableCell(loginFbPrefab.reuseIdentifier) as LoginFacebookCellContoller;
		if (cell == null)
		{
			cell = GameObject.Instantiate (loginFbPrefab) as LoginFacebookCellContoller;
			cell.name = "LoginFacebookCellContoller_" + ++m_numInstancesCreated;

			cell.onFacebookLoginClicked += FacebookLoginClicked;
		}

		return cell;
	}

	// End TableView Methods

	public void ResetTableView()
	{
	}

	private void GotMyRuzzleFriendsCallback(RuzzleUserList userList, DavinciConnector.Error error) {

		// Takes the server list only when it has at least as many users as the current list: with
		// 4 current entries, Count - 1 = 3 needs 4 or more users.
		if (userList != null && userList.users != null && (friendsRanking.Count - 1) < userList.users.Count) {
			// The callback's list object is taken over, not copied, so the player entry added next
			// goes into that same list.
			friendsRanking = userList.users;
			AddPlayer ();
			SortFriendsRankingAndReload ();
		}
	}

	private void SortFriendsRankingAndReload() {
		friendsRanking.Sort(delegate(RuzzleUser x, RuzzleUser y) {                
			return y.ranking.CompareTo(x.ranking);
		});

		if (friendsTopListVisible)
			tableView.ReloadData ();
	}

	private void AddPlayer() {

		// When GetPlayerStats returns a value, the player is added here; PlayerStatsRecived,
		// passed as its callback, adds the player only if this has not happened.
		UserStatistic playerStat = StatisticMethods.GetPlayerStats(FilePersistantManager.GetCurrentLanguage(), PlayerStatsRecived);
		if (playerStat != null ) {
			playerAdded = true;
			friendsRanking.Add(new RuzzleUser() { userId = playerStat.userId, avatarId = Spitfire.UserMethods.Player.avatarId, ranking = (int) playerStat.ranking, 
				username = UserMethods.Player.username });
		}
	}

	public void PlayerStatsRecived(UserStatistic userStats, DavinciConnector.Error error) {
		if (!playerAdded && userStats != null) {
			playerAdded = true;
			friendsRanking.Add(new RuzzleUser() { userId = userStats.userId, avatarId = Spitfire.UserMethods.Player.avatarId, ranking = (int) userStats.ranking, 
				username = UserMethods.Player.username });
			SortFriendsRankingAndReload ();
		}
	}

	void RecivedGlobalRanking (RankingWrapper globalRank, DavinciConnector.Error error) {

		if (error != null) {
			Debug.Log("There was an error: " + error);
		}
		else {			
			// Replaces the global list wholesale; the table reloads only if the global tab is on
			// screen.
			globalRanking = globalRank.rankingWrapper;
			if (!friendsTopListVisible)
				tableView.ReloadData ();
		}
	}

	public void FriendsRankingClicked() {

		if (friendsTopListVisible == false) {
			friendsTopListVisible = true;
			tableView.ReloadData ();
		}
	}

	public void GlobalRankingClicked() {

		if (friendsTopListVisible == true) {
			friendsTopListVisible = false;
			tableView.ReloadData ();
		}
	}

	public void FacebookLoginClicked() {
		facebook.onFacebookReceivedAllDataDone = FacebookDone;
		facebook.Login (onFacebookLoginDone);
		// The flag is cleared before login completes, and the login row disappears at the next
		// ReloadData.
		showLoginWithFBCell = false;
	}

	public void onFacebookLoginDone(bool success) {
	}

	public void FacebookDone() {

		List<string> userIds = new List<string> ();
		foreach (var ruzzleUser in FacebookIntegration.ruzzleUsers) {
			userIds.Add (ruzzleUser.facebookId);
		}

		// No server request is made when there are no Facebook users.
		if (userIds.Count > 0) {
			UserMethods.GetFacebookUsersById (userIds, FilePersistantManager.GetCurrentLanguage(), FacebookUsersWithRuzzle);
		}
	}

	void FacebookUsersWithRuzzle (Spitfire.RuzzleUserList listUsers, DavinciConnector.Error error) {
		if (listUsers != null && listUsers.user != null) {
			DontAddDublicatesToList (listUsers.user);
		}
	}

	private void DontAddDublicatesToList(List<RuzzleUser> listUsers) {

		listUsers.Reverse ();
		foreach (var user in listUsers) {
			// The caller's list is reversed in place first, and duplicates are matched by
			// facebookId only, so an entry already present wins.
			if (!friendsRanking.Exists(item => item.facebookId == user.facebookId)) {
				friendsRanking.Add (user);
			}
		}

		friendsRanking.Sort(delegate(RuzzleUser x, RuzzleUser y) {                
			return y.ranking.CompareTo(x.ranking);
		});

		tableView.ReloadData ();
	}
}
