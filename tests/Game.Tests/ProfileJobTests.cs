using System.Collections.Generic;
using System.Linq;
using Fenlera;
using Newtonsoft.Json.Linq;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Another player's page, my profile, achievements and rankings, from the dashboard.</summary>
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

	// From a row of the friends list and from a game's summary; a second invite to a player with
	// one pending is not sent. Their page has no game statistics cell: that list is the player's own.
	[Fact]
	public void PlayerPageOpensFromFriendsListAndGameSummary()
	{
		using (var game = SignedIn("alice"))
		{
			long bob = OnServer(game, "bob").Value<long>("userId");
			lock (game.Server.State) ((JArray)game.Server.State.UserByName("alice")["_friends"]).Add(bob);
			RuzzleFriendsController.Open();
			game.RunUntil(() => GameRun.Top<RuzzleFriendsController>() != null);
			game.RunUntil(() => GameRun.Top<RuzzleFriendsController>().tableView.GetComponentsInChildren<UserCellController>().Any(c => c.playerName.text == "bob"));
			game.Run(1f);
			GameRun.Top<RuzzleFriendsController>().tableView.GetComponentsInChildren<UserCellController>().First(c => c.playerName.text == "bob").CellClicked();
			game.RunUntil(() => GameRun.Top<PlayerDetailController>() != null);
			game.Run(1f);
			PlayerDetailController page = GameRun.Top<PlayerDetailController>();
			Assert.Equal("BOB", page.username.text);
			Assert.Equal("Remove friend", page.addHolder.GetComponentInChildren<Text>().text);
			Assert.Contains("Number of games", Texts(page.statsContent));
			Assert.Null(page.statsContent.GetComponentInChildren<GameStatisticsCellController>());

			page.PlayClicked();
			game.Run(1f);
			Singleton<AlertViewManagerNew>.Instance.GetComponentInChildren<MessageChoiceAlertView>().Confirm();
			Spitfire.Game invite = null;
			game.RunUntil(() => (invite = GameMethods.GetAllGameListsFromCache().Requests.FirstOrDefault()) != null);
			game.Run(1f);
			ClassicGameSummaryController.Open(invite);
			game.RunUntil(() => GameRun.Top<ClassicGameSummaryController>() != null);
			game.Run(1f);
			GameRun.Top<ClassicGameSummaryController>().opponentSide.ShowOpponentStats();
			game.RunUntil(() => GameRun.Top<PlayerDetailController>() != null);
			game.Run(1f);
			Assert.Equal("BOB", page.username.text);
			page.PlayClicked();
			game.Run(1f);
			Assert.False(Singleton<AlertViewManagerNew>.Instance.IsShowingAlert);
			lock (game.Server.State)
				Assert.Single(game.Server.State.Games, g => (long?)g["_p2"] == bob);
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

			// Back on the dashboard, the newly completed achievement pops up.
			NavigationManager.Instance.Pop();
			game.RunUntil(() => GameRun.Top<AchievementDetailsController>() != null);
			game.Run(1f);
			var details = GameRun.Top<AchievementDetailsController>();
			Assert.Equal("NOOB I", details.title.text);
			details.ShareOnFacebook();
			details.CloseAchievementsDetails();
			game.RunUntil(() => GameRun.Top<MainViewController>() != null);
			game.Run(1f);
			Assert.Empty(AchievementMethods.newlyCompletedAchievements);

			OpenProfile(game);
			// The tab's toggle shows its content, as the scene joins them.
			profile.achivementsButton.isOn = true;
			game.Run(1f);
			var list = profile.achivementsContent.GetComponent<AchievementsContentController>();
			var cells = list.tableView.GetComponentsInChildren<AchievementsCellController>();
			Assert.True(cells.Length > 10);
			// One not reached at all has no details to open.
			cells.First(c => c.title.text == "BOOKWORM").CellClicked();
			game.Run(1f);
			Assert.NotNull(GameRun.Top<ProfileController>());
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
			// The page in view, the first, is the one shared.
			details.ShareOnFacebook();
			Assert.Equal(new[] { "I UNLOCKED THE ACHIEVEMENT NOOB I!", "I UNLOCKED THE ACHIEVEMENT NOOB I!" },
				game.Log.Where(m => m.StartsWith("[FB] ShareLink")).Select(m => m.Split('"')[1]));
			Assert.EndsWith("achievement_icon_noob.png", game.Log.Last(m => m.StartsWith("[FB] ShareLink")));
		}
	}

	// The platform's button signs in to its achievement service once; then it shows that service's
	// achievements, and completed achievements are reported there.
	[Fact]
	public void GameCenterButtonSignsInThenShowsAchievements()
	{
		using (var game = SignedIn("alice"))
		{
			ProfileController profile = OpenProfile(game);
			Assert.False(FilePersistantManager.IsGameCenterActive());
			profile.GameCenterClicked();
			Assert.True(FilePersistantManager.IsGameCenterActive());
			Assert.DoesNotContain("Social.ShowAchievementsUI", game.Log);
			profile.GameCenterClicked();
			Assert.Contains("Social.ShowAchievementsUI", game.Log);
			Noob.UpdateNoobAchievement();
			Assert.Contains("Social.ReportProgress: NOOB 100%", game.Log);
		}
	}

	// A game the server finishes with both players' scores, as when the last round is in.
	static void Finished(GameRun game, string opponent, int language, int myScore, int theirScore)
	{
		lock (game.Server.State)
		{
			GameServer.State s = game.Server.State;
			JObject played = s.NewGame(s.UserByName("alice"), s.UserByName(opponent), language, 0, GameServer.State.Running);
			played["player1Score"] = myScore;
			played["player2Score"] = theirScore;
			GameServer.Games.Finish(s, played);
		}
	}

	// The number shown under a title on a statistics page.
	static string Value(Component page, string title)
	{
		return page.GetComponentsInChildren<DataCellController>().Single(c => c.title.text == title).data.text;
	}

	static string[] Row(UserStatisticsCell row)
	{
		return new[] { row.username.text, row.wins.text, row.draws.text, row.losses.text };
	}

	// A player whose ranking history is still empty gets the chart's cell with nothing drawn.
	[Fact]
	public void RankingChartOfAnEmptyHistoryIsLeftBlank()
	{
		new GameObject("Chart").AddComponent<ChartRankingProfileView>().SetupChart(new UserStatistic { rankingOverTime = new List<UserRankingEntry>() });
	}

	// A page a language, most played first, with the ranking chart and the numbers; each page's
	// game statistics list the player's wins, draws and losses against each opponent in that
	// language, and a row opens the opponent's page.
	[Fact]
	public void ProfileStatsChartAndGameStatisticsPerLanguageAndOpponent()
	{
		using (var game = SignedIn("alice"))
		{
			// The statistics pack: its level, and bought.
			PlayerPrefs.SetInt("developmentLevelOverride", 2);
			UserMethods.AddLocallyToInventory(new DavinciConnector.CommerceProduct { name = GameFeature.StatsPack1.ToString() });
			long alfie;
			lock (game.Server.State)
			{
				JObject bot = game.Server.State.UserByName("Alfie");
				game.Server.State.Stats(bot, 0)["ranking"] = 1500;
				alfie = (long)bot["userId"];
			}
			Finished(game, "bob", 0, 200, 100);
			Finished(game, "bob", 0, 150, 150);
			Finished(game, "Bea", 1, 100, 200);
			GameMethods.SendGameInvite(alfie, 0);
			Spitfire.Game invite = null;
			game.RunUntil(() => (invite = GameMethods.GetAllGameListsFromCache().Requests.FirstOrDefault()) != null);
			GameMethods.ResignGame(invite.id);
			game.RunUntil(() => (int)game.Server.State.GameById(invite.id)["state"] == GameServer.State.Finished);

			// The profile shows the statistics it has and reads them again for its next opening;
			// those read while it is open are the ones a swipe shows.
			ProfileController first = OpenProfile(game);
			game.RunUntil(() => first.statsContent.GetComponent<StatContentController>().parentPagingContent.GetComponentsInChildren<ProfileStatsView>().Length == 2);
			first.SnapFinished(1);
			Assert.Equal("1484", first.rank.text);
			NavigationManager.Instance.Pop();
			game.RunUntil(() => GameRun.Top<MainViewController>() != null);
			game.Run(1f);
			ProfileController profile = OpenProfile(game);
			var stats = profile.statsContent.GetComponent<StatContentController>();
			ProfileStatsView[] pages = stats.parentPagingContent.GetComponentsInChildren<ProfileStatsView>();
			Assert.Equal(2, pages.Length);
			Assert.Equal("English", stats.languageText.text);
			Assert.Equal(new[] { "1516", "200 points", "3", "1", "1", "1" }, new[] { "Best ranking", "Highest game score", "Number of games",
				"Number of wins", "Number of losses", "Number of draws" }.Select(title => Value(pages[0], title)));
			// 1500, +16 against bob, -1 for the draw, -17 against Alfie: the chart's axis spans 1498 to 1516.
			ChartRankingProfileView chart = pages[0].GetComponentInChildren<ChartRankingProfileView>();
			Assert.Equal(new[] { "1525", "1505", "1490" }, new[] { chart.yAxisTop.text, chart.yAxisMiddle.text, chart.yAxisBottom.text });
			Assert.Equal(System.DateTime.Now.Day + "/" + System.DateTime.Now.Month, chart.xAxisLabels.transform.GetChild(4).GetComponent<Text>().text);
			Assert.Equal("1498", profile.rank.text);
			Assert.Equal("-17", profile.rankChangeIndicator.text);
			Assert.Equal("1", Value(pages[1], "Number of losses"));
			Assert.Equal(2, stats.indicators.transform.childCount);
			// Swiping to the second page shows its language and the ranking there.
			stats.SnapFinished(1);
			profile.SnapFinished(1);
			Assert.Equal(BoardConstants.GetLanguageStringForIndex(1), stats.languageText.text);
			Assert.Equal("1484", profile.rank.text);

			pages[0].GameStatisticsClicked();
			game.RunUntil(() => GameRun.Top<GameStatisticsController>() != null);
			var list = GameRun.Top<GameStatisticsController>();
			game.RunUntil(() => list.tableView.GetComponentsInChildren<UserStatisticsCell>().Length == 2);
			UserStatisticsCell[] rows = list.tableView.GetComponentsInChildren<UserStatisticsCell>();
			Assert.Equal(new[] { "bob", "1", "1", "0" }, Row(rows[0]));
			Assert.Equal(new[] { "Alfie", "0", "0", "1" }, Row(rows[1]));
			game.Run(1f);
			rows[1].OnClick();
			game.RunUntil(() => GameRun.Top<PlayerDetailController>() != null);
			Assert.Equal("ALFIE", GameRun.Top<PlayerDetailController>().username.text);

			game.Run(1f);
			NavigationManager.Instance.Pop();
			game.RunUntil(() => GameRun.Top<GameStatisticsController>() != null);
			game.Run(1f);
			NavigationManager.Instance.Pop();
			game.RunUntil(() => GameRun.Top<ProfileController>() != null);
			game.Run(1f);
			pages[1].GameStatisticsClicked();
			game.RunUntil(() => GameRun.Top<GameStatisticsController>() != null);
			Assert.Equal(1, list.language);
			game.RunUntil(() => list.tableView.GetComponentsInChildren<UserStatisticsCell>().Length == 1);
			Assert.Equal(new[] { "Bea", "0", "0", "1" }, Row(list.tableView.GetComponentInChildren<UserStatisticsCell>()));
		}
	}

	// The friends' list offers a Facebook login until it is done (a cancelled one offers it again);
	// the Facebook friends who play then join the list in place of the login cell.
	[Fact]
	public void FriendsTopListOffersFacebookLoginUntilSignedIn()
	{
		using (var game = SignedIn("alice"))
		{
			lock (game.Server.State) game.Server.State.UserByName("bob")["facebookId"] = "2002";
			ProfileController profile = OpenProfile(game);
			TopListContentController top = OpenTopList(game, profile);
			game.RunUntil(() => top.tableView.GetComponentInChildren<LoginFacebookCellContoller>() != null);
			top.tableView.GetComponentInChildren<LoginFacebookCellContoller>().FacebookLoginClicked();
			game.Run(1f);
			Assert.False(Facebook.Unity.FB.IsLoggedIn);
			top.SetupTopListView();
			Assert.NotNull(top.tableView.GetComponentInChildren<LoginFacebookCellContoller>());

			GameRun.FacebookUser("1001", "Alice Fb", "2002:Bob Fb");
			top.tableView.GetComponentInChildren<LoginFacebookCellContoller>().FacebookLoginClicked();
			game.RunUntil(() => top.tableView.GetComponentsInChildren<TopListCellController>().Length == 2);
			Assert.True(Facebook.Unity.FB.IsLoggedIn);
			Assert.Null(top.tableView.GetComponentInChildren<LoginFacebookCellContoller>());
			Assert.Equal(new[] { "ALICE", "BOB" }, top.tableView.GetComponentsInChildren<TopListCellController>().Select(c => c.playerName.text).OrderBy(n => n));
		}
	}

	// The levels whose rewards are shown unlocked (with their icon), and whether every later level's are locked.
	static int[] Unlocked(GameRun game, ProfileController profile)
	{
		profile.rewardButton.isOn = true;
		profile.ShowRewardsContent();
		game.Run(1f);
		Assert.False(profile.statsContent.activeSelf);
		RewardTileController[] tiles = profile.rewardContent.GetComponentsInChildren<RewardTileController>();
		int[] unlocked = tiles.Where(t => t.icon.gameObject.activeSelf).Select(t => int.Parse(t.level.text)).ToArray();
		Assert.All(tiles.Where(t => !t.icon.gameObject.activeSelf), t => Assert.True(int.Parse(t.level.text) > unlocked.Max()));
		return unlocked;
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
			// The statistics pack is not owned: its shop cell stands over the pages.
			Assert.Contains("Unlocks at level 2", Texts(stats));
			Assert.Single(stats.parentPagingContent.GetComponentsInChildren<ProfileStatsView>());
			Assert.Equal(new[] { 1, 1 }, Unlocked(game, profile));

			// At level 4 its rewards and the ones before are unlocked, with the coin stack that level 4 adds.
			lock (game.Server.State) game.Server.State.UserByName("alice")["userProgress"]["userExperienceLevel"] = 4;
			game.Relaunch(true);
			game.RunUntil(() => GameRun.Top<MainViewController>() != null, 60f);
			game.Run(1f);
			Assert.Equal(new[] { 1, 1, 2, 3, 4, 4 }, Unlocked(game, OpenProfile(game)));
		}
	}

	// The first opening of the friends list in a language new to the player: the player's own row
	// comes with the friends.
	[Fact]
	public void TopListShowsThePlayerWithTheFriendsOnItsFirstOpening()
	{
		using (var game = SignedIn("alice"))
		{
			lock (game.Server.State) ((JArray)game.Server.State.UserByName("alice")["_friends"]).Add(OnServer(game, "bob")["userId"]);
			FilePersistantManager.SetLanguage((int)BoardConstants.Language.German);
			TopListContentController top = OpenTopList(game, OpenProfile(game));
			game.RunUntil(() => top.tableView.GetComponentsInChildren<TopListCellController>().Length == 2);
			Assert.Equal(new[] { "ALICE", "BOB" }, top.tableView.GetComponentsInChildren<TopListCellController>().Select(c => c.playerName.text).OrderBy(n => n));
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
			// The player's own row opens no page.
			top.tableView.GetComponentsInChildren<TopListCellController>().First(c => c.playerName.text == "ALICE").CellClicked();
			game.Run(1f);
			Assert.NotNull(GameRun.Top<ProfileController>());

			top.GlobalRankingClicked();
			game.Run(1f);
			int[] rankings = top.tableView.GetComponentsInChildren<TopListCellController>().Select(c => int.Parse(c.playerRanking.text)).ToArray();
			Assert.True(rankings.Length > 2);
			Assert.Equal(rankings.OrderByDescending(r => r), rankings);
		}
	}
}
