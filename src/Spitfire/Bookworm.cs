using UnityEngine;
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
			// Adds a step on every login where the stored longest word qualifies.
			if(unifiedStats.longestWord.Length >= 10) {
				AchievementMethods.UpdateStepsForAchievement(1, GameAchievement.BOOKWORM);
			}
		}

	}
}
