/*
 * Drives ten bar images as a speed meter from the count of right words. Every tick stores the
 * count for the current game second, at 30 ticks per second. Every tenth tick recomputes speed
 * over the last ten seconds and sets the bars from 0 up to speed/20 − 1 to full alpha. Bars above
 * that lit range lose alpha each tick, more slowly near the topmost lit bar, so the top of the
 * meter trails off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Fenlera;
using Spitfire;

public class FunkySpeedometerWidgetController : BaseWidgetController
{
    public List<RawImage> bars;

    private int speed;
    /// <summary>
    /// Alpha per bar, kept in [0, 1]; index i matches bars[i], so bars needs at least ten entries.
    /// </summary>
    private double[] values = new double[10];
    /// <summary>
    /// Right-word count per game second; 200 slots cover seconds 0–199, and later seconds are not
    /// recorded.
    /// </summary>
    private int[] wordCountSlots = new int[200];

    public void OnEnable()
    {
        ticksPassed = 0;
        speed = 0;
    }

    public override void Tick()
    {
        ticksPassed++;

        this.UpdateWordCountSlots();

        if(this.ticksPassed % 10 == 0)
        {
            this.UpdateCurrentSpeed();
            
            // Example: speed 100 gives index 4 and lights bars 0–4. Speed below 20 gives a
            // negative index and lights none. 200 caps at 9.
            int colorIndex = (speed / 20) - 1;
            if(colorIndex >= 0)
            {
                if(colorIndex > 9)
                    colorIndex = 9;

                for(int i = 0; i < 10; i++)
                {
                    if(i <= colorIndex)
                    {
                        values[i] = 1;
                        bars[i].CrossFadeAlpha((float)values[i], 0.1f, false);
                    }
                }
            }
        }

        // Finds the highest bar with any alpha left; the decay rate depends on a bar's distance
        // below it.
        int lastLitMeter = 0;
        for(int i = 0; i < 10; i++)
            if(values[i] > 0)
                lastLitMeter = i;

        int continuousLitMeter = (speed / 20) - 1;
        if(continuousLitMeter > 9)
            continuousLitMeter = 9;

        // Bars at or below continuousLitMeter keep their value. Above it, the topmost lit bar
        // loses 0.05 per tick, the next two lose 0.06 and 0.07, and the rest lose 0.10, clamped at
        // 0.
        for(int i = 0; i < 10; i++)
        {
            if(i > continuousLitMeter)
            {
                if(i == lastLitMeter)
                    values[i] = values[i] - 0.05;
                else if(i == (lastLitMeter-1))
                    values[i] = values[i] - 0.06;
                else if(i == (lastLitMeter-2))
                    values[i] = values[i] - 0.07;
                else
                    values[i] = values[i] - 0.10;

                if(values[i] < 0)
                    values[i] = 0;
            }

            bars[i].CrossFadeAlpha((float)values[i], 0.1f, false);
        }
    }

    private void UpdateWordCountSlots()
    {
        // Example: tick 95 falls in game second 3.
        int gameSecond = this.ticksPassed / 30;
        if(gameSecond > 199)
            return;

        wordCountSlots[gameSecond] = Singleton<GameResultData>.Instance.numberOfRightWords;
    }

    private void UpdateCurrentSpeed()
    {
        int gameSecond = this.ticksPassed / 30;
        if(gameSecond > 199)
            return;

        // The window reaches back at most ten seconds; in second 0 it is empty and speed keeps its
        // old value.
        int fromSec = gameSecond - 10;
        if(fromSec < 0)
            fromSec = 0;

        int diffSec = gameSecond - fromSec;
        if(diffSec <= 0)
            return;

        int deltaWords = wordCountSlots[gameSecond] - wordCountSlots[fromSec];
        double averageWordsPerSec = ((double)deltaWords) / ((double)diffSec);
        const int MIDDLE = 120;
        // Example: 5 words in a 10-second window is 0.5 words/s; 0.5 × 120 / 100 × 200 = 120,
        // lighting bars 0–4. A rate of 1 word/s gives 240, capped to 200.
        int deltaWPM = ((int)((averageWordsPerSec * MIDDLE) / 100 * 200));

        if(deltaWPM > 200)
            deltaWPM = 200;

        speed = deltaWPM;
    }

    public override void WordFound(string word, int wordScore)
    {
    }

    public override GameFeature GetFeature()
    {
        return GameFeature.WidgetEqualizerSpeedometer;
    }
}
