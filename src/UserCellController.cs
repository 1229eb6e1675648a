/*
 * Fills one table row for a user in friend, team, blocked or Facebook lists. It sets the names,
 * avatar, star and level, and labels and enables the action button according to the row's state.
 * The four background methods pick the sprite for the row's position in its group. The row index
 * is stored so OnPlayClicked can report it through onUserCellClicked. CellClicked opens player
 * details for the stored Ruzzle user.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using DavinciConnector;
using Spitfire;
using Fenlera;
using Tacticsoft;

public class UserCellController : TableViewCell
{
	public ToggleUserImage userImage;
	public Text playerName;
	public Text realname;
	public Button playButton;
	public Sprite topCellBG;
	public Sprite normalCellBG;
	public Sprite bottomCellBG;
    public Sprite singleCellBG;
    public Text level;
    public Image starImage;

    private int language;
    /// <summary>
    /// Assigned only by SetCellForRuzzleFriend and SetCellForRuzzleTeamFriend; the other setups
    /// leave it unchanged.
    /// </summary>
    private RuzzleUser user;
    /// <summary>
    /// Every setup stores the row, which is the value OnPlayClicked reports.
    /// </summary>
    private int row;

    public void SetCellForRuzzleFriend(RuzzleUser user, int row, bool alreadyInvited, bool addFriend)
    {

        // The name line shows the stripped username; the team setup also puts the full username in
        // realname.
        playerName.DoEmojiText(user.usernameStripped);
        this.row = row;
        this.user = user;
        level.text = user.GetLevel().ToString();
        userImage.SetImage(user);

        // Only Ruzzle friend cells show the star; every other setup hides it.
        starImage.gameObject.SetActive(true);

        // Invited overrides addFriend, giving a disabled Invited button even when addFriend is
        // true.
        if (alreadyInvited)
        {
            // The button's label is the Text on its first child.
            playButton.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Localize("Invited");
            playButton.interactable = false;
        }
        else
        {
            if (addFriend)
            {
                playButton.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Localize("Add");
            }
            else
            {
                playButton.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Localize("Play");
            }
            playButton.interactable = true;
        }
    }

    public void SetCellForBlockedRuzzleFriend(User user, int row, bool blocked)
    {

        playerName.DoEmojiText(user.usernameStripped);
        this.row = row;
        userImage.SetImage(user);

        starImage.gameObject.SetActive(false);

        // Blocked users show Unblock, the rest show Block, and both stay clickable.
        if (blocked)
        {
            playButton.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Localize("Unblock");
            playButton.interactable = true;
        }
        else
        {
            playButton.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Localize("Block");
            playButton.interactable = true;
        }
    }

    public void SetCellForRuzzleTeamFriend(RuzzleUser user, int row, bool alreadyInvited, bool alreadyInTeam, bool addFriend)
    {
        playerName.DoEmojiText(user.usernameStripped);
        realname.DoEmojiText(user.username);
        this.row = row;
        this.user = user;
        userImage.SetImage(user);

        starImage.gameObject.SetActive(false);

        // Checked in order: invited, then already in team, then the add or invite choice; only the
        // last case stays clickable.
        if (alreadyInvited)
        {
            playButton.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Localize("Invited");
            playButton.interactable = false;
        }
        else if(alreadyInTeam)
        {
            playButton.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Localize("TEAM_FRIEND_IN_TEAM_ALREADY");
            playButton.interactable = false;
        }
        else
        {
            if (addFriend)
            {
                playButton.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Localize("Add");
            }
            else
            {
                playButton.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Localize("Invite");
            }
            playButton.interactable = true;
        }
    }

    public void SetCellForFacebookFriend(FacebookFriend user, int row, bool alreadyInvited)
    {
        playerName.DoEmojiText(user.name);
		// Facebook friends passed as FacebookFriend get an empty second name line.
		realname.text = String.Empty;
        userImage.SetImage(user);
        SetCellForFacebook(row, alreadyInvited);
    }

    public void SetCellForFacebookFriend(RuzzleUser user, string realname, int row, bool alreadyInvited)
    {
        playerName.DoEmojiText(user.usernameStripped);
        // Here the real name comes from the caller instead of the user object.
        this.realname.text = realname;
        userImage.SetImage(user, true);
        SetCellForFacebook(row, alreadyInvited);
    }

    public void SetCellForFacebookTeamFriend(FacebookFriend user, int row, bool alreadyInvited)
    {
        playerName.DoEmojiText(user.name);
        realname.text = String.Empty;
        userImage.SetImage(user);
        // The true argument makes an uninvited Facebook friend get Invite instead of Play.
        SetCellForFacebook(row, alreadyInvited, true);
    }

    /// <summary>
    /// teamInvite matters only when the friend is not invited: Invite for team lists, Play
    /// otherwise.
    /// </summary>
    void SetCellForFacebook(int row, bool alreadyInvited, bool teamInvite = false)
    {
        this.row = row;

        starImage.gameObject.SetActive(false);

        if (alreadyInvited)
        {
            playButton.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Localize("Invited");
            playButton.interactable = false;
        }
        else if (teamInvite)
        {
            playButton.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Localize("Invite");
            playButton.interactable = true;
        }
        else
        {
            playButton.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Localize("Play");
            playButton.interactable = true;
        }
    }

    public void SetAsTop()
	{
		// Each of the four methods replaces the sprite set by any other.
		GetComponent<Image>().sprite = topCellBG;
	}

    public void SetAsSingle()
    {
        GetComponent<Image>().sprite = singleCellBG;
    }

    public void SetAsBottom()
	{
		GetComponent<Image>().sprite = bottomCellBG;
	}

	public void SetAsNormal()
	{
		GetComponent<Image>().sprite = normalCellBG;
	}

    public delegate void OnUserCellClicked(int row);
    public event OnUserCellClicked onUserCellClicked;

    public void OnPlayClicked()
    {
        onUserCellClicked(row);
    }

    public void CellClicked()
    {
        // Opens details for the user stored by the Ruzzle setups.
        PlayerDetailController.Open(user);
    }
}
