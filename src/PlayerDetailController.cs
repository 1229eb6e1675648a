/*
 * Shows another player's profile: avatar, name, level, per-page ranking, and Play, Add-friend and
 * Block buttons. Open stores the user on the registered instance and pushes its view. OnWillShow
 * then resets the three flags, requests stats, blocked users and friends, and reads pending
 * invites from the cached game lists. Each reply recomputes one flag and calls UpdateButtonStates,
 * so the buttons settle whatever order the replies arrive in. Stats reach GetUserStatsCallBack,
 * and each snap of the stats pager calls SnapFinished to show that page's ranking.
 */
using Fenlera;
using UnityEngine;
using UnityEngine.UI;
using Spitfire;
using System;
using System.Linq;

[RequireComponent(typeof(ViewController))]
public class PlayerDetailController : MonoBehaviour {
	public ToggleUserImage userImage;
	public Text username;
	public Text rank;
	public Text level;
	
	public RuzzleUser user;
	public StatContentController statsContent;

	public GameObject playHolder;
	public GameObject addHolder;
	public GameObject blockHolder;

	private bool friends;
	private bool blocked;
	private bool invited;

	public Sprite addFriendSprite;
	public Sprite removeFriendSprite;

	public Color disabledTextColor;
	public Color activeTextColor;
	
	private UserStatistics userStats;
	
	private RuzzleUserList userList;
	
	/// <summary>
	/// Set in Awake and used by the static Open, so Open works only after this component has woken.
	/// With several instances, the last one to wake is used.
	/// </summary>
	static RuzzleViewController s_viewController;
	
	public static void Open(RuzzleUser user)
	{
		// The user is assigned before Push so that OnWillShow, raised by the push, reads the new
		// player rather than the previous one.
		s_viewController.GetComponent<PlayerDetailController> ().user = user;
		NavigationManager.Instance.Push (s_viewController);
	}
	
	void Awake() {
		s_viewController = GetComponent<RuzzleViewController>();
		s_viewController.OnWillShow += OnWillShow;
		s_viewController.OnHidden   += OnHide;
	}
	
	void OnWillShow() {
		friends = false;
		blocked = false;
		invited = false;
		StatisticMethods.GetAllUserStats(user.userId, GetUserStatsCallBack);
		UserMethods.GetBlockedUsers(GotBlockedUsersCallback);
		userList = UserMethods.GetMyRuzzleFriends(FilePersistantManager.GetCurrentLanguage(), GotMyRuzzleFriendsCallback);
		// Runs the friend check at once against the list GetMyRuzzleFriends returned. The null
		// argument leaves userList as assigned, and the later reply replaces it only when it
		// carries users.
		GotMyRuzzleFriendsCallback (null, null);

		// True when any cached request has this player as opponent; PlayClicked then does nothing,
		// so no second invite popup is offered.
		invited = GameMethods.GetAllGameListsFromCache().Requests.Any(game => game.Opponent.userId == user.userId);

		SetPlayerData();
		UpdateButtonStates();
	}
	
	void OnHide() {
		statsContent.DestroyPages ();
		statsContent.DestroyIndicators ();
	}

	private void SetPlayerData() {
		userImage.SetImage(user);
		username.DoEmojiText(user.usernameStripped.ToUpper());
		level.text = user.GetLevel ().ToString ();
	}
	
	private void GetUserStatsCallBack(UserStatistics userStats, DavinciConnector.Error error)
	{
		this.userStats = userStats;

		statsContent.SetupStatsView (userStats);
		// This handler is removed before being added each time stats arrive, so repeated openings
		// keep a single subscription on the same snapper.
		statsContent.snapper.onMoveToSnapFinished -= new ScrollViewSnapper.OnMoveToSnapFinished(SnapFinished);
		statsContent.snapper.onMoveToSnapFinished += new ScrollViewSnapper.OnMoveToSnapFinished(SnapFinished);
		// Shows page 0's ranking straight away, without waiting for the first snap.
		SnapFinished (0);
	}

	#region ButtonActions

	public void PlayClicked() {
		if (!invited)
			InvitePlayerToGame ();
	}

	/// <summary>
	/// The button and the flag flip immediately, before any reply; FriendCallback has an empty
	/// body, so the reply changes nothing here.
	/// </summary>
	public void AddClicked() {
		if(friends) {
			UserMethods.RemoveFriend(user.userId, FriendCallback);
			AddButtonStateAdd();
			friends = false;
		} else {
			UserMethods.AddFriend(user.userId, FriendCallback);
			AddButtonStateRemove();
			friends = true;
		}
	}

	private void SetAddButtonState() {
		if(friends) {
			AddButtonStateRemove();
		} else {
			AddButtonStateAdd();
		}
	}

	private void AddButtonStateAdd() {
		addHolder.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Localize ("OPPONENT_STATS_ADD_FRIEND_BUTTON");
		addHolder.GetComponent<Image>().sprite = addFriendSprite;
	}

	private void AddButtonStateRemove() {
		addHolder.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Localize ("OPPONENT_STATS_REMOVE_FRIEND_BUTTON");
		addHolder.GetComponent<Image>().sprite = removeFriendSprite;
	}

