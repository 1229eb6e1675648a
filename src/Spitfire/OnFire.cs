/*
 * Awards ONFIRE levels from the statistics' winning streak, each level needing a streak of level ×
 * 5 and being filled to its full steps at once when reached.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Spitfire
{
	public class OnFire
	{
		public static void SyncOnFireAchievement(UserStatistic unifiedStats)
		{
			List<Achievement> achievementForKey = AchievementMethods.GetAchievementForKey(GameAchievement.ONFIRE);
			if (achievementForKey != null)
			{
				foreach (Achievement current in achievementForKey)
				{
					// A streak of 12 fills levels 1 and 2.
					if (!current.userAchievement.completed && unifiedStats.winningStreak >= current.level * 5)
					{
						current.userAchievement.stepsComplete = current.steps;
						AchievementHelper.CheckAchievementCompleted(current);
						AchievementMethods.CommitAchievement(current, achievementForKey);
					}
				}
			}
		}
	}
}
