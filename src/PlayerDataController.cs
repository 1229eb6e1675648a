/*
 * Fills one player row: name, avatar, an optional level badge, and a score text whose content
 * depends on the screen using it. Only the RuzzleUser overload stores the user that
 * ShowOpponentStats later opens; the session-user overload leaves the stored user as it was.
 */
using System;
using System.Linq;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;

public class PlayerDataController : MonoBehaviour
{
	public ToggleUserImage   image;
	public Text              username;
	public Text              score;
	public Image             levelStar;

	RuzzleUser user;


	/// <summary>
	/// Keeps the user for ShowOpponentStats; the level badge reads the level from that user.
	/// </summary>
	public void SetPlayerData(RuzzleUser user, bool showLevel = false){
		this.user = user;
		username.DoEmojiText(user.usernameStripped.ToUpper ());

		image.SetImage ( (DavinciConnector.User)user, false);

		if (showLevel == true) {
			levelStar.transform.GetChild (0).GetComponent<Text> ().text = user.GetLevel ().ToString ();
		}
	}

	/// <summary>
	/// The level comes from UserMethods.GetCurrentLevelNumber, not from the passed user, and the
	/// stored user is not updated.
	/// </summary>
	public void SetPlayerData(RuzzleSessionUser user, bool showLevel = false){
		username.DoEmojiText (user.usernameStripped.ToUpper ());
		image.SetImage ((DavinciConnector.User)user, false);

		if (showLevel == true) {
			levelStar.transform.GetChild (0).GetComponent<Text> ().text = Spitfire.UserMethods.GetCurrentLevelNumber ().ToString ();
		}
	}

	/// <summary>
	/// A resigned game hides the score text instead of showing a number.
	/// </summary>
	public void SetScoreGameSummaryView(long scoreLong, bool isGameResigned){

		if(isGameResigned){
			score.enabled = false;
		}else{
			score.text = scoreLong.ToString ();
			score.enabled = true;
        }
    }

    /// <summary>
    /// My own side always shows the count of MyMoves. The opponent's count appears only once
    /// OpponentDone is true, otherwise WAITING.
    /// </summary>
    public void SetScoreStatsView(GameRound gameRound, bool opponent = false)
    {
        if (!opponent)
        {
            score.text = string.Format(LocalizationManager.Localize("{0} WORDS"), gameRound.MyMoves.Count);
        }
        else
        {
            if (gameRound.OpponentDone)
            {
                score.text = string.Format(LocalizationManager.Localize("{0} WORDS"), gameRound.OpponentMoves.Count);
            }
            else
            {
                score.text = LocalizationManager.Localize("WAITING");
            }
        }
    }
    /// <summary>
    /// Joins the localized points and words formats with a space, for example total 120 and 9 words
    /// fill them with 120 and 9.
    /// </summary>
    public void SetPracticeModeScore(GameResultData gameResult)
    {
        score.text = string.Format(LocalizationManager.Localize("{0} POINTS"), gameResult.totalScore) + " " + string.Format(LocalizationManager.Localize("{0} WORDS"), gameResult.numberOfRightWords);
    }

    public void ShowOpponentStats()
    {
        PlayerDetailController.Open(user);
    }
}
