/*
 * Completes DABOMB tiers by single-round score, each tier needing its level times 1000 points; the
 * same test runs on a finished round and, on login, on the best round score across languages.
 */
using UnityEngine;
using System.Collections.Generic;
using SampleClassLibrary;

namespace Spitfire {
	public class DaBomb {
		
		public DaBomb() {
		}
		
		public static void SyncDaBombAchievement(UserStatistic unifiedStats) {
			List<Spitfire.Achievement> listOfAchievement = AchievementMethods.GetAchievementForKey(GameAchievement.DABOMB);
			if(listOfAchievement == null) {
				return;
			}
			foreach(Spitfire.Achievement achivement in listOfAchievement) {
				// Tiers hold one step and complete outright, so a best round of 2500 completes the
				// level 1 and 2 tiers but not level 3.
				if(!achivement.userAchievement.completed && unifiedStats.bestScoreInRound >= achivement.level * 1000) { // achievement still not done?
					achivement.userAchievement.stepsComplete = 1;
					achivement.userAchievement.completed = true;
					AchievementMethods.CommitAchievement(achivement, listOfAchievement);
				}
			}
		}

		public static void UpdateDaBombAchievement(GameRound round) {
			long score = round.MyScore;
			List<Spitfire.Achievement> listOfAchievement = AchievementMethods.GetAchievementForKey(GameAchievement.DABOMB);
			if(listOfAchievement != null) {
				// update till every achievement is done!
				foreach(Spitfire.Achievement achivement in listOfAchievement) {
					// Each tier is tested on its own, so one high-scoring round can complete
					// several tiers at once.
					if(!achivement.userAchievement.completed && score >= achivement.level * 1000) { // achievement still not done?
						achivement.userAchievement.stepsComplete = 1;
						achivement.userAchievement.completed = true;
						AchievementMethods.CommitAchievement(achivement, listOfAchievement);
					}
				}
			}
		}
	}
}
