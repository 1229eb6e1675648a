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
			// Every tier is checked; steps are added while any tier remains open.
			if(achivement != null && !AchievementMethods.AchivementCompleted(achivement)) {  // achievement still not done?
				AchievementMethods.UpdateStepsForAchievement(1, GameAchievement.FRIENDLY);
			}
		}
	}
}
