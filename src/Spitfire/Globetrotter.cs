using System.Collections.Generic;
using UnityEngine;


namespace Spitfire
{
	public class Globetrotter
	{
		/// <summary>
		/// Progress is recomputed from the full statistics, one step per entry with at least one
		/// win, so a resync overwrites rather than adds.
		/// </summary>
		public static void SyncGlobetrotterAchievement(UserStatistics userStatistics) 
		{
			List<Achievement> achievementForKey = AchievementMethods.GetAchievementForKey(GameAchievement.GLOBETROTTER);
			// Only the first entry of the list is read and written, and a null list is not guarded
			// here.
			if (!achievementForKey[0].userAchievement.completed)
			{
				int wonCount = 0;
				foreach (UserStatistic current in userStatistics.statistics)
				{
					if (current.won > 0)
					{
						wonCount++;
					}
				}
				achievementForKey[0].userAchievement.stepsComplete = wonCount;
				AchievementHelper.CheckAchievementCompleted(achievementForKey[0]);
				AchievementMethods.CommitAchievement(achievementForKey[0], achievementForKey);
			}
		}

		public static void UpdateGlobetrotterAchievement(Game game)
		{
			// Runs only for a finished game, state 2, that the player won.
			if (game.state == GameState.FINISHED && game.DidPlayerWin())
			{
				List<Achievement> achievementForKey = AchievementMethods.GetAchievementForKey(GameAchievement.GLOBETROTTER);
				if (achievementForKey != null && !achievementForKey[0].userAchievement.completed)
				{
					UserStatistics allPlayerStatisticFromCache = StatisticMethods.GetAllPlayerStatisticFromCache();
					// The language just won counts as one step, as the cache may not hold this win yet.
					int wonCount = 1;
					// With no cached statistics nothing is written as progress.
					if (allPlayerStatisticFromCache != null)
					{
						foreach (UserStatistic current in allPlayerStatisticFromCache.statistics)
						{
							// Entries in this game's language are skipped, as that language is
							// already counted above.
							if (current.won > 0 && current.language != game.language)
							{
								wonCount++;
							}
						}
						achievementForKey[0].userAchievement.stepsComplete = wonCount;
						AchievementHelper.CheckAchievementCompleted(achievementForKey[0]);
						AchievementMethods.CommitAchievement(achievementForKey[0], achievementForKey);
					}
				}
			}
		}
	}
}
