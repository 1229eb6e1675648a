/*
 * Sets JUGGERNAUT progress on the first achievement entry to the statistics' most games won
 * against one opponent, committing only when that value changed and the entry is not completed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Spitfire
{
	public class Juggernaut
	{
		public static void SyncJuggernautAchievement(UserStatistic unifiedStats)
		{
			List<Achievement> achievementForKey = AchievementMethods.GetAchievementForKey(GameAchievement.JUGGERNAUT);
			if (achievementForKey != null)
			{
				// A lower count replaces a higher one as well.
				if (!achievementForKey[0].userAchievement.completed && achievementForKey[0].userAchievement.stepsComplete != unifiedStats.mostGamesWonAgainstOpponent)
				{
					achievementForKey[0].userAchievement.stepsComplete = unifiedStats.mostGamesWonAgainstOpponent;
					AchievementHelper.CheckAchievementCompleted(achievementForKey[0]);
					AchievementMethods.CommitAchievement(achievementForKey[0], achievementForKey);
				}
			}
		}
	}
}
