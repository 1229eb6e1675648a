/*
 * Adds one SWEETSIXTEEN step per call, unless the achievement list is null or its first entry is
 * already completed.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Spitfire
{
	public class SweetSixteen
	{
		public static void UpdateNoLimitAchievement()
		{
			List<Achievement> achievementForKey = AchievementMethods.GetAchievementForKey(GameAchievement.SWEETSIXTEEN);
			if (achievementForKey != null && !achievementForKey[0].userAchievement.completed)
			{
				AchievementMethods.UpdateStepsForAchievement(1, GameAchievement.SWEETSIXTEEN);
			}
		}
	}
}
