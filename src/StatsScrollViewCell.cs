/*
 * Fills one row of the stats word table with a move's word and total score on both sides,
 * colouring each side black when that player found the word and gray when not.
 */
using Tacticsoft;
using UnityEngine.UI;
using UnityEngine;
using Spitfire;
using Fenlera;

public class StatsScrollViewCell : TableViewCell
{
	public GameRoundMove move;
	public GameObject background;
    public Text leftWord;
	public Text leftScore;
	public Text rightScore;
	public Text rightWord;

	private Color leftSideOriginalColor;
	private Color rightSideOriginalColor;
	private bool firstOrLastCell = false;

	public override string reuseIdentifier
	{
		// Rows in the first-or-last state are pooled under a separate identifier; all other rows
		// use the class name.
		get
		{
			if (firstOrLastCell)
			{
				return "StatsScrollViewCellFirstLast";
			}

			return GetType().Name;
		}
	}

	public void SetCellData(GameRoundMove move, bool meFoundWord = false, bool opponentFoundWord = false)
	{
		// Each fill clears the first-or-last state, so the row reports the ordinary identifier.
		firstOrLastCell = false;
		this.move = move;
		leftWord.text = move.Word;
		leftScore.text = move.TotalScore.ToString();
		rightScore.text = move.TotalScore.ToString();
		rightWord.text = move.Word;

		// The opponent side is coloured first, then the player side; each flag defaults to false,
		// which grays that side.
		if(opponentFoundWord)
			OpponentFoundWord();
		else
			OpponentNotFoundWord();

		if(meFoundWord)
			MeFoundWord();
		else
			MeNotFoundWord();
	}

    private void MeNotFoundWord()
    {
        leftWord.color = Color.gray;
        leftScore.color = Color.gray;
    }

    private void MeFoundWord()
    {
        leftWord.color = Color.black;
        leftScore.color = Color.black;
    }

    private void OpponentNotFoundWord()
    {
        rightWord.color = Color.gray;
        rightScore.color = Color.gray;
    }

    private void OpponentFoundWord()
    {
        rightWord.color = Color.black;
        rightScore.color = Color.black;
    }
}
