using System.Collections.Generic;
using System.Linq;
using DavinciConnector;
using Fenlera;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The dashboard and the ways to start a game, as a new player reaches them: the game's scene
// (GameRun) against the server stand-in, the player registered through the game's own UserMethods.
[Collection("Engine")]
public class DashboardJobTests
{
	// Registers a new player and opens the dashboard, as the end of the tutorial does.
	static void LogIn(GameRun game, string name)
	{
		game.RunUntil(() => GameRun.Top<LoginViewController>() != null);
		game.Run(1f);
		bool done = false;
		UserMethods.RegisterUser(name, "secret", name + "@example.com", (user, error) => { Assert.Null(error); done = true; });
		game.RunUntil(() => done);
		MainViewController.Open();
		game.RunUntil(() => GameRun.Top<MainViewController>() != null);
		game.Run(1f);
	}

	// The dashboard's rows, each as its texts joined by " | ".
	static List<string> Cells()
	{
		Transform content = GameObject.Find("MainView").transform.Find("GameList/Content");
		var rows = new List<string>();
		for (int i = 0; i < content.childCount; i++)
			rows.Add(string.Join(" | ", content.GetChild(i).GetComponentsInChildren<Text>().Where(t => t.text != "").Select(t => t.text)));
		return rows;
	}

	[Fact]
	public void Probe()
	{
		using (var game = new GameRun())
		{
			LogIn(game, "Ann");
			var cv = NavigationManager.Instance.CurrentView.gameObject;
			System.Console.WriteLine("TOP " + cv.name + " " + cv.activeSelf + " " + cv.activeInHierarchy + " " + cv.transform.parent.name + cv.transform.parent.gameObject.activeSelf);
			var mv = GameObject.Find("MainView");
			System.Console.WriteLine("MV " + mv.name + " kids " + string.Join(",", Enumerable.Range(0, mv.transform.childCount).Select(i => mv.transform.GetChild(i).name)));
			foreach (string c in Cells()) System.Console.WriteLine("CELL " + c);
		}
	}
}
