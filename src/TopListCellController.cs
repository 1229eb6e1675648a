/*
 * Fills one leaderboard row from either a RuzzleUser or a RankUser. A RankUser is first copied
 * into a new RuzzleUser, so both go through SetData. The stored user later decides what a click
 * opens.
 */
using UnityEngine;
using Tacticsoft;
using Spitfire;
using UnityEngine.UI;

using DavinciConnector;

public class TopListCellController : TableViewCell 
{
	public Text playerPosition;
	public ToggleUserImage userImage;
	public Text playerName;
	public Text playerRanking;

    public Color colorBGDark;
    public Color colorBGLight;
	
	private bool shouldShowProgressbar;
	private RuzzleUser user;

	public void SetCellData (Spitfire.RuzzleUser user, int position)
	{
        this.user = user;
		SetData(user, position);
	}

    public void SetCellData(RankUser user, int position)
    {
        RuzzleUser convertedUser = new RuzzleUser() { userId = user.userId, avatarId = user.avatarId, facebookId = user.facebookid, username = user.userName, ranking = user.ranking.ranking };
        this.user = convertedUser;
        SetData(convertedUser, position);
    }

	private void SetData (Spitfire.RuzzleUser user, int position)
	{
		playerPosition.text = position.ToString();
		userImage.SetImage(user);
		EmojiTextExtension.DoEmojiText(playerName, user.usernameStripped.ToUpper());

        // A ranking of 0 is shown as the localized not-ranked label instead of the number.
        if (user.ranking == 0)
        {
            playerRanking.text = LocalizationManager.Localize("RANKING_LABEL_NOT_RANKED");
        }
        else
        {
            playerRanking.text = user.ranking.ToString();
        }

        // Odd positions get the light colour and even ones the dark, e.g. 3 is light and 4 is
        // dark.
        if ((position % 2) != 0)
        {
            GetComponent<RawImage>().color = colorBGLight;
        }
        else
        {
            GetComponent<RawImage>().color = colorBGDark;
        }
	}

    public void CellClicked()
    {
        // Clicking the player's own row does nothing. Other rows save the profile first and then
        // open that user's details.
        if (user.userId != UserMethods.Player.userId)
        {
            ProfileController.Save();
            PlayerDetailController.Open(user);
        }
    }
}
