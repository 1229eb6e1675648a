/*
 * Fills the summary texts for one move: the word, its length points, its letter points and its
 * total. A blank state shows a no-words message with zeros.
 */
using UnityEngine;
using UnityEngine.UI;
using Spitfire;

public class SummaryController : MonoBehaviour {

	public Text wordFound;
	public Text wordPoints;
	public Text longPoints;
	public Text totalPoints;

	Board board;
	GameResultData gameResultData;

	private void Awake()
	{
		// Requires an object tagged GameResultData in the scene when this awakes.
		gameResultData = GameObject.FindGameObjectWithTag("GameResultData").GetComponent<GameResultData>();
	}

	public void UpdateSummary (GameRoundMove move)
	{
		board = gameResultData.board;
        
		wordFound.text = board.WordForSequence (move.Sequence as System.Collections.Generic.List<int> ); 

		int lengthScoreInt = board.LengthScoreForSequence (move.Sequence);
		// The localized text is itself the format string, so each translation must keep the {0}
		// placeholder.
		longPoints.text = string.Format (LocalizationManager.Localize("{0} LENGTH POINTS"),lengthScoreInt);

		// Letter points are derived as the rest: a total of 30 with 10 length points gives 20.
		int wordScoreInt = move.TotalScore - lengthScoreInt;
		wordPoints.text = string.Format (LocalizationManager.Localize("{0} LETTER POINTS"), wordScoreInt);

		totalPoints.text = string.Format (LocalizationManager.Localize("{0} POINTS"), move.TotalScore);
	}

	public void EmptySummary()
	{
		board = gameResultData.board;
		wordFound.text = LocalizationManager.Localize("GAME_OVER_BEST_WORD_NO_WORDS");
		longPoints.text = string.Format (LocalizationManager.Localize("{0} LENGTH POINTS"),0);
		wordPoints.text = string.Format (LocalizationManager.Localize("{0} LETTER POINTS"), 0);
		totalPoints.text = string.Format (LocalizationManager.Localize("{0} POINTS"), 0);
	}
}
