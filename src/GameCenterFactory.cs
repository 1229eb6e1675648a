using UnityEngine;
using Spitfire;

/// <summary>
/// The platform's achievement service (Game Center, Play Games) through UnityEngine.Social. Once
/// the player has signed in to it, it stays on, and the game's achievements are reported to it.
/// </summary>
public static class GameCenterFactory {

	public static void AuthenticateGameCenter()
	{
		Social.localUser.Authenticate(delegate(bool success) {
			Debug.Log("Game Center authenticated: " + success);
			if (success)
			{
				FilePersistantManager.SetGameCenterActive();
			}
		});
	}

	/// <summary>
	/// Reports the achievement's progress in percent of its steps, e.g. 3 of 10 steps gives 30.
	/// Nothing is reported while the player is not signed in.
	/// </summary>
	public static void ReportAchievement(Achievement achievement)
	{
		if (!Social.localUser.authenticated)
		{
			return;
		}

		double progress = 100.0;
		if (!achievement.userAchievement.completed && achievement.steps > 0)
		{
			progress = 100.0 * achievement.userAchievement.stepsComplete / achievement.steps;
		}
		Social.ReportProgress(achievement.name, progress, delegate(bool success) {
			Debug.Log("Game Center reported " + achievement.name + " at " + progress + "%: " + success);
		});
	}
}
