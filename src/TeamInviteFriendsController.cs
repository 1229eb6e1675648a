/*
 * Open stores the list mode on the one view instance and pushes it, and OnWillShow then resets the
 * rows and the invite marks. It fills the table either from the in-game friend list (the cached
 * copy, then the fresh callback) or from FacebookIntegration's data once that data is ready. Rows
 * list the in-game users first, then the invitable Facebook friends. A tap sends a server invite
 * for a user, with a mark only on success, or a Facebook request for a friend, which is marked at
 * once.
 */
using System.Collections.Generic;

using UnityEngine;
using Tacticsoft;
using Facebook.Unity;

using Spitfire;
using Fenlera;
using DavinciConnector;

/// <summary>
/// Invites friends to the player's team: the in-game friends, or the Facebook friends (those who
/// play get a team invite in the game, the others a Facebook request naming the team). A friend
/// already in a team cannot be invited; an invited row stays marked while the view is open.
/// </summary>
[RequireComponent(typeof(ViewController))]
public class TeamInviteFriendsController : MonoBehaviour, ITableViewDataSource
{
    public UserCellController friendPrefab;
    public TableView tableView;

    /// <summary>
    /// Only numbers the names of newly created cells.
    /// </summary>
    private int numInstancesCreated;
    private bool m_ruzzleFriends;
    private List<RuzzleUser> m_users = new List<RuzzleUser>();
    private List<FacebookFriend> m_invitableFriends = new List<FacebookFriend>();
    /// <summary>
    /// Cleared on every showing, so marks last only while the view stays open.
    /// </summary>
    private HashSet<long> m_invitedUserIds = new HashSet<long>();
    private HashSet<string> m_invitedFacebookIds = new HashSet<string>();

    /// <summary>
    /// Set in Awake; Open dereferences it, so it must not be called before this view has awoken.
    /// </summary>
    private static RuzzleViewController s_viewController;

    /// <summary>
    /// True lists the in-game friends, false the Facebook friends.
    /// </summary>
    public static void Open(bool ruzzleFriends)
    {
        // Written before the push so that OnWillShow reads the requested mode.
        s_viewController.GetComponent<TeamInviteFriendsController>().m_ruzzleFriends = ruzzleFriends;
        NavigationManager.Instance.Push(s_viewController);
    }

    private void Awake()
    {
        s_viewController = GetComponent<RuzzleViewController>();
        s_viewController.OnWillShow += OnWillShow;
        tableView.dataSource = this;
    }

    private void OnWillShow()
    {
        // Fresh lists instead of Clear: after FriendsReceived or FacebookDone these fields refer
        // to lists held elsewhere (a response's users, FacebookIntegration.ruzzleUsers), and Clear
        // would empty them.
        m_users = new List<RuzzleUser>();
        m_invitableFriends = new List<FacebookFriend>();
        m_invitedUserIds.Clear();
        m_invitedFacebookIds.Clear();
        // Shows an empty table until the new data arrives, instead of the previous rows.
        tableView.ReloadData();

        if (m_ruzzleFriends)
        {
            // The cached list shows at once; the callback shows the fresh one.
            RuzzleUserList list = UserMethods.GetMyRuzzleFriends(FilePersistantManager.GetCurrentLanguage(), FriendsReceived);
            FriendsReceived(list, null);
        }
        else
        {
            FacebookIntegration facebook = GameObject.FindGameObjectWithTag("Facebook").GetComponent<FacebookIntegration>();
            if (FB.IsLoggedIn)
            {
                // The data is not in yet: subscribe, removing first so repeated showings leave
                // only one handler.
                if (FacebookIntegration.ruzzleUsers == null)
                {
                    facebook.onFacebookReceivedAllDataDone -= FacebookDone;
                    facebook.onFacebookReceivedAllDataDone += FacebookDone;
                }
                else
                {
                    FacebookDone();
                }
            }
            else
            {
                // Plain assignment replaces any handlers already on the delegate, unlike the -=/+=
                // pair above.
                facebook.onFacebookReceivedAllDataDone = FacebookDone;
                facebook.Login(OnFacebookLoginDone);
            }
        }
    }

