/*
 * Counts finished games toward the HOOKED achievement: each finished game adds one step, while a
 * sync sets every uncompleted level's steps to the statistics' matchesPlayed total.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Spitfire
{
	public class Hooked
	{
		public static void UpdateHookedAchievement(Game game)
		{
			if (game.state == GameState.FINISHED)
			{
				AchievementMethods.UpdateStepsForAchievement(1, GameAchievement.HOOKED);
			}
		}

		public static void SyncHookedAchievement(UserStatistic unifiedStats)
		{
			List<Achievement> achievementForKey = AchievementMethods.GetAchievementForKey(GameAchievement.HOOKED);
			if (achievementForKey != null)
			{
				foreach (Achievement current in achievementForKey)
				{
					// Steps are replaced, not raised, so a lower matchesPlayed lowers progress; an
					// equal count skips the commit.
					if (!current.userAchievement.completed && current.userAchievement.stepsComplete != unifiedStats.matchesPlayed)
					{
						current.userAchievement.stepsComplete = unifiedStats.matchesPlayed;
						AchievementHelper.CheckAchievementCompleted(current);
						AchievementMethods.CommitAchievement(current, achievementForKey);
					}
				}
			}
		}
	}
}
