using System.Collections.Generic;
using System.Linq;
using Fenlera;
using Newtonsoft.Json.Linq;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The dashboard and the ways to start a game, as a new player reaches them: the game's scene
// (GameRun) against the server stand-in, the player registered through the game's own UserMethods.
[Collection("Engine")]
public class DashboardJobTests
{
	// Registers a new player through the game's client and opens the dashboard, as the end of the
	// tutorial does; other players (others) are registered on the server.
	static JObject LogIn(GameRun game, string name, params string[] others)
	{
		foreach (string other in others)
			game.Server.State.NewUser(other, "pw");
		game.RunUntil(() => GameRun.Top<LoginViewController>() != null);
		game.Run(1f);
		bool done = false;
		UserMethods.RegisterUser(name, "secret", name + "@example.com", (user, error) => { Assert.Null(error); done = true; });
		game.RunUntil(() => done);
		MainViewController.Open();
		game.RunUntil(() => GameRun.Top<MainViewController>() != null);
		game.Run(1f);
		return game.Server.State.UserByName(name);
	}

	// The dashboard's rows, each as its texts joined by " | ".
	static List<string> Cells()
	{
		Transform content = GameObject.Find("MainView").transform.Find("GameList/Content");
		var rows = new List<string>();
		for (int i = 0; i < content.childCount; i++)
			if (content.GetChild(i).gameObject.activeSelf)
				rows.Add(string.Join(" | ", content.GetChild(i).GetComponentsInChildren<Text>().Where(t => t.text != "").Select(t => t.text)));
		return rows;
	}

	static bool HasCell(string text)
	{
		return Cells().Any(c => c.Contains(text));
	}

	// Pulls the list down past the refresh cell and lets go.
	static void PullToRefresh()
	{
		RectTransform content = Object.FindObjectOfType<MainTableViewContoller>().GetComponent<ScrollRect>().content;
		Vector2 rest = content.anchoredPosition;
		content.anchoredPosition = rest - new Vector2(0f, 300f);
		Object.FindObjectOfType<PullToRefreshController>().OnEndDrag(null);
		content.anchoredPosition = rest;
	}

	[Fact]
	public void DashboardShowsTheProfileAndEachSectionAndPullToRefreshFetchesNewGames()
	{
		using (var game = new GameRun())
		{
			JObject me = LogIn(game, "ann", "Dora");
			Assert.Contains("Ann", GameObject.Find("MainView").GetComponentsInChildren<Text>().Select(t => t.text));
			Assert.True(HasCell("Random opponent"));

			GameServer.State state = game.Server.State;
			state.NewGame(me, state.UserByName("Bea"), 0, 0, GameServer.State.Running);
			GameServer.Games.Invite(state, me, (long)state.UserByName("Dora")["userId"], 0, 0);
			JObject finished = state.NewGame(me, state.UserByName("Cleo"), 0, 0, GameServer.State.Finished);
			finished["player1Score"] = 120;
			finished["player2Score"] = 80;
			PullToRefresh();
			game.RunUntil(() => HasCell("Playing with Bea"));
			List<string> cells = Cells();
			Assert.True(cells.FindIndex(c => c.Contains("Playing with Bea")) < cells.FindIndex(c => c.Contains("WAITING FOR OPPONENT")));
			Assert.True(HasCell("Waiting for 1 friend to accept game"));
			Assert.True(cells.FindIndex(c => c.Contains("COMPLETED GAMES")) < cells.FindIndex(c => c.Contains("You won! Score: 120 - 80")));
		}
	}
}