    private void FriendsReceived(RuzzleUserList userList, Error error)
    {
        if (error != null)
        {
            Debug.LogWarning("There was an error: " + error);
        }
        // An error is only logged, and a list that comes with it is still shown. The mode check
        // keeps a late answer from replacing Facebook rows.
        if (m_ruzzleFriends && userList != null && userList.users != null)
        {
            m_users = userList.users;
            tableView.ReloadData();
        }
    }

    public void OnFacebookLoginDone(bool success)
    {
    }

    public void FacebookDone()
    {
        // The handler stays on the delegate across showings, so it can fire while in-game friends
        // are listed; returning keeps those rows.
        if (m_ruzzleFriends)
        {
            return;
        }
        if (FacebookIntegration.ruzzleUsers != null)
        {
            m_users = FacebookIntegration.ruzzleUsers;
        }
        if (FacebookIntegration.invitableFriends != null)
        {
            m_invitableFriends = FacebookIntegration.invitableFriends;
        }
        tableView.ReloadData();
    }

    #region ITableViewDataSource

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        // Example: 3 users and 2 invitable friends give 5 rows, where rows 3 and 4 are friends 0
        // and 1.
        return m_users.Count + m_invitableFriends.Count;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        return (friendPrefab.transform as RectTransform).rect.height;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // Only a newly created cell gets the click handler, so a reused cell is never subscribed
        // twice.
        UserCellController cell = tableView.GetReusableCell(friendPrefab.reuseIdentifier) as UserCellController;
        if (cell == null)
        {
            cell = Instantiate(friendPrefab);
            cell.name = "TeamInviteFriend_" + (++numInstancesCreated);
            cell.onUserCellClicked += OnUserCellClicked;
        }

        int rowCount = GetNumberOfRowsForTableView(tableView);
        // The row's place in the list picks the cell style: a lone row, the top, the bottom or a
        // middle row.
        if (rowCount == 1)
            cell.SetAsSingle();
        else if (row == 0)
            cell.SetAsTop();
        else if (row == rowCount - 1)
            cell.SetAsBottom();
        else
            cell.SetAsNormal();

        if (row < m_users.Count)
        {
            RuzzleUser user = m_users[row];
            // Counts as in a team only with a positive teamId; such a friend cannot be invited.
            bool inTeam = user.teamDetails != null && user.teamDetails.teamId > 0;
            cell.SetCellForRuzzleTeamFriend(user, row, m_invitedUserIds.Contains(user.userId), inTeam, false);
        }
        else
        {
            FacebookFriend friend = m_invitableFriends[row - m_users.Count];
            cell.SetCellForFacebookTeamFriend(friend, row, m_invitedFacebookIds.Contains(friend.id));
        }
        return cell;
    }

    #endregion

    public void OnUserCellClicked(int row)
    {
        // Without a loaded team there is nothing to invite to.
        if (TeamplayMethods.team == null)
        {
            return;
        }
        if (row < m_users.Count)
        {
            // The id is read before the request, so the callback marks this user even if the rows
            // change meanwhile.
            long userId = m_users[row].userId;
            TeamplayMethods.InviteToTeam(userId, (TeamResult result, Error error) =>
            {
                if (error == null)
                {
                    m_invitedUserIds.Add(userId);
                    tableView.ReloadData();
                }
                else
                {
                    s_viewController.ShowConnectionErrorPopup();
                }
            });
        }
        else
        {
            FacebookFriend friend = m_invitableFriends[row - m_users.Count];
            // This call takes no callback, so the friend is marked at once.
            FacebookSharing.SendTeamPlayToSpecificFriend(new string[] { friend.id }, TeamplayMethods.team.teamId);
            m_invitedFacebookIds.Add(friend.id);
            tableView.ReloadData();
        }
    }

    public void OnClickClose()
    {
        NavigationManager.Instance.Pop();
    }
}
