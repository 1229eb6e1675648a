using System.Collections.Generic;
using System.Linq;
using Fenlera;
using Newtonsoft.Json.Linq;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Issue 18: another player's page, my profile, achievements and rankings, from the dashboard.</summary>
[Collection("Engine")]
public class ProfileJobTests
{
	// A new player signed up through the game's registration call, on the dashboard; "bob" and the
	// server's robots are there to be found.
	internal static GameRun SignedIn(string name)
	{
		var game = new GameRun();
		lock (game.Server.State) game.Server.State.NewUser("bob", "x");
		game.RunUntil(() => GameRun.Top<LoginViewController>() != null);
		game.Run(2f);
		bool done = false;
		UserMethods.RegisterUser(name, "secret1", name + "@example.com", (u, e) => { Assert.Null(e); MainViewController.Open(); done = true; });
		game.RunUntil(() => done && GameRun.Top<MainViewController>() != null && AchievementMethods.achievementList != null);
		game.Run(1f);
		return game;
	}

	internal static JObject OnServer(GameRun game, string name)
	{
		lock (game.Server.State) return (JObject)game.Server.State.UserByName(name).DeepClone();
	}

	static string[] Texts(Component root)
	{
		return root.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
	}

	static ProfileController OpenProfile(GameRun game)
	{
		ProfileController.Open();
		game.RunUntil(() => GameRun.Top<ProfileController>() != null);
		game.Run(1f);
		return GameRun.Top<ProfileController>();
	}

	static TopListContentController OpenTopList(GameRun game, ProfileController profile)
	{
		profile.topListButton.isOn = true;
		profile.ShowTopListContent();
		game.Run(1f);
		return profile.topListContent.GetComponent<TopListContentController>();
	}

	static PlayerDetailController OpenBobFromGlobalList(GameRun game)
	{
		TopListContentController top = OpenTopList(game, OpenProfile(game));
		top.GlobalRankingClicked();
		game.RunUntil(() => top.tableView.GetComponentsInChildren<TopListCellController>().Any(c => c.playerName.text == "BOB"));
		top.tableView.GetComponentsInChildren<TopListCellController>().First(c => c.playerName.text == "BOB").CellClicked();
		game.RunUntil(() => GameRun.Top<PlayerDetailController>() != null);
		game.Run(1f);
		return GameRun.Top<PlayerDetailController>();
	}

	[Fact]
	public void PlayerPageAddsBlocksAndInvites()
	{
		using (var game = SignedIn("alice"))
		{
			PlayerDetailController page = OpenBobFromGlobalList(game);
			Assert.Contains("BOB", Texts(page));
			Assert.Contains("Best ranking", Texts(page.statsContent));
			long bob = OnServer(game, "bob").Value<long>("userId");

			page.AddClicked();
			game.Run(1f);
			Assert.Contains(bob, OnServer(game, "alice")["_friends"].Values<long>());
			Assert.Equal("Remove friend", page.addHolder.GetComponentInChildren<Text>().text);
			page.AddClicked();
			game.Run(1f);
			Assert.DoesNotContain(bob, OnServer(game, "alice")["_friends"].Values<long>());

			page.BlockClicked();
			game.Run(1f);
			Assert.Contains(bob, OnServer(game, "alice")["blockedUsers"].Values<long>());
			Assert.False(page.playHolder.GetComponent<Button>().interactable);
			page.BlockClicked();
			game.Run(1f);
			Assert.Empty(OnServer(game, "alice")["blockedUsers"]);
			Assert.True(page.playHolder.GetComponent<Button>().interactable);

			page.PlayClicked();
			game.Run(1f);
			Singleton<AlertViewManagerNew>.Instance.GetComponentInChildren<MessageChoiceAlertView>().Confirm();
			game.RunUntil(() => GameRun.Top<ProfileController>() != null);
			game.Run(1f);
			lock (game.Server.State)
				Assert.Contains(game.Server.State.Games, g => (long?)g["_p2"] == bob);
		}
	}