	/// <summary>
	/// Blocking disables Play and Add through BlockButtonStateUnBlock, and unblocking re-enables
	/// them; the flag flips before any reply.
	/// </summary>
	public void BlockClicked() {
		if(blocked) {
			UserMethods.UnblockUser(user, BlockCallback);
			BlockButtonStateBlock();
			blocked = false;
		} else {
			UserMethods.BlockUser(user, BlockCallback);
			BlockButtonStateUnBlock();
			blocked = true;
		}
	}

	private void SetBlockButtonState() {
		if(blocked) {
			BlockButtonStateUnBlock();
		} else {
			BlockButtonStateBlock();
		}
	}

	private void BlockButtonStateBlock() {
		blockHolder.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Localize ("OPPONENT_STATS_BLOCK_BUTTON");
		playHolder.GetComponent<Button>().interactable = true;
		playHolder.transform.GetChild (0).GetComponent<Text> ().color = activeTextColor;
		addHolder.GetComponent<Button>().interactable = true;
		addHolder.transform.GetChild (0).GetComponent<Text> ().color = activeTextColor;
	}

	private void BlockButtonStateUnBlock() {
		blockHolder.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Localize ("OPPONENT_STATS_UNBLOCK_BUTTON");
		playHolder.GetComponent<Button>().interactable = false;
		playHolder.transform.GetChild (0).GetComponent<Text> ().color = disabledTextColor;
		addHolder.GetComponent<Button>().interactable = false;
		addHolder.transform.GetChild (0).GetComponent<Text> ().color = disabledTextColor;
	}

	public void FriendCallback(RuzzleUser user, DavinciConnector.Error error) {
	}

	public void BlockCallback(DavinciConnector.SessionUser user, DavinciConnector.Error error) {
	}

	/// <summary>
	/// A linear scan by userId over the friends list; returns false when the list or its users are
	/// null.
	/// </summary>
	public bool AlreadyFriends()
	{
		if (userList != null && userList.users != null) {
			foreach (RuzzleUser item in userList.users) {
				if (item.userId == user.userId)
					return true;
			}
		}

		return false;
	}

	#endregion

	/// <summary>
	/// The two Set calls run first, and the lines below then overwrite interactivity and colours.
	/// On your own profile all three buttons are off; for a blocked player (notSelf true, blocked
	/// true) Play and Add are off and Block stays on.
	/// </summary>
	private void UpdateButtonStates() {
		bool notSelf = user.userId != UserMethods.Player.userId;
		SetAddButtonState ();
		SetBlockButtonState ();
		
		playHolder.GetComponent<Button>().interactable = notSelf && !blocked;
		playHolder.transform.GetChild (0).GetComponent<Text> ().color = notSelf && !blocked ? activeTextColor : disabledTextColor;
		addHolder.GetComponent<Button>().interactable = notSelf && !blocked;
		addHolder.transform.GetChild (0).GetComponent<Text> ().color = notSelf && !blocked ? activeTextColor : disabledTextColor;
		blockHolder.GetComponent<Button>().interactable = notSelf;
		blockHolder.transform.GetChild (0).GetComponent<Text> ().color = !notSelf ? disabledTextColor : activeTextColor;
	}

	private void GotMyRuzzleFriendsCallback(RuzzleUserList userList, DavinciConnector.Error error)
	{
		if (error != null) {
			Debug.LogWarning ("There was an error: " + error);
		}
		if (userList != null && userList.users != null) {
			this.userList = userList;
		}

		friends = AlreadyFriends();

		UpdateButtonStates ();
	}

	private void GotBlockedUsersCallback(DavinciConnector.UserList userList, DavinciConnector.Error error) {
		if (error != null) {
			Debug.LogWarning ("There was an error: " + error);
		}
		
		// Reset before the scan so that an earlier reply's result does not linger; a null list, as
		// on error, leaves the player unblocked.
		blocked = false;
		if (userList != null) {
			foreach(DavinciConnector.User user in userList.user) {
				if(user.userId == this.user.userId) {
					blocked = true;
				}
			}
		}
		UpdateButtonStates();
	}

	public void InvitePlayerToGame ()
	{
		MessageChoiceAlertData data = new MessageChoiceAlertData ();
		data.OnConfirm = InviteConfirmDelegate;
		data.titleText = String.Format (LocalizationManager.Localize("Invite {0} to a game?"), user.usernameStripped);
		data.confirmButtonText = LocalizationManager.Localize ("Invite");
		data.cancelButtonText = LocalizationManager.Localize ("Cancel");
		s_viewController.ShowPopup (data);
	}
	
	public void InviteConfirmDelegate()
	{
		GameMethods.SendGameInvite (user.userId, FilePersistantManager.GetCurrentLanguage ());
		// After sending the invite, pops this view to return to the previous screen.
		NavigationManager.Instance.Pop ();
	}
	
	public void SnapFinished(int activePage)
	{
		// Guards the page index against the statistics count; missing stats or an out-of-range
		// page leave the rank text unchanged.
		if (userStats != null && userStats.statistics != null && userStats.statistics.Count > activePage) {
			rank.text = userStats.statistics [activePage].ranking.ToString ();
		}
	}
}
