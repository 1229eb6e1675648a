/*
 * Shows the game-over screen's six stat meters and keeps the player's personal records. ResetView
 * clears the meters, then the BarAnimationController coroutine fills them one at a time. Each
 * meter's bar takes this game's value from the GameResultData singleton, divided by a scale. Four
 * meters also compare that value with a saved record and show a badge when it is beaten.
 * StorePersonalBestValues then writes any beaten records to PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using Spitfire;
using UnityEngine;

public class GameOverStats : MonoBehaviour
{
	/// <summary>
	/// Each key is written through PlayerPrefs by StorePersonalBestValues. It is read back by
	/// GetMigratableFloatSettingAndroidLong, together with a paired upper-case name and a default
	/// of 0.
	/// </summary>
	private const string accuracyPersistanceKey = "game.record.accuracy";
	private const string swipeDistancePersistanceKey = "game.record.swipeDistance";
	private const string longestWordPersistanceKey = "game.record.longestWord";
	private const string wordScorePersistanceKey = "game.record.wordScore";

	public GameOverStatController experienceMeter;
	public GameOverStatController accuracyMeter;
	public GameOverStatController longestWordMeter;
	public GameOverStatController inkGanedMeter;
	public GameOverStatController swipeDistanceMeter;
	public GameOverStatController bestWordMeter;
	/// <summary>
	/// This flag is only read in AnimateExperienceMeter, so it must be set before the coroutine
	/// reaches that meter.
	/// </summary>
	public bool didLevelUp = false;

	/// <summary>
	/// Call this before starting BarAnimationController so that each meter starts its animation
	/// from a cleared state.
	/// </summary>
	public void ResetView()
	{
		experienceMeter.ResetValues();
		inkGanedMeter.ResetValues();
		accuracyMeter.ResetValues();
		swipeDistanceMeter.ResetValues();
		longestWordMeter.ResetValues();
		bestWordMeter.ResetValues();
	}

	/// <summary>
	/// Run this with StartCoroutine. Each meter waits 0.75 s after the one before it, so the last
	/// meter starts 4.5 s in.
	/// </summary>
	public IEnumerator BarAnimationController()
	{
		yield return new WaitForSeconds(.75f);

		AnimateExperienceMeter();

		yield return new WaitForSeconds(.75f);

		AnimateAccuracyMeter();

		yield return new WaitForSeconds(.75f);

		AnimateLongestWordMeter();

		yield return new WaitForSeconds(.75f);

		AnimateInkGainedMeter();

		yield return new WaitForSeconds(.75f);

		AnimateSwipeDistanceMeter();

		yield return new WaitForSeconds(.75f);

		AnimateBestWordScoreMeter();
	}

	private void AnimateExperienceMeter()
	{
		// The bar shows progress within the current level. For example, with 1200 experience, 300
		// gained, and a level range of 1000 to 2000, currentScore is 500 and maxScore is 1000,
		// giving a fraction of 0.5.
		float currentScore = Spitfire.UserMethods.GetCurrentExperience() + Fenlera.Singleton<GameResultData>.Instance.GetXPGained() - Spitfire.UserMethods.GetCurrentLevel().minimumExperience;
		float maxScore = Spitfire.UserMethods.GetCurrentLevel().maximumExperience - Spitfire.UserMethods.GetCurrentLevel().minimumExperience;

		if (didLevelUp)
		{
			experienceMeter.AnimateBadge();
		}

		experienceMeter.AnimateBar(currentScore / maxScore, "+" + Fenlera.Singleton<GameResultData>.Instance.GetXPGained().ToString() + " XP", maxScore.ToString() + " XP");
	}

	private void AnimateAccuracyMeter()
	{
		float currentScore = Fenlera.Singleton<GameResultData>.Instance.GetAccuracy();
		float maxScore = 100.0f;

		// The test is strictly greater, so equalling the record shows no badge. Accuracy is read
		// as a percentage, so 87 gives a fraction of 0.87 and the label "87%".
		float highestAccuracy = FilePersistantManager.GetMigratableFloatSettingAndroidLong(accuracyPersistanceKey, "ACCURACY_RECORD", 0f);
		if (currentScore > highestAccuracy)
		{
			accuracyMeter.AnimateBadge();
		}

		accuracyMeter.AnimateBar(currentScore / maxScore, currentScore.ToString() + "%", maxScore.ToString() + "%");
	}

	private void AnimateLongestWordMeter()
	{
		// The bar is this game's longest word out of the longest word possible, so 6 of 8 letters
		// gives 0.75.
		float maxLettersCanUse = Fenlera.Singleton<GameResultData>.Instance.longestWordLength;
		float maxLettersAvailable = Fenlera.Singleton<GameResultData>.Instance.GetLongestPossibleWordLength();

		float previousLongestWord = FilePersistantManager.GetMigratableFloatSettingAndroidLong(longestWordPersistanceKey, "LONGEST_WORD_RECORD", 0f);
		if (maxLettersCanUse > previousLongestWord)
		{
			longestWordMeter.AnimateBadge();
		}

		longestWordMeter.AnimateBar(maxLettersCanUse / maxLettersAvailable, maxLettersCanUse.ToString(), maxLettersAvailable.ToString());
	}

	private void AnimateInkGainedMeter()
	{
		float gainedInk = Fenlera.Singleton<GameResultData>.Instance.GetInkGained();
		// This meter has no record and no badge; it is only scaled by the maximum ink level.
		float maxInk = CommerceMethods.GetMaximumInkLevel();
		inkGanedMeter.AnimateBar(gainedInk / maxInk, "+" + gainedInk.ToString(), maxInk.ToString());
	}

	private void AnimateSwipeDistanceMeter()
	{
		float currentScore = Fenlera.Singleton<GameResultData>.Instance.swipeDistance / 10; // Conversion from mm to cm
		// The saved record sets the scale. If this game's distance of 45 cm beats a record of 30
		// cm, the scale rises to 45 and the bar reads 1.0.
		float maxScore = FilePersistantManager.GetMigratableFloatSettingAndroidLong(swipeDistancePersistanceKey, "SWIPE_RECORD", 0f) / 10f; // Conversion from mm to cm
		if (maxScore < currentScore)
		{
			maxScore = currentScore; // Make sure we never get over 100%
		}

		// The record is read again because maxScore may already have been raised to the current
		// value, which would make the badge test fail.
		float highestSwipedDistance = FilePersistantManager.GetMigratableFloatSettingAndroidLong(swipeDistancePersistanceKey, "SWIPE_RECORD", 0f) / 10f;
		if (currentScore > highestSwipedDistance)
		{
			swipeDistanceMeter.AnimateBadge();
		}

		swipeDistanceMeter.AnimateBar(currentScore / maxScore, currentScore.ToString() + " cm", maxScore.ToString() + " cm");
	}

	private void AnimateBestWordScoreMeter()
	{
		float currentScore = Fenlera.Singleton<GameResultData>.Instance.GetPointsForHighestFoundWord();
		float maxScore = FilePersistantManager.GetMigratableFloatSettingAndroidLong(wordScorePersistanceKey, "BEST_WORD", 0f);

		// When no record exists yet (maxScore is 0), the division result is replaced with a full
		// bar.
		float progressNormalized = currentScore / maxScore;
		if (maxScore == 0)
		{
			progressNormalized = 1.0f;
		}

		if (currentScore > maxScore)
		{
			bestWordMeter.AnimateBadge();
		}

		bestWordMeter.AnimateBar(progressNormalized, currentScore.ToString(), maxScore.ToString());
	}

	/// <summary>
	/// Records are overwritten only when strictly beaten. The badge tests above read these same
	/// records, so they rely on the records not yet holding this game's values. Swipe distance is
	/// stored raw, and the display divides it by 10.
	/// </summary>
	public void StorePersonalBestValues()
	{
		if (Fenlera.Singleton<GameResultData>.Instance.GetAccuracy() > FilePersistantManager.GetMigratableFloatSettingAndroidLong(accuracyPersistanceKey, "ACCURACY_RECORD", 0f))
		{
			PlayerPrefs.SetFloat(accuracyPersistanceKey, Fenlera.Singleton<GameResultData>.Instance.GetAccuracy());
		}

		if (Fenlera.Singleton<GameResultData>.Instance.longestWordLength > FilePersistantManager.GetMigratableFloatSettingAndroidLong(longestWordPersistanceKey, "LONGEST_WORD_RECORD", 0f))
		{
			PlayerPrefs.SetFloat(longestWordPersistanceKey, Fenlera.Singleton<GameResultData>.Instance.longestWordLength);
		}

		if (Fenlera.Singleton<GameResultData>.Instance.swipeDistance > FilePersistantManager.GetMigratableFloatSettingAndroidLong(swipeDistancePersistanceKey, "SWIPE_RECORD", 0f))
		{
			PlayerPrefs.SetFloat(swipeDistancePersistanceKey, Fenlera.Singleton<GameResultData>.Instance.swipeDistance);
		}

		if (Fenlera.Singleton<GameResultData>.Instance.GetPointsForHighestFoundWord() > FilePersistantManager.GetMigratableFloatSettingAndroidLong(wordScorePersistanceKey, "BEST_WORD", 0f))
		{
			PlayerPrefs.SetFloat(wordScorePersistanceKey, Fenlera.Singleton<GameResultData>.Instance.GetPointsForHighestFoundWord());
		}
	}
}
