/*
 * Shows the number of right words, read again from GameResultData on each found word; ticks do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Fenlera;
using Spitfire;

public class WordcountWidgetController : BaseWidgetController {
	public Text wordcountText;

	public void OnEnable() {
        this.ticksPassed = 0;
		wordcountText.text = "0";
	}

	public override void Tick() {
	}

	public override void WordFound(string word, int wordScore) {
		// The text comes from the shared result data, not from counting these calls.
		wordcountText.text = Singleton<GameResultData>.Instance.numberOfRightWords.ToString();
	}

    public override GameFeature GetFeature()
    {
        return GameFeature.WidgetWordCount;
    }
}
