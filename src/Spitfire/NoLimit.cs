/*
 * Awards NOLIMIT levels by words in one round, each level needing level × 20; a reached level is
 * filled outright rather than stepped, from statistics on sync or from a round's move count on
 * update.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Spitfire
{
	public class NoLimit
	{
		public static void SyncNoLimitAchievement(UserStatistic unifiedStats)
		{
			List<Achievement> achievementForKey = AchievementMethods.GetAchievementForKey(GameAchievement.NOLIMIT);
			foreach (Achievement current in achievementForKey)
			{
				// Example: mostWordsInRound 45 fills levels 1 and 2 (20 and 40) but not level 3
				// (60).
				if (!current.userAchievement.completed && unifiedStats.mostWordsInRound >= current.level * 20)
				{
					current.userAchievement.stepsComplete = current.steps;
					AchievementHelper.CheckAchievementCompleted(current);
					AchievementMethods.CommitAchievement(current, achievementForKey);
				}
			}
		}

		public static void UpdateNoLimitAchievement(GameRound round)
		{
			if (round.MyMoves != null)
			{
				int count = round.MyMoves.Count;
				List<Achievement> achievementForKey = AchievementMethods.GetAchievementForKey(GameAchievement.NOLIMIT);
				if (achievementForKey != null)
				{
					foreach (Achievement current in achievementForKey)
					{
						if (!current.userAchievement.completed && count >= current.level * 20)
						{
							current.userAchievement.stepsComplete = current.steps;
							// Completion is set here directly instead of through the helper check
							// used on sync.
							current.userAchievement.completed = true;
							AchievementMethods.CommitAchievement(current, achievementForKey);
						}
					}
				}
			}
		}
	}
}
