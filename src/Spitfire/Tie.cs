/*
 * Adds TIE steps: every sync with any draw recorded adds one, and a finished draw adds one unless
 * player2Score is zero.
 */
using UnityEngine;

namespace Spitfire
{
	public class Tie
	{
		public static void SyncTieAchievement(UserStatistic unifiedStats)
		{
			if (unifiedStats.draw > 0)
			{
				AchievementMethods.UpdateStepsForAchievement(1, GameAchievement.TIE);
			}
		}

		public static void UpdateTieAchievement(Game game)
		{
            if (game.state == GameState.FINISHED && game.IsGameDraw() && game.player2Score>0)
			{
				AchievementMethods.UpdateStepsForAchievement(1, GameAchievement.TIE);
			}
		}
	}
}
