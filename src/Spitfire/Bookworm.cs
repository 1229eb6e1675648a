using UnityEngine;
using System.Collections.Generic;
using SampleClassLibrary;

namespace Spitfire {
	public class Bookworm {
		
		// bookworm: long word
		public Bookworm() {
		}

		public static void UpdateBookWormAchievement(GameRound round) {
			// One step per round that has a word of at least 10 letters.
			if(round.longestWord != null && round.longestWord.Length >= 10){
				AchievementMethods.UpdateStepsForAchievement(1, GameAchievement.BOOKWORM);
			}
 		}     

		public static void SyncBookwormAchievement(UserStatistic unifiedStats){
			// The stored longest word shows one qualifying round, so a step is added only while none
			// is recorded, not on every login.
			List<Achievement> listOfAchievement = AchievementMethods.GetAchievementForKey(GameAchievement.BOOKWORM);
			if(unifiedStats.longestWord.Length >= 10 && listOfAchievement != null && listOfAchievement[0].userAchievement.stepsComplete == 0) {
				AchievementMethods.UpdateStepsForAchievement(1, GameAchievement.BOOKWORM);
			}
		}

	}
}
