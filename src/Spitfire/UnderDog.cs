/*
 * Adds an UNDERDOG step when the player wins a finished game after losing both of its first two
 * rounds.
 */
using UnityEngine;

namespace Spitfire
{
	public class UnderDog
	{
		public static void UpdateUnderDogAchievement(Game game)
		{
			if (game.state == GameState.FINISHED)
			{
				if (game.DidPlayerWin())
				{
					GameRound gameRound = game.rounds[0];
					GameRound gameRound2 = game.rounds[1];
					// IsPlayer1 picks which score is the player's; as player 1, rounds of 10–30
					// and 20–40 qualify.
					if ((gameRound.player1Score < gameRound.player2Score && gameRound2.player1Score < gameRound2.player2Score && game.IsPlayer1) || (gameRound.player2Score < gameRound.player1Score && gameRound2.player2Score < gameRound2.player1Score && !game.IsPlayer1))
					{
						AchievementMethods.UpdateStepsForAchievement(1, GameAchievement.UNDERDOG);
					}
				}
			}
		}
	}
}
