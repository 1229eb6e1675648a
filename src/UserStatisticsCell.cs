/*
 * Fills a table row with one opponent's avatar, name and win, draw and loss counts, and opens that
 * opponent's details when the row is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using Tacticsoft;
using Spitfire;

public class UserStatisticsCell : TableViewCell {


	public ToggleUserImage avatar;
	public Text username;
	public Text wins;
	public Text draws;
	public Text losses;

	public Color colorBGDark;
	public Color colorBGLight;

	RuzzleUser m_user;

	public void SetCellData(int row, OpponentStats opponentStats) {

		m_user = opponentStats.opponent;

		avatar.SetImage(opponentStats.opponent, false);

		username.DoEmojiText(opponentStats.opponent.usernameStripped);
		wins.text = opponentStats.won.ToString();
		draws.text = opponentStats.draw.ToString();
		losses.text = opponentStats.lost.ToString();

		// Color for odd/even rows:
		if (row % 2 != 0) {
			// Odd rows such as 1 and 3 get the light colour; row 0 and other even rows get the
			// dark one.
			GetComponent<RawImage> ().color = colorBGLight;
		}
		else {
			GetComponent<RawImage> ().color = colorBGDark;
		}
	}

	// When users cell is clicked
	public void OnClick() {
		PlayerDetailController.Open (m_user);
	}
}
