using UnityEngine;
using System.Collections.Generic;

namespace Spitfire
{
	public class TopNotch
	{
		public static void UpdateTopNotchAchievement(GameRound round)
		{
			// A best word of 200 points or more adds one step.
			if (round.bestWordScore >= 200)
			{
				AchievementMethods.UpdateStepsForAchievement(1, GameAchievement.TOPNOTCH);
			}
		}

		public static void SyncTopNotchAchievement(UserStatistic unifiedStats)
		{
			// A best word of 200 or more shows one qualifying round, so a step is added only while
			// none is recorded, not on every sync.
			List<Achievement> listOfAchievement = AchievementMethods.GetAchievementForKey(GameAchievement.TOPNOTCH);
			if (unifiedStats.bestWordScore >= 200 && listOfAchievement != null && listOfAchievement[0].userAchievement.stepsComplete == 0)
			{
				AchievementMethods.UpdateStepsForAchievement(1, GameAchievement.TOPNOTCH);
			}
		}
	}
}
