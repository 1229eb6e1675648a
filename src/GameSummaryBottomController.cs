/*
 * Sets up the bottom bar of a game summary: which buttons show and what they say depend on the
 * game's parsed state, and a text line shows either the total label or a resign message.
 * SetButtonStates and SetTotalText read the public game field, so it must be assigned first.
 * rematchButton is optional and is null-checked everywhere except SetRematchButtonInteractable.
 */
using System.Collections;
using System.Collections.Generic;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;

public class GameSummaryBottomController : MonoBehaviour
{
	public Game game;
	[SerializeField] Button playButton;
	[SerializeField] Button resignButton;
	[SerializeField] Button rematchButton;
	[SerializeField] Text totalText;
	
	/// <summary>
	/// Relabels the rematch button's first child text each time the bar is enabled.
	/// </summary>
	void OnEnable(){

		if(rematchButton != null){
			rematchButton.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Localize("Rematch");
		}
	}

	public void SetButtonStates()
	{
		if (rematchButton != null) {
			rematchButton.interactable = true;
		}
		switch (game.ParsedState) {
		case GameState.RUNNING:
		case GameState.RESIGNED:
			Text playButtonText = playButton.transform.GetChild (0).GetComponent<Text> ();

			if (!game.CurrentRound.OpponentDone && game.CurrentRound.MeDone) {
				playButton.interactable = false;
				playButtonText.text = LocalizationManager.Localize ("WAITING");
			} else {
				playButton.interactable = true;
				playButtonText.text = LocalizationManager.Localize ("Play").ToUpper ();
            }

			playButton.gameObject.SetActive (true);
			resignButton.gameObject.SetActive (true);

            if (rematchButton != null)
			{
				rematchButton.gameObject.SetActive(false);
			}
			break;
		case GameState.FINISHED:
			playButton.gameObject.SetActive(false);
			resignButton.gameObject.SetActive(false);

			if (rematchButton != null)
			{
				rematchButton.gameObject.SetActive(true);
				if (IsInviteSentFor(game.Opponent.userId))
				{
					rematchButton.interactable = false;
				}
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Linear scan of the cached request list, matching only on the opponent's user id.
	/// </summary>
	bool IsInviteSentFor(long opponentID)
	{
        ICollection<Game> allRequests = GameMethods.GetAllGameListsFromCache().Requests;

        foreach (Game  options in allRequests)
		{
			if (options.Opponent.userId == opponentID)
			{
				return true;
			}
		}
		return false;

    }

    public void SetRematchButtonInteractable(bool active){
        rematchButton.interactable = active;
    }

	public void SetTotalText(){
		if (game.IsGameResigned) {
			if (game.MyScore == 0) {
				totalText.DoEmojiText (LocalizationManager.Localize ("REMATCH_ALERT_TITLE_LOST_RESIGN").ToUpper ());
			}else{
				totalText.DoEmojiText(string.Format (LocalizationManager.Localize ("GAME_SUMMARY_RESIGN_OPPONENT_FORMAT"), game.Opponent.usernameStripped).ToUpper());
            }
        } else {
			totalText.DoEmojiText (LocalizationManager.Localize ("TOTAL"));
        }
	}
}
