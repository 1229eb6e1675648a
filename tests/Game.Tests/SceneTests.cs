using System.Collections.Generic;
using Spitfire;
using UnityEngine;
using Xunit;

// The scene's data: every script finds what the scene file gives it, so none throws at the start
// (a new or a returning player's), on the dashboard or in a main view: ExceptionHandler would send
// each exception to the server, as an event on every frame for a script's Update.
[Collection("Engine")]
public class SceneTests
{
	[Fact]
	public void StartDashboardAndMainViewsLogNoException()
	{
		var exceptions = new List<string>();
		System.Action<string, string, LogType> listen = (message, stack, type) => { if (type == LogType.Exception) lock (exceptions) exceptions.Add(message + "\n" + stack); };
		UnityEngine.Debug.Logged += listen;
		try
		{
			using (var game = new GameRun())
			{
				game.RunUntil(() => GameRun.Top<LoginViewController>() != null);
				game.Run(1f);
				bool done = false;
				UserMethods.RegisterUser("ann", "secret1", "ann@example.com", (user, error) => { Assert.Null(error); done = true; });
				game.RunUntil(() => done);
				// A level that opens team play.
				PlayerPrefs.SetInt("developmentLevelOverride", 10);
				MainViewController.Open();
				game.RunUntil(() => GameRun.Top<MainViewController>() != null && TeamplayHelper.IsTeamPlayEnabled());
				game.Run(2f);
				foreach (System.Action open in new System.Action[] { ShopViewController.Open, ProfileController.Open, SettingsMobileController.Open,
					NewGameController.Open, () => GameRun.Top<MainViewController>().ShowTeamPlayView() })
				{
					open();
					game.Run(2f);
					Assert.Null(GameRun.Top<MainViewController>());
					MainViewController.PopTo();
					game.RunUntil(() => GameRun.Top<MainViewController>() != null);
				}
				// A returning player with a game: the start opens the dashboard, which lists it.
				NewGameController.Open();
				game.RunUntil(() => GameRun.Top<NewGameController>() != null);
				GameRun.Top<NewGameController>().GetRandomOpponent();
				game.RunUntil(() => game.Server.State.Games.Count == 1);
				game.Run(2f);
				game.Relaunch(true);
				game.RunUntil(() => GameRun.Top<MainViewController>() != null);
				game.Run(2f);
			}
		}
		finally
		{
			UnityEngine.Debug.Logged -= listen;
		}
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}
}
