/*
 * Each tick stores the right-word count for the current game second and derives a rate over up to
 * the last ten seconds. The rate is scaled and capped at 200 in the same way as the ten-bar meter.
 * The slider tweens to that rate as a fraction of the highest rate seen. The text shows a separate
 * figure based on right words per tick over the whole game.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Fenlera;
using Spitfire;

public class SpeedometerWidgetController : BaseWidgetController {
	public Text currentSpeedText;
	public Slider currentSpeedSlider;
    /// <summary>
    /// Starts at 10 and only grows; OnEnable doesn't reset it, so the slider stays relative to the
    /// highest rate seen so far.
    /// </summary>
    private int currentMaximum = 10;

    private int[] wordCountSlots = new int[200];

	public void Start() {
	}

	public void OnEnable() {
        this.ticksPassed = 0;
		currentSpeedText.text = "0";
		currentSpeedSlider.value = 0;
	}

	public override void Tick() {
		ticksPassed++;

        int gameSecond = this.ticksPassed / 30;
        // From game second 200 on, the widget stops updating.
        if(gameSecond > 199)
            return;

        wordCountSlots[gameSecond] = Singleton<GameResultData>.Instance.numberOfRightWords;
        int fullCircle = 360 * 10;

        int time = 120;
        const int MAX_SPEED = 200;

        int fromSec = gameSecond - 10;
        if(fromSec < 0)
            fromSec = 0;

        int diffSec = gameSecond - fromSec;
        // During second 0 there is no window, so nothing updates.
        if(diffSec <= 0)
            return;

        int deltaWords = wordCountSlots[gameSecond] - wordCountSlots[fromSec];
        double averageWordsPerSec = ((double)deltaWords) / ((double)diffSec);
        // Example: 2.5 words in a 10-second window is 0.25 words/s; 0.25 × 120 / 100 × 200 = 60.
        int deltaWPM = ((int)(((averageWordsPerSec * time) / 100)* 200));

        if(deltaWPM > MAX_SPEED)
            deltaWPM = MAX_SPEED;

        int circleProgress = deltaWPM;
        // Example: 10 right words after 300 ticks gives 10 / 300 × 3600 = 120.
        int speed = (int)((((float)Singleton<GameResultData>.Instance.numberOfRightWords) / ((float)ticksPassed)) * fullCircle);

        if(circleProgress > this.currentMaximum)
            this.currentMaximum = circleProgress;

		currentSpeedSlider.DOValue((float) circleProgress / (float) this.currentMaximum, 0.5f);
		currentSpeedText.text = speed.ToString();
	}

    public override void WordFound(string word, int wordScore)
    {
    }

    public override GameFeature GetFeature()
    {
        return GameFeature.WidgetSpeedometer1;
    }
}
