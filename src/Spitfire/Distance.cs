/*
 * Tracks total swipe distance, counted in thousands of the stored unit, against the DISTANCE
 * tiers. After a round it adds the round's distance to the cached statistic for the round's
 * language, merges all languages again and raises each open tier's steps to the new total; the
 * login sync does the same from the merged statistics.
 */
using UnityEngine;
using System.Collections.Generic;
using SampleClassLibrary;
using Spitfire;

namespace Spitfire {
	public class Distance {
		
		public Distance() {
		}
		// sync on login
		public static void SyncDistanceAchievement(UserStatistic unifiedStats) {
			// Integer division drops the remainder: 12,999 becomes 12.
			long distance = unifiedStats.swipeDistance / 1000;

			List<Spitfire.Achievement> listOfAchievement = AchievementMethods.GetAchievementForKey(GameAchievement.DISTANCE);
			if(listOfAchievement == null) {
				return;
			}
			foreach(Spitfire.Achievement achivement in listOfAchievement) {
				// Steps only rise: a total not above the current count leaves the tier untouched.
				if(!achivement.userAchievement.completed && distance > achivement.userAchievement.stepsComplete) { // achievement still not done?
					achivement.userAchievement.stepsComplete = (int)distance;
					AchievementHelper.CheckAchievementCompleted(achivement);
					AchievementMethods.CommitAchievement(achivement, listOfAchievement);
				}
			}
		}

		public static void UpdateDistanceAchievement(GameRound round) {
			UserStatistics userStats = StatisticMethods.GetAllPlayerStatisticFromCache();
			// Nothing is counted when no cached statistics exist.
			if(userStats != null && userStats.statistics != null) {
				foreach(UserStatistic statistic in userStats.statistics) {
					if(statistic.language == round.languageId) {
						statistic.swipeDistance = statistic.swipeDistance + round.swipeDistance;
					}
				}
				UserStatistic unifiedStats = AchievementHelper.GetUnifiedStatistic(userStats);
				long distance = unifiedStats.swipeDistance / 1000;

				List<Spitfire.Achievement> listOfAchievement = AchievementMethods.GetAchievementForKey(GameAchievement.DISTANCE);
				if(listOfAchievement != null) {
					foreach(Spitfire.Achievement achivement in listOfAchievement) {
						if(!achivement.userAchievement.completed && distance > achivement.userAchievement.stepsComplete) { // achievement still not done?
							achivement.userAchievement.stepsComplete = (int)distance;
							AchievementHelper.CheckAchievementCompleted(achivement);
							AchievementMethods.CommitAchievement(achivement, listOfAchievement);
						}
					}
				}
			}
		}
	}
}
