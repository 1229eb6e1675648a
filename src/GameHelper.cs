using System;
using UnityEngine;

public class GameHelper
{
	public static string GetWordComment(int score)
	{
		// At 15 points or more the comment is "Awesome!!", at 5 or more "Good!", and below 5 it is
		// empty.
		if (score >= 15)
		{
			return LocalizationManager.Localize("Awesome!!").ToUpper();
		}
		if (score >= 5)
		{
			return LocalizationManager.Localize("Good!").ToUpper();
		}
		return string.Empty;
	}

	/// <summary>
	/// Words of 5 letters or more earn 5 points per letter from the fifth on, capped at 25 for 9
	/// letters or more. For example 7 letters gives 15.
	/// </summary>
	public static int GetExtraPointsLongWords(int wordLenght)
	{
		if (wordLenght < 5)
		{
			return 0;
		}
		if (wordLenght == 5)
		{
			return 5;
		}
		if (wordLenght == 6)
		{
			return 10;
		}
		if (wordLenght == 7)
		{
			return 15;
		}
		if (wordLenght == 8)
		{
			return 20;
		}
		return 25;
	}

	/// <summary>
	/// Uses the same 5 and 15 thresholds as GetWordComment, giving levels 1 to 3.
	/// </summary>
	public static int GetSoundScore(int score)
	{
		if (score >= 15)
		{
			return 3;
		}
		if (score >= 5)
		{
			return 2;
		}
		return 1;
	}
}
