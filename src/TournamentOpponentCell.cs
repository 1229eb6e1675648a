/*
 * Fills one tournament leaderboard row. SetCellData writes the name, rank, score, level and
 * avatar, and SetTopListPositionIncidator adds a movement arrow and an alternating background. A
 * click opens the stored user's details, and this includes the player's own row.
 */
using System;
using UnityEngine;
using Tacticsoft;
using UnityEngine.UI;
using Spitfire;

using DavinciConnector;

public class TournamentOpponentCell : TableViewCell 
{
	public Text username;
	public Text rank;
	public Text score;
	public Text userRanking;
	public ToggleUserImage avatar;
	
	public Image arrow;
	public Text positionGain;

    public Color colorBGDark;
    public Color colorBGLight;

    public RuzzleUser user;

    private bool topListCell;

    private bool isTopListCell;

	public void SetCellData (int currentRank, RuzzleUser user, int currentScore)
	{
        isTopListCell = false;
        this.user = user;

		EmojiTextExtension.DoEmojiText(username, user.usernameStripped.ToUpper());
		rank.text = currentRank.ToString();
		score.text = currentScore.ToString();
		userRanking.text = user.GetLevel().ToString();
		avatar.SetImage(user);
	}

    public void SetTopListPositionIncidator(int oldPosition, int newPosition, int score, Sprite up_arrow, Sprite down_arrow)
    {
        isTopListCell = true;
		
		this.positionGain.enabled = false;
		this.arrow.enabled = false;

		// -1 marks that there is no previous position, so no arrow is shown. An unchanged position
		// also leaves both hidden.
		if (oldPosition != -1)
        {
			// A smaller number is a better place: old 5 and new 2 shows the up arrow with "3".
			if (oldPosition > newPosition)
			{
				this.arrow.sprite = up_arrow;
				this.positionGain.text = (oldPosition - newPosition).ToString();
				this.positionGain.enabled = true;
				this.arrow.enabled = true;
			}
			else if(oldPosition < newPosition)
			{
				this.arrow.sprite = down_arrow;
				this.positionGain.text = (newPosition - oldPosition).ToString();
				this.positionGain.enabled = true;
				this.arrow.enabled = true;
			}
		}

        // An odd newPosition gets the light colour.
        if ((newPosition % 2) != 0)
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
        PlayerDetailController.Open(user);
    }
}
