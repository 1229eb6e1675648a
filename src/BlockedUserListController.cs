/*
 * Lists the users the player has blocked in a table view and unblocks one when its cell is
 * clicked. Each time the view is about to show, a loading flag is set and the table is reloaded,
 * so it displays a single loading row. Once the view is shown it requests the blocked users, and
 * the reply clears the flag, refills cellList and reloads. The ITableViewDataSource methods read
 * the flag and cellList to choose the row count, height, prefab and style. Hiding the view empties
 * the list, and an unblock reply pops the view.
 */
using Fenlera;
using System.Collections.Generic;
using Tacticsoft;
using UnityEngine;

[RequireComponent(typeof(ViewController))]
public class BlockedUserListController : MonoBehaviour, ITableViewDataSource
{
    public UserCellController friendPrefab;
    public EmptyCellController loadingPrefab;
    public TableView tableView;

    private int numInstancesCreated = 0;
    private int pendingInvitedUserRow = 0;
    private static RuzzleViewController s_viewController = null;
    private List<DavinciConnector.User> cellList = new List<DavinciConnector.User>();
    /// <summary>
    /// Starts true so a table query made before the first reply gets the loading row.
    /// </summary>
    private bool loading = true;

    public static void Open()
    {
        NavigationManager.Instance.Push(s_viewController);
    }

    private void Awake()
    {
        // The static Open pushes this field, so it stays null until Awake has run.
        s_viewController = GetComponent<RuzzleViewController>();
        s_viewController.OnWillShow += OnWillShow;
        s_viewController.OnShown += OnShown;
        s_viewController.OnHidden += OnHide;
        tableView.dataSource = this;
    }

    private void OnWillShow()
    {
        // Setting the flag before the reload replaces stale rows with the loading row until the
        // request answers.
        loading = true;
        tableView.ReloadData();
    }

    private void OnShown()
    {
        GetBlockedUsers();
    }

    private void OnHide()
    {
        cellList.Clear();
        tableView.ReloadData();
    }

    private void GetBlockedUsers()
    {
        Spitfire.UserMethods.GetBlockedUsers(GotBlockedUsersCallback);
    }

    private void GotBlockedUsersCallback(DavinciConnector.UserList userList, DavinciConnector.Error error)
    {
        // An error is only logged and processing continues, so a failed request with a null list
        // leaves an empty table with loading switched off.
        if (error != null)
        {
            Debug.LogWarning("There was an error: " + error);
        }

        loading = false;
        cellList.Clear();
        if (userList != null)
        {
            foreach (DavinciConnector.User user in userList.user)
            {
                cellList.Add(user);
            }
        }
        tableView.ReloadData();
    }

    //Implementation for ITableViewDataSource
    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        if(loading)
        {
            // A single row is shown while loading, holding the loading cell.
            return 1;
        }

        return cellList.Count;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        if(loading)
        {
            return (loadingPrefab.transform as RectTransform).rect.height;
        }

        // The last row, or a lone row, is 20 units taller than the prefab; with 3 users only row 2
        // gets the extra height.
        if (IsBottomCell(row) || IsSingleCell(row))
        {
            return (friendPrefab.transform as RectTransform).rect.height + 20;
        }

        return (friendPrefab.transform as RectTransform).rect.height;
    }


    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // The reuse identifier follows the loading flag. A new cell is instantiated only when the
        // table has none to reuse, and the click handler is subscribed only at creation, so a
        // reused cell is never subscribed twice.
        string reuseIdentifier = GetReusableCellIdentifier(row);
        TableViewCell cell = tableView.GetReusableCell(reuseIdentifier);
        if(cell == null)
        {
            if (reuseIdentifier == loadingPrefab.reuseIdentifier)
            {
                cell = Instantiate(loadingPrefab) as EmptyCellController;
                cell.name = "Loading_" + (++numInstancesCreated);
            }
            else
            {
                cell = Instantiate(friendPrefab) as UserCellController;
                cell.name = "RuzzleFriendCellController_" + (++numInstancesCreated);
                (cell as UserCellController).onUserCellClicked += OnUserCellClicked;
            }
        }
        
        if (loading)
        {
            (cell as EmptyCellController).SetText("Loading...");
        }
        else
        {
            // Single is checked first, so a list of one user gets the single style rather than top
            // or bottom.
            if (IsSingleCell(row))
                (cell as UserCellController).SetAsSingle();
            else if (IsTopCell(row))
                (cell as UserCellController).SetAsTop();
            else if (IsBottomCell(row))
                (cell as UserCellController).SetAsBottom();
            else
                (cell as UserCellController).SetAsNormal();

            (cell as UserCellController).SetCellForBlockedRuzzleFriend(cellList[row], row, true);
        }
        return cell;
    }


    private string GetReusableCellIdentifier(int row)
    {
        if (loading)
            return loadingPrefab.reuseIdentifier;
        return friendPrefab.reuseIdentifier;
    }

    private bool IsSingleCell(int row)
    {
        // Depends only on the list size; the row argument is not used.
        return (cellList.Count == 1);
    }

    private bool IsBottomCell(int row)
    {
        return row == cellList.Count - 1;
    }

    private bool IsTopCell(int row)
    {
        return row == 0;
    }
    
    public void OnUserCellClicked(int row)
    {
        // The row reported by the cell indexes cellList directly, so it must match the list as it
        // was when the table was last reloaded.
        Spitfire.UserMethods.UnblockUser(cellList[row], UserBlockedCallback);
    }

    private void UserBlockedCallback(DavinciConnector.SessionUser user, DavinciConnector.Error error)
    {
        // The view is popped whether or not the unblock call returned an error.
        NavigationManager.Instance.Pop();
    }

    
}
