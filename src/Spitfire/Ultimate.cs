/*
 * Adds one ULTIMATE step per call, skipped while the list is null or its first entry is completed.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Spitfire
{
	public class Ultimate
	{
		public static void UpdateUltimateAchievement()
		{
			List<Achievement> achievementForKey = AchievementMethods.GetAchievementForKey(GameAchievement.ULTIMATE);
			if (achievementForKey != null && !achievementForKey[0].userAchievement.completed)
			{
				AchievementMethods.UpdateStepsForAchievement(1, GameAchievement.ULTIMATE);
			}
		}
	}
}
