using UnityEngine;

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
			// Any sync with a best word of 200 or more adds one step again.
			if (unifiedStats.bestWordScore >= 200)
			{
				AchievementMethods.UpdateStepsForAchievement(1, GameAchievement.TOPNOTCH);
			}
		}
	}
}
