/*
 * Counts wins toward the CHECKMATE tiers, one step per finished game the player won, and on login
 * overwrites each open tier's steps with the merged win total.
 */
using UnityEngine;
using System.Collections.Generic;
using SampleClassLibrary;

namespace Spitfire {
	public class Checkmate { // syncable
		
		public Checkmate() {
		}

		public static void UpdateCheckMateAchievement(Game game) {
			// checkmate check if won!
			if(game.state == GameState.FINISHED && game.DidPlayerWin()) {
				AchievementMethods.UpdateStepsForAchievement(1, GameAchievement.CHECKMATE);
			}
		}

		public static void SyncCheckmateAchievement(UserStatistic unifiedStats) {
			List<Spitfire.Achievement> listOfAchievement = AchievementMethods.GetAchievementForKey(GameAchievement.CHECKMATE);
			if(listOfAchievement != null) {
				foreach(Spitfire.Achievement achivement in listOfAchievement) {
					if(!achivement.userAchievement.completed) {  // achievement still not done?
						// Only a changed value is written and committed; a total at or above a
						// tier's target clamps and completes it, e.g. 27 wins against a target of
						// 25 gives 25.
						if(achivement.userAchievement.stepsComplete != unifiedStats.won) {
							achivement.userAchievement.stepsComplete = unifiedStats.won;
							AchievementHelper.CheckAchievementCompleted(achivement);
							AchievementMethods.CommitAchievement(achivement, listOfAchievement);
						}
					}
				}
			}
		}
	}
}
