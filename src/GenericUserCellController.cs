/*
 * Fills a table row with a user's name, avatar, level and play-button label, and sets the row
 * background for its place in a group. One of the two SetCell methods must run before CellClicked,
 * because they store the user that the click opens in the player detail view.
 */
using UnityEngine;
using UnityEngine.UI;
using DavinciConnector;
using Tacticsoft;

public class GenericUserCellController : TableViewCell
{
	public ToggleUserImage userImage;
	public Text playerName;
	public Text level;
	private int language;

	public Button playButton;

	public Sprite normalCellBG;
	public Sprite bottomCellBG;
	public Sprite topCellBG;
	public Sprite singleCellBG;

	private Spitfire.RuzzleUser user;
	
	public void SetCellPreviousOpponent(Spitfire.RuzzleUser user, bool invited)
	{
		this.user = user;
		// A user without progress data has no level, so the level's parent container is hidden;
		// otherwise it is shown again, because a reused cell may have hidden it earlier.
		if(user.userProgress == null){
			level.transform.parent.gameObject.SetActive(false);
		}else{
			level.transform.parent.gameObject.SetActive(true);
			level.text = user.GetLevel().ToString();
		}
		SetGenericDataCell(user);

		if(invited)
		{
			// The button's first child holds its label, and an opponent who is already invited
			// gets a disabled button.
			playButton.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Localize("Invited");
			playButton.interactable = false;
		}
		else
		{
			playButton.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Localize("Play");
			playButton.interactable = true;
		}
	}

	public void SetCellPendingInvite(Spitfire.RuzzleUser user)
	{
		this.user = user;
		level.text = user.GetLevel().ToString();
		SetGenericDataCell(user);
		
		playButton.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Localize("Remove");
	}
	
	void SetGenericDataCell(User user)
	{
		playerName.DoEmojiText(user.usernameStripped);
		userImage.SetImage(user, false);
	}

	public void SetAsBottom()
	{
		GetComponent<Image>().sprite = bottomCellBG;
	}

	public void SetAsTop()
	{
		GetComponent<Image>().sprite = topCellBG;
	}

	public void SetAsSingle()
	{
		GetComponent<Image>().sprite = singleCellBG;
	}

	public void SetAsNormal()
	{
		GetComponent<Image>().sprite = normalCellBG;
	}

	public void CellClicked()
	{
		PlayerDetailController.Open(user);
	}
}
