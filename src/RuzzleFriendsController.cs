/*
 * Shows a friends screen as a table: a header, a search field, then a second header followed by
 * one row per friend. When a search finds someone, that result is inserted at index 2. cellList, a
 * list of CellDescription entries, is the only source the data-source methods read; each row's
 * type and position decide its prefab, height and style. GetMyFriends applies a friend list
 * immediately and passes the same handler as a callback. Searches, friend adds and invites change
 * cellList and reload the table. Clicking a friend opens an invite confirmation, and clicking a
 * search result who is not yet a friend sends a friend request.
 */
using Fenlera;
using System.Collections.Generic;
using System.Linq;
using Tacticsoft;
using UnityEngine;

[RequireComponent(typeof(ViewController))]
public class RuzzleFriendsController : MonoBehaviour, ITableViewDataSource
{
    public UserCellController friendPrefab;
    public HeaderCellController headerPrefab;
    public SearchFieldCellController searchPrefab;
    public TableView tableView;
    
    private int numInstancesCreated = 0;
    /// <summary>
    /// The row of the invited user; the confirm handler looks it up again by user.
    /// </summary>
    private int pendingInvitedUserRow = 0;
    /// <summary>
    /// Holds the user chosen for an invite, so the confirm handler can find that user's row again
    /// after cellList has been rebuilt.
    /// </summary>
    private Spitfire.RuzzleUser pendingInvitedUser = null;
    private static RuzzleViewController s_viewController = null;
    /// <summary>
    /// The expected layout is header, search field, optional search result, header, then friends;
    /// IsBottomCell and the search handler rely on these positions.
    /// </summary>
    private List<CellDescription> cellList = new List<CellDescription>();
    /// <summary>
    /// Replaced only when a reply carries users; the search handler checks it to decide whether a
    /// found user is already a friend.
    /// </summary>
    private List<Spitfire.RuzzleUser> userList = new List<Spitfire.RuzzleUser>();

    public enum CellType
    {
        Header,
        SearchField,
        FriendCell,
        AddFriendCell
    }

    /// <summary>
    /// A value type, so a copy taken from cellList must be written back for a change to stick.
    /// Header rows keep a localization key in name, and user rows keep the user and their invite
    /// state.
    /// </summary>
    private struct CellDescription
    {
        public string name;
        public CellType cellType;
        public Spitfire.RuzzleUser user;
        public bool alreadyInvited;

        public CellDescription(string name, CellType celltype)
        {
            this.name = name;
            cellType = celltype;
            user = null;
            alreadyInvited = false;
        }

        public CellDescription(Spitfire.RuzzleUser user, CellType celltype, bool invited)
        {
            name = string.Empty;
            cellType = celltype;
            this.user = user;
            alreadyInvited = invited;
        }
    }

    public static void Open()
    {
        NavigationManager.Instance.Push(s_viewController);
    }

    private void Awake()
    {
        // The static Open pushes this field, so it stays null until Awake has run.
        s_viewController = GetComponent<RuzzleViewController>();
        s_viewController.OnWillShow += OnWillShow;
        s_viewController.OnShown += OnShow;
        s_viewController.OnHidden += OnHide;
        tableView.dataSource = this;
    }

    private void OnWillShow()
    {
        // Adds the header and search rows so they appear before any friends arrive; GetMyFriends
        // then rebuilds the whole list.
        cellList.Add(new CellDescription("LIST_FRIENDS_ADD_FRIEND_TITLE", CellType.Header));
        cellList.Add(new CellDescription(string.Empty, CellType.SearchField));
        tableView.ReloadData();
        GetMyFriends();
    }

    private void OnShow()
    {
        GetMyFriends();
    }

    private void OnHide()
    {
        // Clearing here lets the next OnWillShow start from an empty list, so the header rows are
        // not duplicated.
        cellList.Clear();
        tableView.ReloadData();
    }

