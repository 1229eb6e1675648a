/*
 * Shows the word being built and hands word scores to CommentController, along with the x position
 * for the static score label.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Fenlera;
using Spitfire;

public class WordController : MonoBehaviour 
{
	public Text wordText;
	public Image wordBackground;
	public CommentController commentController;

    public Vector3 firstTileInWordPos { get; set; }

	void Start () 
	{
		ResetWordLabel();	
	}

	public void UpdateMovingLabels(int totalScore)
	{
		// The score x is the background's position plus half its width.
		commentController.HandleUpdateresultLabels (totalScore, GameHelper.GetWordComment(totalScore), wordBackground.rectTransform.sizeDelta.x * 0.5f + wordBackground.transform.position.x);
	}

	public void ResetWordScoreLabel()
	{
		commentController.HideStaticScoreLabel();
	}

	public void ResetWordLabel()
	{
		this.wordText.text = string.Empty;
		this.wordBackground.enabled = false;
		this.commentController.HideLabels ();
	}

	public void UpdateWordLabel(string word)
	{
        // The background's object is activated if needed, but the Image itself is enabled only for
        // a one-letter word below.
        if(!wordBackground.IsActive())
            wordBackground.gameObject.SetActive(true);

		this.wordText.text = word;

		// ResetWordLabel disables the background, so it comes back when a new word starts.
		if (word.Length == 1)
			this.wordBackground.enabled = true;
	}
}
