using UnityEngine;
using System.Collections.Generic;
using SampleClassLibrary;
using Spitfire;

namespace Spitfire {
	public class Friendly {
		public Friendly() {
		}

		public static void UpdateFriendlyAchievement() {
			List<Achievement> achivement = AchievementMethods.GetAchievementForKey(GameAchievement.FRIENDLY);
			// Only the first tier is checked; a missing key throws here since the list is null.
			if(!achivement[0].userAchievement.completed) {  // achievement still not done?
				AchievementMethods.UpdateStepsForAchievement(1, GameAchievement.FRIENDLY);
			}
		}
	}
}