    //Implementation for ITableViewDataSource
    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        return cellList.Count;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        // Row 0's header has a fixed height of 60, and other headers use the prefab's height. A
        // search field is 20 units shorter unless it ends its section, and a user row is 20 units
        // taller when it does.
        if (IsHeaderCell(row))
        {
            if (row == 0)
                return 60;
            return (headerPrefab.transform as RectTransform).rect.height;
        }
        else
        {
            if (IsSearchFieldCell(row))
            {
                if (IsBottomCell(row))
                    return (searchPrefab.transform as RectTransform).rect.height;
                else
                    return (searchPrefab.transform as RectTransform).rect.height - 20;
            }
            else
            {
                if (IsBottomCell(row))
                    return (friendPrefab.transform as RectTransform).rect.height + 20;
                else
                    return (friendPrefab.transform as RectTransform).rect.height;
            }
        }
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        string reuseIdentifier = GetReusableCellIdentifier(row);
        TableViewCell cell = tableView.GetReusableCell(reuseIdentifier);
        // A new cell is created only when the table has none to reuse, and handlers are subscribed
        // only at creation, so a reused cell is never subscribed twice.
        if(cell == null)
        {
            if (reuseIdentifier == searchPrefab.reuseIdentifier)
            {
                cell = Instantiate(searchPrefab) as SearchFieldCellController;
                cell.name = "RuzzleSearchCellController_" + (++numInstancesCreated);
                (cell as SearchFieldCellController).onTextFieldFinishedClicked += SearchFieldFinished;
            }
            else
            {
                if (reuseIdentifier == headerPrefab.reuseIdentifier)
                {
                    cell = Instantiate(headerPrefab) as HeaderCellController;
                    cell.name = "RuzzleHeaderCellController_" + (++numInstancesCreated);
                }
                else
                {
                    cell = Instantiate(friendPrefab) as UserCellController;
                    cell.name = "RuzzleFriendCellController_" + (++numInstancesCreated);
                    (cell as UserCellController).onUserCellClicked += OnUserCellClicked;
                }
            }
        }
        
        if (IsHeaderCell(row))
        {
            (cell as HeaderCellController).SetTitle(cellList[row].name, false);
        }
        else
        {
            if (IsSearchFieldCell(row))
            {
                if (IsBottomCell(row))
                    (cell as SearchFieldCellController).SetAsBottom();
                else
                    (cell as SearchFieldCellController).SetAsNormal();
            }
            else
            {
                UserCellController friendCell = cell as UserCellController;
                if (IsBottomCell(row))
                    friendCell.SetAsBottom();
                else
                    friendCell.SetAsNormal();

                // The last argument is true only for a search result who is not yet a friend.
                friendCell.SetCellForRuzzleFriend(cellList[row].user, row, cellList[row].alreadyInvited, cellList[row].cellType == CellType.AddFriendCell);
            }
        }

