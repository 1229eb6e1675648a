/*
 * Hands the completed level unchanged to the shared SPEEDSTER level update.
 */
using UnityEngine;


namespace Spitfire
{
	public class SpeedSter
	{
		public static void UpdateSpeedsterAchievement(int completeLevel)
		{
			AchievementMethods.UpdateCompleteLevelForAchievement(completeLevel, GameAchievement.SPEEDSTER);
		}
	}
}
