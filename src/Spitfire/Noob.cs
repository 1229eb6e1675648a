/*
 * Adds one NOOB step on each call, checking no conditions.
 */
using UnityEngine;

namespace Spitfire
{
	public class Noob
	{
		public static void UpdateNoobAchievement()
		{
			AchievementMethods.UpdateStepsForAchievement(1, GameAchievement.NOOB);
		}
	}
}
