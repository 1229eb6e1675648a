/*
 * Counts games against opponents whose avatarId is a multiple of 1000 and who show no Facebook
 * image, keeping a PlayerPrefs counter and mirroring it into LEMON progress: updates add a step
 * per such game, syncs copy the counter over.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Spitfire
{
	public class Lemon
	{
		public static void SyncLemonAchievement(UserStatistic unifiedStats)
		{
			List<Achievement> achievementForKey = AchievementMethods.GetAchievementForKey(GameAchievement.LEMON);
			if (!achievementForKey[0].userAchievement.completed)
			{
				int lemonCount = PlayerPrefs.GetInt("achievement.lemon.count", 0);
				// Only raises steps, so a smaller local counter never lowers recorded progress.
				if (lemonCount > achievementForKey[0].userAchievement.stepsComplete)
				{
					achievementForKey[0].userAchievement.stepsComplete = lemonCount;
					AchievementHelper.CheckAchievementCompleted(achievementForKey[0]);
					AchievementMethods.CommitAchievement(achievementForKey[0], achievementForKey);
				}
			}
		}

		public static void UpdateLemonAchievement(Game game)
		{
			// For example avatarId 3000 qualifies and 3001 does not.
			if (game.Opponent.avatarId % 1000 == 0 && !game.Opponent.useFacebookImage)
			{
				int lemonCount = PlayerPrefs.GetInt("achievement.lemon.count", 0);
				lemonCount++;
				PlayerPrefs.SetInt("achievement.lemon.count", lemonCount);
				AchievementMethods.UpdateStepsForAchievement(1, GameAchievement.LEMON);
			}
		}
	}
}
