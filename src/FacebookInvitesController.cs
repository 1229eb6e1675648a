/*
 * Shows the player's social-network friends in a table: a single loading row until friend data
 * arrives, then a header, friends already playing, a second header, and friends who can be
 * invited. OnWillShow either waits for the integration's data-ready event or logs in first, and
 * FacebookDone then copies the shared friend lists, clears the loading flag and reloads the table.
 * The ITableViewDataSource methods build and reuse cells from a shared row layout, and friend
 * cells report clicks by row. Clicking a playing friend stores the row and asks for confirmation
 * before sending a game invite, while clicking any other friend sends an invite at once, and both
 * update the friendship achievement.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Tacticsoft;
using Spitfire;
using UnityEngine.UI;
using Facebook.Unity;
using Fenlera;

[RequireComponent (typeof(ViewController))]
public class FacebookInvitesController : MonoBehaviour, ITableViewDataSource {
	public UserCellController friendPrefab;
	public HeaderCellController headerPrefab;
	public EmptyCellController loadingPrefab;

	public TableView tableView;

	private int numInstancesCreated;
	private FacebookIntegration facebook;
	private List<RuzzleUser> usersWithRuzzle = new List<RuzzleUser>();
	private List<FacebookFriend> invitableFriends = new List<FacebookFriend>();
	private int pendingInvitedUserRow;

	private bool loading = true;

	/// <summary>
	/// Captured in Awake, so Open relies on an instance having already woken.
	/// </summary>
	private static RuzzleViewController s_viewController;
	
	public static void Open ()
	{
		Singleton<NavigationManager>.Instance.Push(s_viewController);
	}

	void Awake () 
	{
		s_viewController = GetComponent<RuzzleViewController>();
		s_viewController.OnWillShow += OnWillShow;
		tableView.dataSource = this;
	}

	void OnWillShow ()
	{
		facebook = GameObject.FindGameObjectWithTag("Facebook").GetComponent<FacebookIntegration>();
		if (FB.IsLoggedIn) {
			// Wait for the facebook callback if we need it. 
			// If its already set just call it.
			if(FacebookIntegration.ruzzleUsers == null) { 
				facebook.onFacebookReceivedAllDataDone -= FacebookDone;
				facebook.onFacebookReceivedAllDataDone += FacebookDone;
			}
			else {
				FacebookDone();
			}
		} else {
			// Assignment replaces any handlers already on the event, so only FacebookDone runs
			// after login.
			facebook.onFacebookReceivedAllDataDone = FacebookDone;
			facebook.Login(onFacebookLoginDone);
		}
		// Reloads at once, so the table shows the loading row, or the full list if FacebookDone
		// already ran above; loading never becomes true again after that.
		tableView.ReloadData();
	}

	public int GetNumberOfRowsForTableView (TableView tableView) 
	{
		if(loading) {
			return 1;
		}
		else {
			// Counts one header before each group: with 3 playing and 2 invitable friends, rows 0
			// and 4 are headers, 1–3 are playing friends and 5–6 are invitable, 7 rows in all.
			return usersWithRuzzle.Count + invitableFriends.Count + 2;
		}
	}

	public float GetHeightForRowInTableView (TableView tableView, int row) 
	{
		if (loading) {
			var cellSize = (loadingPrefab.transform as RectTransform).rect;
			return cellSize.height;
		}

		else if (IsHeaderCell (row)) {
			var cellSize = (headerPrefab.transform as RectTransform).rect;
			return cellSize.height;
		} 

		else if (IsBottomCell (row)) {
			var cellSize = (friendPrefab.transform as RectTransform).rect;
			// Each group's last cell is drawn as a bottom cell and gets 20 extra units of height.
			return cellSize.height+20;
		}
		else {
			var cellSize = (friendPrefab.transform as RectTransform).rect;
			return cellSize.height;
		}
	}

	public TableViewCell GetCellForRowInTableView (TableView tableView, int row) 
	{
		string reusableCellIdentifier = GetReusableCellIdentifier(row);
		TableViewCell cell = tableView.GetReusableCell (reusableCellIdentifier);

		if (cell == null) {
			if (reusableCellIdentifier == headerPrefab.reuseIdentifier) {
				cell = Instantiate (headerPrefab);
				cell.name = "Header_" + (++numInstancesCreated);
			}

			else if(reusableCellIdentifier == loadingPrefab.reuseIdentifier) {
				cell = Instantiate (loadingPrefab);
				cell.name = "Loading_" + (++numInstancesCreated);
			}
			else {
				cell = Instantiate (friendPrefab);
				cell.name = "Friend_" + (++numInstancesCreated);
				(cell as UserCellController).onUserCellClicked += OnUserCellClicked;
			}
		}	
		SetCellData (row, cell);
		return cell;
	}

	private string GetReusableCellIdentifier(int row) {
		if(loading) {
			return loadingPrefab.reuseIdentifier;
		}
		if (IsHeaderCell (row)) {
			return headerPrefab.reuseIdentifier;
		} else {
			return friendPrefab.reuseIdentifier;
		} 
	}

	private bool IsBottomCell(int row)
    {
        // Row N is the last playing friend and row N+M+1 the last invitable one. When N is 0, row
        // 0 also matches, but callers test IsHeaderCell first.
        return row == usersWithRuzzle.Count + invitableFriends.Count + 1 || row == usersWithRuzzle.Count;
    }

	private bool IsHeaderCell(int row)
    {
		return (row == 0 || row == usersWithRuzzle.Count + 1);
    }

	private void SetCellData(int row, TableViewCell cell)
	{
		if(loading) {
			(cell as EmptyCellController).SetText("Loading...");
		}
		else if(IsHeaderCell(row)) {
			if(row == 0)
				(cell as HeaderCellController).SetTitle("Friends playing Rumble", false);
			else
				(cell as HeaderCellController).SetTitle("Friends not playing Rumble", false);
		}
		else {
			UserCellController userCell = (cell as UserCellController);
			if(IsBottomCell(row)) {
				userCell.SetAsBottom();
			}
			else {
				userCell.SetAsNormal();
			}

			if(row - 1 < usersWithRuzzle.Count) {
				// True when any cached game request has this friend's user id as its opponent.
				bool isInviteable = Spitfire.GameMethods.GetAllGameListsFromCache().Requests.Any(game => game.Opponent.userId == usersWithRuzzle[row-1].userId);

				userCell.SetCellForFacebookFriend(usersWithRuzzle[row - 1], string.Empty, row, isInviteable);
			}
			else {
				// Skips both headers and the playing rows: with 3 playing friends, row 5 maps to
				// invitable index 0.
				int invitableIndex = row - usersWithRuzzle.Count - 2;
				userCell.SetCellForFacebookFriend(invitableFriends[invitableIndex], row, false);
			}
		}
    }

	public void onFacebookLoginDone(bool success)
	{
	}

	public void FacebookDone()
	{
		if (facebook != null) {
			facebook.onFacebookReceivedAllDataDone -= FacebookDone;
		}

		if (FacebookIntegration.ruzzleUsers != null) {
			usersWithRuzzle = FacebookIntegration.ruzzleUsers;
		}

		if (FacebookIntegration.invitableFriends != null) {
			invitableFriends = FacebookIntegration.invitableFriends;
		}

		loading = false;

		tableView.ReloadData();
	}

	public void OnUserCellClicked (int row)
	{
		if(row - 1 < usersWithRuzzle.Count) {
			InvitePlayerToGame(row - 1);
		}
		else {
			// InviteFriend subtracts N+1 more, so with 3 playing friends row 6 passes 5 and
			// resolves to invitable index 1.
			InviteFriend(row - 1);
		}

	}

	public void InvitePlayerToGame(int row)
	{
		// Kept as an index into usersWithRuzzle until the popup's confirm callback reads it.
		pendingInvitedUserRow = row;
		MessageChoiceAlertData data = new MessageChoiceAlertData();
		data.OnConfirm = InviteConfirmDelegate;
		data.titleText = string.Format(LocalizationManager.Localize("Invite {0} to a game?"), usersWithRuzzle[row].usernameStripped);
		data.confirmButtonText = LocalizationManager.Localize("Invite");
		data.cancelButtonText = LocalizationManager.Localize("Cancel");
		s_viewController.ShowPopup(data);
	}

	public void InviteConfirmDelegate()
	{
		GameMethods.SendGameInvite(usersWithRuzzle[pendingInvitedUserRow].userId, FilePersistantManager.GetCurrentLanguage ());
		Singleton<NavigationManager>.Instance.Pop();

		Friendly.UpdateFriendlyAchievement();
		if(AchievementMethods.newlyCompletedAchievements.Count > 0) {
			AchievementHelper.ShowAchievementDetailPopup();
		}
	}

	public void InviteFriend(int row)
	{
		int friendRow = row - usersWithRuzzle.Count - 1;
		string[] _selectFriends = new string[1];
		_selectFriends[0] = invitableFriends[friendRow].id;
		FacebookSharing.SendToSpecificFriend(_selectFriends);

		Friendly.UpdateFriendlyAchievement();
		if(AchievementMethods.newlyCompletedAchievements.Count > 0) {
			AchievementHelper.ShowAchievementDetailPopup();
		} else {
			// The screen is popped here only when no achievement popup is shown.
			Singleton<NavigationManager>.Instance.Pop();
		}
	}
}