        return cell;
    }

    private string GetReusableCellIdentifier(int row)
    {
        if (IsHeaderCell(row))
            return headerPrefab.reuseIdentifier;
        if (IsSearchFieldCell(row))
            return searchPrefab.reuseIdentifier;
        return friendPrefab.reuseIdentifier;
    }

    private bool IsHeaderCell(int row)
    {
        return cellList[row].cellType == CellType.Header;
    }

    private bool IsSearchFieldCell(int row)
    {
        return cellList[row].cellType == CellType.SearchField;
    }

    /// <summary>
    /// True for the last row, for a search result at row 2, or for the search field when row 2 is
    /// the friends header. For [header, search, header, A, B], rows 1 and 4 are bottoms; for
    /// [header, search, R, header, A], row 2 is a bottom and row 1 is not. With only two entries,
    /// row 1 is the last row, so the first test short-circuits before cellList[2] is read.
    /// </summary>
    private bool IsBottomCell(int row)
    {
        return row == cellList.Count - 1 ||
            ((row == 2 && cellList[row].cellType != CellType.Header)) ||
            ((row == 1 && cellList[row].cellType == CellType.SearchField && (cellList[2].cellType == CellType.Header)));
    }

    
    private void GetMyFriends()
    {
        // The returned list is applied at once with a null error, and the same handler is passed
        // as the callback.
        Spitfire.RuzzleUserList list = Spitfire.UserMethods.GetMyRuzzleFriends(FilePersistantManager.GetCurrentLanguage(), SetupMyRuzzleFriendsView);
        SetupMyRuzzleFriendsView(list, null);
    }

    private void SetupMyRuzzleFriendsView(Spitfire.RuzzleUserList ruzzleUserList, DavinciConnector.Error error)
    {
        if (error != null)
        {
            Debug.LogWarning("There was an error: " + error);
        }
        // A null list, or a list with no users, leaves the current rows untouched.
        if (ruzzleUserList != null && ruzzleUserList.users != null)
        {
            userList = ruzzleUserList.users;
            SetupMyRuzzleFriendsView();
        }
    }

    /// <summary>
    /// A rebuild discards any search-result row at index 2.
    /// </summary>
    private void SetupMyRuzzleFriendsView()
    {
        if (userList != null)
        {
            cellList.Clear();
            cellList.Add(new CellDescription("LIST_FRIENDS_ADD_FRIEND_TITLE", CellType.Header));
            cellList.Add(new CellDescription(string.Empty, CellType.SearchField));
            cellList.Add(new CellDescription("LIST_FRIENDS_FRIENDS_TITLE", CellType.Header));
            foreach (Spitfire.RuzzleUser friend in userList)
            {
                // A friend counts as invited when any cached game request has that friend as its
                // opponent.
                bool alreadyInvited = Spitfire.GameMethods.GetAllGameListsFromCache().Requests.Any(game => game.Opponent.userId == friend.userId);
                cellList.Add(new CellDescription(friend, CellType.FriendCell, alreadyInvited));
            }

            tableView.ReloadData();
        }
    }

    public void SearchFieldFinished(string text)
    {
        Spitfire.UserMethods.FindFriend(text, FoundFriendCallback);
    }

    public void FoundFriendCallback(Spitfire.RuzzleUser user, DavinciConnector.Error error)
    {
        if (error != null)
        {
            Debug.LogWarning("There was an error: " + error);
        }
        if (user != null)
        {
            // Remove previous found friend if one exists.
            if (cellList.Count > 2 && (cellList[2].cellType != CellType.Header))
            {
                cellList.RemoveAt(2);
            }
            // A found user who is already in userList becomes a FriendCell and is invited on
            // click; anyone else becomes an AddFriendCell. A reply with a null user only logs the
            // error.
            bool alreadyInvited = Spitfire.GameMethods.GetAllGameListsFromCache().Requests.Any(game => game.Opponent.userId == user.userId);
            bool isRuzzleFriend = userList.Any(item => item.userId == user.userId);
            if (isRuzzleFriend)
                cellList.Insert(2, new CellDescription(user, CellType.FriendCell, alreadyInvited)); //new found friend at index 2.
            else
                cellList.Insert(2, new CellDescription(user, CellType.AddFriendCell, alreadyInvited)); //new found friend at index 2.
            
            tableView.ReloadData();
        }
    }

    public void OnUserCellClicked(int row)
    {
        CellDescription cell = cellList[row];
        // The cell type alone decides whether a click sends a friend request or opens the invite
        // prompt.
        if (cell.cellType == CellType.AddFriendCell)
        {
            CellDescription cellDescr = cellList[row];
            Spitfire.UserMethods.AddFriend(cellDescr.user.userId, FriendAdded);
            Spitfire.DavinciEvents.LogEvent(Spitfire.Event.GuiInteraction, "RuzzleFriendsView", "AddFriendButton", cellList[row].user.userId.ToString());
        }
        else
        {
            InvitePlayerToGame(row);
            Spitfire.DavinciEvents.LogEvent(Spitfire.Event.GuiInteraction, "RuzzleFriendsView", "InviteFriendButton", cellList[row].user.userId.ToString());
            tableView.ReloadData();
        }
    }

    public void FriendAdded(DavinciConnector.User user, DavinciConnector.Error error)
    {
        // Friends are fetched again whatever the add result, and the rebuild removes the
        // search-result row.
        GetMyFriends();
    }


    public void InvitePlayerToGame(int row)
    {
        pendingInvitedUserRow = row;
        pendingInvitedUser = cellList[row].user;

        MessageChoiceAlertData inviteAlertData = new MessageChoiceAlertData();
        inviteAlertData.OnConfirm = new System.Action(InviteConfirmDelegate);
        inviteAlertData.titleText = string.Format(LocalizationManager.Localize("Invite {0} to a game?"), cellList[row].user.usernameStripped);
        inviteAlertData.confirmButtonText = LocalizationManager.Localize("Invite");
        inviteAlertData.cancelButtonText = LocalizationManager.Localize("Cancel");

        // Only confirming runs InviteConfirmDelegate; cancelling leaves every row unchanged.
        s_viewController.ShowPopup(inviteAlertData);

        
    }
    private void InviteConfirmDelegate()
    {
        // FindIndex returns the first match, so if a user appears both as the search result at
        // index 2 and in the friends section, only the search-result row is marked.
        pendingInvitedUserRow = cellList.FindIndex(c => c.user != null && c.user.userId == pendingInvitedUser.userId);
        if (pendingInvitedUserRow >= 0)
        {
            CellDescription cell = cellList[pendingInvitedUserRow];
            // Because CellDescription is a struct, the modified copy is removed and reinserted at
            // the same index to store the change.
            cellList.RemoveAt(pendingInvitedUserRow);
            cell.alreadyInvited = true;
            cellList.Insert(pendingInvitedUserRow, cell);

            tableView.ReloadData();
        }

        // The invite is sent even when no matching row is found.
        Spitfire.GameMethods.SendGameInvite(pendingInvitedUser.userId, FilePersistantManager.GetCurrentLanguage());
    }

    
}
