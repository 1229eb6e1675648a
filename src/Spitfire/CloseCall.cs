/*
 * Adds a CLOSECALL step for a finished game the player won by 50 points or fewer.
 */
using UnityEngine;
using SampleClassLibrary;

namespace Spitfire {
	public class CloseCall {
		
		public CloseCall() {
		}

		public static void UpdateCloseCallAchievement(Game game) {
			if(game.state == GameState.FINISHED && game.DidPlayerWin()) {
				bool isCloseCall = false;
				// won by 50 points or less
				isCloseCall = game.OpponentScore + 50 >= game.MyScore;
				if(isCloseCall) {
					AchievementMethods.UpdateStepsForAchievement(1, GameAchievement.CLOSECALL);
				}
			}
		}
	}
}