	[Fact]
	public void AchievementCompletedShowsPopupReportsAndListsIt()
	{
		using (var game = SignedIn("alice"))
		{
			ProfileController profile = OpenProfile(game);
			Noob.UpdateNoobAchievement();
			game.Run(1f);
			Assert.True((bool)OnServer(game, "alice")["_achievements"]["NOOB:1"]["completed"]);

			AchievementHelper.ShowAchievementDetailPopup();
			game.RunUntil(() => GameRun.Top<AchievementDetailsController>() != null);
			game.Run(1f);
			var details = GameRun.Top<AchievementDetailsController>();
			Assert.Equal("NOOB I", details.title.text);
			details.ShareOnFacebook();
			details.CloseAchievementsDetails();
			game.RunUntil(() => GameRun.Top<ProfileController>() != null);
			game.Run(1f);
			Assert.Empty(AchievementMethods.newlyCompletedAchievements);

			profile.achivementsButton.isOn = true;
			profile.ShowAchievementsContent();
			game.Run(1f);
			var list = profile.achivementsContent.GetComponent<AchievementsContentController>();
			var cells = list.tableView.GetComponentsInChildren<AchievementsCellController>();
			Assert.True(cells.Length > 10);
			list.CompletedAchievementsClicked();
			Assert.Empty(list.tableView.GetComponentsInChildren<AchievementsCellController>());
			for (int i = 0; i < 50; i++)
				Noob.UpdateNoobAchievement();
			list.SetupAchievementView();
			Assert.Equal(new[] { "NOOB" }, list.tableView.GetComponentsInChildren<AchievementsCellController>().Select(c => c.title.text));

			list.tableView.GetComponentInChildren<AchievementsCellController>().CellClicked();
			game.RunUntil(() => GameRun.Top<AchievementDetailsController>() != null);
			game.Run(1f);
			Assert.Equal(2, details.scrollContent.GetComponentsInChildren<LayoutElement>().Length);
		}
	}

	[Fact]
	public void ProfileGameStatisticsOpenForTheLanguage()
	{
		using (var game = SignedIn("alice"))
		{
			ProfileController profile = OpenProfile(game);
			profile.statsContent.GetComponentInChildren<ProfileStatsView>().GameStatisticsClicked();
			game.RunUntil(() => GameRun.Top<GameStatisticsController>() != null);
			Assert.Equal(0, GameRun.Top<GameStatisticsController>().language);
		}
	}

	[Fact]
	public void FriendsTopListOffersFacebookLoginUntilSignedIn()
	{
		using (var game = SignedIn("alice"))
		{
			ProfileController profile = OpenProfile(game);
			TopListContentController top = OpenTopList(game, profile);
			game.RunUntil(() => top.tableView.GetComponentInChildren<LoginFacebookCellContoller>() != null);
			GameRun.FacebookUser("1001", "Alice Fb");
			top.FacebookLoginClicked();
			game.Run(2f);
			Assert.True(Facebook.Unity.FB.IsLoggedIn);
			top.SetupTopListView();
			Assert.Null(top.tableView.GetComponentInChildren<LoginFacebookCellContoller>());
		}
	}

	[Fact]
	public void ProfileShowsStatsPagesAndRewardsByLevel()
	{
		using (var game = SignedIn("alice"))
		{
			ProfileController profile = OpenProfile(game);
			Assert.Equal("ALICE", profile.username.text);
			var stats = profile.statsContent.GetComponent<StatContentController>();
			Assert.Equal("English", stats.languageText.text);
			Assert.Contains("1500", Texts(stats));
			Assert.Single(stats.parentPagingContent.GetComponentsInChildren<ProfileStatsView>());

			profile.rewardButton.isOn = true;
			profile.ShowRewardsContent();
			game.Run(1f);
			var tiles = profile.rewardContent.GetComponentsInChildren<RewardTileController>();
			Assert.NotEmpty(tiles);
			Assert.False(profile.statsContent.activeSelf);
		}
	}

	[Fact]
	public void TopListsShowFriendsAndEveryoneByRanking()
	{
		using (var game = SignedIn("alice"))
		{
			PlayerDetailController page = OpenBobFromGlobalList(game);
			page.AddClicked();
			game.Run(1f);
			NavigationManager.Instance.Pop();
			game.RunUntil(() => GameRun.Top<ProfileController>() != null);
			game.Run(1f);
			TopListContentController top = OpenTopList(game, GameRun.Top<ProfileController>());
			top.FriendsRankingClicked();
			game.RunUntil(() => top.tableView.GetComponentsInChildren<TopListCellController>().Length == 2);
			string[] friends = top.tableView.GetComponentsInChildren<TopListCellController>().Select(c => c.playerName.text).ToArray();
			Assert.Equal(new[] { "ALICE", "BOB" }, friends.OrderBy(n => n));

			top.GlobalRankingClicked();
			game.Run(1f);
			int[] rankings = top.tableView.GetComponentsInChildren<TopListCellController>().Select(c => int.Parse(c.playerRanking.text)).ToArray();
			Assert.True(rankings.Length > 2);
			Assert.Equal(rankings.OrderByDescending(r => r), rankings);
		}
	}
}
