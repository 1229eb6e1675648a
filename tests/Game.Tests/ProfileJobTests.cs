using System;
using System.Collections.Generic;
using System.Linq;
using Fenlera;
using Spitfire;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ProfileJobTests
{
	// A new player signed in through the game's registration call, on the dashboard.
	internal static GameRun SignedIn(string name, List<string> errors)
	{
		var game = new GameRun();
		UnityEngine.Debug.Logged += (m, s, t) => { if (t == LogType.Exception || t == LogType.Error) errors.Add(m + "\n" + s); };
		game.RunUntil(() => GameRun.Top<LoginViewController>() != null);
		game.Run(2f);
		bool done = false;
		UserMethods.RegisterUser(name, "secret1", name + "@example.com", (u, e) => { Assert.Null(e); MainViewController.Open(); done = true; });
		game.RunUntil(() => done && GameRun.Top<MainViewController>() != null);
		game.Run(2f);
		return game;
	}

	[Fact]
	public void Explore()
	{
		var errors = new List<string>();
		using (var game = SignedIn("alice", errors))
		{
			lock (game.Server.State) game.Server.State.NewUser("bob", "x");
			ProfileController.Open();
			game.Run(3f);
			var profile = GameRun.Top<ProfileController>();
			profile.rewardButton.isOn = true; profile.ShowRewardsContent(); game.Run(1f);
			profile.achivementsButton.isOn = true; profile.ShowAchievementsContent(); game.Run(1f);
			var ach = profile.achivementsContent.GetComponent<AchievementsContentController>();
			ach.CompletedAchievementsClicked(); game.Run(1f);
			ach.AllAchievementsClicked(); game.Run(1f);
			profile.topListButton.isOn = true; profile.ShowTopListContent(); game.Run(2f);
			var top = profile.topListContent.GetComponent<TopListContentController>();
			top.GlobalRankingClicked(); game.Run(2f);
			top.FriendsRankingClicked(); game.Run(2f);
			profile.GameCenterClicked(); game.Run(1f);
			top.GlobalRankingClicked(); game.Run(2f);
			errors.Add(string.Join(",", top.tableView.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text)));
			top.tableView.GetComponentsInChildren<TopListCellController>().First(c => c.playerName.text == "BOB").CellClicked(); game.Run(2f);
			var detail = GameRun.Top<PlayerDetailController>();
			detail.AddClicked(); game.Run(1f);
			detail.BlockClicked(); game.Run(1f);
			detail.BlockClicked(); game.Run(1f);
			detail.PlayClicked(); game.Run(1f);
			errors.Add(string.Join(",", detail.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text)));
			Singleton<AlertViewManagerNew>.Instance.GetComponentInChildren<MessageChoiceAlertView>().Confirm(); game.Run(2f);
			errors.Add(GameRun.Top<RuzzleViewController>().name);
			errors.Add(game.Server.State.Users.First(u => (string)u["username"] == "alice").ToString());
			errors.Add(string.Join(",", top.tableView.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text)));
			errors.Add(string.Join(",", ach.tableView.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text)));
			Assert.True(false, string.Join("\n----\n", errors.Where(e => !e.Contains("PullToRefreshCell") && !e.Contains("PathParticle") && !e.Contains("MainTableViewContoller")).Distinct().Take(8)));
		}
	}
}
