/*
 * Adds one step to every open CHALLENGE tier each time it is called.
 */
using UnityEngine;
using SampleClassLibrary;

namespace Spitfire {
	public class Challenge {
		public Challenge() {
		}

		public static void UpdateChallengeAchievement() {
			AchievementMethods.UpdateStepsForAchievement(1, GameAchievement.CHALLENGE);			
		}

	}
}
