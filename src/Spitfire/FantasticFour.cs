/*
 * Adds a FANTASTICFOUR step when a round has moves and every move's sequence has exactly four
 * entries; a round with no moves never counts.
 */
using UnityEngine;
using SampleClassLibrary;

namespace Spitfire {
	public class FantasticFour {
		
		public FantasticFour() {
		}
		
		public static void UpdateFantasticFourAchievement(GameRound round) {
			if(round.MyMoves.Count > 0) {
				bool allWordsAreFour = true;
				foreach(GameRoundMove move in round.MyMoves) {
					if(move.Sequence.Count != 4) {
						allWordsAreFour = false;
						break;
					}
				}
				if(allWordsAreFour) {
					AchievementMethods.UpdateStepsForAchievement(1, GameAchievement.FANTASTICFOUR);
				}
			}
		}
	}
}
