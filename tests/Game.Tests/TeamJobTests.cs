using System.Collections.Generic;
using System.Linq;
using Fenlera;
using Newtonsoft.Json.Linq;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The tournament and team-play jobs as a new player runs them: the game's scene on a manual clock
// against the server stand-in, reached through the views' own methods (the buttons' targets).
[Collection("Engine")]
public class TeamJobTests
{
	// Signs a new player up through the game's client and reaches the main view at the given level
	// (the game's development level override).
	static void SignUp(GameRun game, string name, int level)
	{
		// The team data and its listeners are static: a new process would start without those of
		// the tests before.
		foreach (var field in typeof(TeamplayMethods).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
			if (typeof(System.Delegate).IsAssignableFrom(field.FieldType)) field.SetValue(null, null);
		TeamplayMethods.team = null;
		TeamplayMethods.teamLeague = null;
		TeamplayMethods.teamGame = null;
		TeamplayMethods.archivedLeague = null;
		game.RunUntil(() => GameRun.Top<LoginViewController>() != null);
		game.Run(1f);
		bool signedUp = false;
		UserMethods.RegisterUser(name, "secret1", name + "@example.com", (user, error) => { Assert.Null(error); signedUp = true; });
		game.RunUntil(() => signedUp);
		PlayerPrefs.SetInt("developmentLevelOverride", level);
		MainViewController.Open();
		game.RunUntil(() => GameRun.Top<MainViewController>() != null && TeamplayHelper.IsTeamPlayEnabled());
		game.Run(1f);
	}

	// A finger down on the first tile, over each, up on the last, one frame a step, as the Player's swipe.
	static void Swipe(GameRun game, BoardController board, IList<int> ids)
	{
		foreach (int id in ids)
		{
			Input.SetMouse(board.GetTileFromId(id).transform.position, true);
			game.Run(1f / 30f);
		}
		Input.SetMouse(board.GetTileFromId(ids[ids.Count - 1]).transform.position, false);
		game.Run(2f / 30f);
	}

	static JObject ServerUser(GameRun game)
	{
		return game.Server.State.UserById(UserMethods.Player.userId);
	}

	// The player's team as the server keeps it.
	static JObject ServerTeam(GameRun game)
	{
		return game.Server.State.Teams.First(t => (long)t["teamId"] == TeamplayMethods.team.teamId);
	}

	[Fact]
	public void NewPlayerJoinsAnOpenTeamFromTheIntro()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "Joiner", 10);
			Assert.True(TeamplayHelper.IsTeamPlayUnlocked());
			JoinFirstTeam(game);
			long teamId = TeamplayMethods.team.teamId;
			Assert.Equal(teamId, (long)ServerUser(game)["teamDetails"]["teamId"]);
		}
	}

	// The join view's search: a name no team has lists none; part of a team's name lists that team,
	// whose page offers to join it; joining opens its home, and back leads to the dashboard.
	[Fact]
	public void PlayerFindsATeamByNameAndJoinsFromItsPage()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "Seeker", 10);
			TeamJoinViewController join = OpenJoinView(game);
			join.SearchTeam("Nobody's team");
			game.RunUntil(() => join.GetComponentsInChildren<TeamLeagueCellController>().Length == 0);

			JObject wanted = game.Server.State.Teams[1];
			join.SearchTeam(((string)wanted["name"]).Substring(5).ToLower());
			game.RunUntil(() => join.GetComponentsInChildren<TeamLeagueCellController>().Length == 1);
			game.Run(1f);
			join.GetComponentInChildren<TeamLeagueCellController>().OnClick();
			game.RunUntil(() => GameRun.Top<TeamInfoViewController>() != null);
			game.Run(1f);
			TeamInfoViewController page = GameRun.Top<TeamInfoViewController>();
			Assert.Equal((string)wanted["name"], page.GetComponentsInChildren<Text>(true).First(t => t.name == "teamName").text);
			Assert.True(Panel(page, "joinTeamButton").activeSelf);
			page.JoinTeam();
			game.RunUntil(() => GameRun.Top<TeamViewController>() != null && TeamplayHelper.IsTeamFetched());
			Assert.Equal((long)wanted["teamId"], TeamplayMethods.team.teamId);
			Assert.Contains(wanted["_members"], id => (long)id == UserMethods.Player.userId);
			game.Run(1f);
			Input.PressKey(KeyCode.Escape);
			game.RunUntil(() => GameRun.Top<MainViewController>() != null);
		}
	}

	// The open single-button alert's title, or null.
	static string AlertTitle()
	{
		SingleButtonAlertView alert = Object.FindObjectsOfType<SingleButtonAlertView>().FirstOrDefault();
		return alert == null ? null : alert.GetComponentsInChildren<Text>(true).First(t => t.name == "m_titleText").text;
	}

	// A new team: invite-only, with a chosen shirt; a short name is refused before any request and
	// a taken name by the server, each with its alert.
	[Fact]
	public void CaptainCreatesAnInviteOnlyTeamAndTakenOrShortNamesAreRefused()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "Captain", 10);
			OpenJoinView(game).OnClickCreateTeam();
			game.RunUntil(() => GameRun.Top<TeamCreateViewController>() != null);
			game.Run(1f);
			TeamCreateViewController create = GameRun.Top<TeamCreateViewController>();
			InputField name = create.GetComponentsInChildren<InputField>(true).First(f => f.name == "m_teamName");

			int teams = game.Server.State.Teams.Count;
			name.text = "Ab";
			create.OnClickCreateTeam();
			game.Run(1f);
			Assert.Equal(LocalizationManager.Localize("TEAM_CREATE_NAME_TOO_SHORT_TITLE"), AlertTitle());
			Assert.Equal(teams, game.Server.State.Teams.Count);
			Object.FindObjectsOfType<SingleButtonAlertView>().First().Confirm();
			game.Run(1f);

			string taken = (string)game.Server.State.Teams[0]["name"];
			name.text = taken.ToUpper();
			create.OnClickCreateTeam();
			game.RunUntil(() => AlertTitle() == LocalizationManager.Localize("TEAM_CREATE_NAME_ALREADY_TAKEN_TITLE"));
			Object.FindObjectsOfType<SingleButtonAlertView>().First().Confirm();
			game.Run(1f);

			name.text = "Night Owls";
			create.OnClickPrivacy();
			create.ShirtSelected(103);
			create.OnClickCreateTeam();
			game.RunUntil(() => TeamplayHelper.IsInTeam());
			JObject team = game.Server.State.Teams.Last();
			Assert.Equal("Night Owls", (string)team["name"]);
			Assert.Equal(0, (int)team["privacy"]);
			Assert.Equal(103, (int)team["icon"]);
			Assert.Equal(UserMethods.Player.userId, (long)team["captainId"]);
			game.RunUntil(() => GameRun.Top<TeamViewController>() != null);
		}
	}

	// A player who has not played this week's tournament is offered to join it; the extra time
	// booster is bought with ink and used up by the round, whose result enters the player.
	[Fact]
	public void PlayerJoinsTheTournamentWithTheTimeBoosterAndTheRoundReachesTheServer()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "Racer", 7);
			PlayerPrefs.SetInt("developmentGameTime", 1);
			Assert.True(TournamentHelper.IsTournamentPending());
			GameRun.Top<MainViewController>().ShowTournamentView();
			game.RunUntil(() => GameRun.Top<TournamentWelcomeController>() != null);
			game.Run(1f);
			TournamentWelcomeController welcome = GameRun.Top<TournamentWelcomeController>();
			long ink = game.Server.State.Balance(ServerUser(game), 6);
			welcome.timeBoosterButton.BoosterButtonPressed();
			Assert.True(welcome.timeBoosterButton.IsActivated());
			Assert.False(welcome.bonusBoosterButton.IsActivated());
			game.RunUntil(() => game.Server.State.Balance(ServerUser(game), 6) == ink - 40);

			welcome.onClickPlayTournament();
			Assert.False(welcome.timeBoosterButton.IsActivated());
			game.RunUntil(() => GameRun.Top<GameController>() != null);
			Assert.Equal(21f, Object.FindObjectOfType<TimeController>().GetTime());
			GameController play = GameRun.Top<GameController>();
			game.RunUntil(() => play.TimeController.isTimeRunning);
			var words = new List<string>();
			var moves = new List<GameRoundMove>();
			new Solver().FindAllWords(play.board, words, moves);
			Swipe(game, play.boardController, moves.OrderByDescending(m => m.Sequence.Count).First().Sequence);
			int score = GameResultData.Instance.totalScore;
			Assert.True(score > 0);

			game.RunUntil(() => GameRun.Top<GameOverController>() != null, 40f);
			JObject tournament = game.Server.State.Tournaments.Last();
			game.RunUntil(() => (int?)tournament["_scores"][UserMethods.Player.userId.ToString()] == score);
			Assert.True(TournamentHelper.IsTournamentActive());
			Assert.Equal((long)tournament["tournamentId"], TournamentMethods.tournament.tournamentId);
		}
	}

	// The player's score in this week's tournament, set on the server, and the dashboard's refresh
	// that brings the tournament to the client.
	static void EnterTournament(GameRun game, int score)
	{
		lock (game.Server.State)
			game.Server.State.Tournaments.Last()["_scores"][UserMethods.Player.userId.ToString()] = score;
		GameMethods.GetAllGameLists();
		game.RunUntil(() => TournamentHelper.IsTournamentActive());
	}

	// The week's standings: a header row, then every participant best first with their score;
	// a row opens that player's page.
	[Fact]
	public void StandingsListParticipantsBestFirstAndOpenAPlayersPage()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "Watcher", 7);
			// A score no other participant has, so the player's place is plain.
			var others = ((JObject)game.Server.State.Tournaments.Last()["_scores"]).Properties().Select(p => (int)p.Value).ToList();
			int mine = Enumerable.Range(450, 100).First(s => !others.Contains(s));
			EnterTournament(game, mine);
			GameRun.Top<MainViewController>().ShowTournamentView();
			game.RunUntil(() => GameRun.Top<TournamentTopListController>() != null);
			game.Run(1f);
			TournamentTopListController list = GameRun.Top<TournamentTopListController>();
			var scores = ((JObject)game.Server.State.Tournaments.Last()["_scores"]).Properties().Select(p => (int)p.Value).OrderByDescending(v => v).ToList();
			Assert.True(scores.Count > 2);
			Assert.Equal(scores.Count + 1, list.GetNumberOfRowsForTableView(list.tableView));
			// The header's prize is the winner's.
			string prize = ((TournamentTopListBarCell)list.GetCellForRowInTableView(list.tableView, 0)).winnerGets.text;
			Assert.Equal(string.Format(LocalizationManager.Localize("TOURNAMENT_LEAGUE_DESCRIPTION"), TournamentMethods.tournament.participants[0].reward.amount), prize);

			var rows = Enumerable.Range(1, scores.Count).Select(row => (TournamentOpponentCell)list.GetCellForRowInTableView(list.tableView, row)).ToList();
			Assert.Equal(scores.Select(v => v.ToString()).ToList(), rows.Select(r => r.score.text).ToList());
			TournamentOpponentCell me = rows.Single(r => r.user.userId == UserMethods.Player.userId);
			Assert.Equal((scores.IndexOf(mine) + 1).ToString(), me.rank.text);

			rows[0].CellClicked();
			game.RunUntil(() => GameRun.Top<PlayerDetailController>() != null);
		}
	}

	// From the dashboard's tournament cell: the day's standings with the player first, a row opening
	// that player's page, and a replay with the bonus booster. A replay below the day's best leaves
	// the week's score as it was, on the server and in the standings; back from its statistics
	// returns to the standings.
	[Fact]
	public void ReplayFromTheDaysStandingsCountsOnlyTheDaysBest()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "Replayer", 7);
			PlayerPrefs.SetInt("developmentGameTime", 1);
			string me = UserMethods.Player.userId.ToString();
			lock (game.Server.State)
			{
				JObject week = game.Server.State.Tournaments.Last();
				week["_scores"][me] = 9000;
				week["_day"] = System.DateTime.UtcNow.ToString("yyyyMMdd");
				week["_daily"] = new JObject { [me] = 5000 };
			}
			GameMethods.GetAllGameLists();
			game.RunUntil(() => TournamentHelper.IsTournamentActive());
			GameRun.Top<MainViewController>().GetComponentInChildren<MainTableViewContoller>(true).OnCellClick(MainTableViewContoller.CellKind.TournamentActive, null);
			game.RunUntil(() => GameRun.Top<TournamentOverviewController>() != null);
			game.Run(3f);
			TournamentOverviewController overview = GameRun.Top<TournamentOverviewController>();
			Assert.Equal("1", overview.placeDaily.text);
			Assert.Equal("5000", overview.scoreDaily.text);
			TournamentOpponentCell[] rows = overview.tableViewController.contentParent.GetComponentsInChildren<TournamentOpponentCell>();
			Assert.Equal(TournamentHelper.GetNumberOfParticipants(), rows.Length);
			Assert.Equal(UserMethods.Player.userId, rows[0].user.userId);
			Assert.Equal("5000", rows[0].score.text);

			rows[1].CellClicked();
			game.RunUntil(() => GameRun.Top<PlayerDetailController>() != null);
			game.Run(1f);
			Input.PressKey(KeyCode.Escape);
			game.RunUntil(() => GameRun.Top<TournamentOverviewController>() != null);
			game.Run(1f);

			long ink = game.Server.State.Balance(ServerUser(game), 6);
			overview.bonusBoosterButton.BoosterButtonPressed();
			game.RunUntil(() => game.Server.State.Balance(ServerUser(game), 6) == ink - 40);
			overview.PlayTournament();
			Assert.False(overview.bonusBoosterButton.IsActivated());
			game.RunUntil(() => GameRun.Top<GameController>() != null && GameRun.Top<GameController>().TimeController.isTimeRunning);
			GameController play = GameRun.Top<GameController>();
			var words = new List<string>();
			var moves = new List<GameRoundMove>();
			new Solver().FindAllWords(play.board, words, moves);
			Swipe(game, play.boardController, moves.OrderByDescending(m => m.Sequence.Count).First().Sequence);
			game.RunUntil(() => GameRun.Top<GameOverController>() != null, 40f);
			// The round reached the server when the results offer to continue.
			game.RunUntil(() => Panel(GameRun.Top<GameOverController>(), "m_clickToContinueText").activeSelf);
			Assert.True(GameResultData.Instance.totalScore > 0);
			JObject tournament = game.Server.State.Tournaments.Last();
			Assert.Equal(9000, (int)tournament["_scores"][me]);
			Assert.Equal(5000, (int)tournament["_daily"][me]);
			Assert.Equal(9000, TournamentHelper.GetMyWeeklyTournamentParticipant().stats.score);
			Assert.Equal(5000, TournamentHelper.GetMyDailyTournamentParticipant().stats.dailyScore);

			game.Run(1f);
			GameRun.Top<GameOverController>().Close();
			game.RunUntil(() => GameRun.Top<StatsController>() != null);
			game.Run(1f);
			TournamentStatsViewController climb = GameRun.Top<StatsController>().GetComponentInChildren<TournamentStatsViewController>(true);
			Assert.Equal(string.Format(LocalizationManager.Localize("TOURNAMENT_ROUND_SUMMARY_PLACE_X"), 1), climb.currentPlace.text);
			Assert.Contains(climb.sliderContent.GetComponentsInChildren<TournamentClimbingIcon>(), icon => icon.participant.user.userId == UserMethods.Player.userId);
			Input.PressKey(KeyCode.Escape);
			game.RunUntil(() => GameRun.Top<TournamentOverviewController>() != null);
		}
	}

	// After the week ends the player's place is shown with its prize; claiming it pays the coins
	// once on the server, and the tournament is no longer offered as finished.
	[Fact]
	public void FinishedTournamentsPrizeIsClaimedOnce()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "Winner", 7);
			lock (game.Server.State)
			{
				JObject week = game.Server.State.Tournaments.Last();
				week["_scores"][UserMethods.Player.userId.ToString()] = 5000;
				week["startDate"] = (long)week["startDate"] - (long)week["duration"];
			}
			GameMethods.GetAllGameLists();
			game.RunUntil(() => TournamentHelper.IsTournamentFinished());
			long coins = game.Server.State.Balance(ServerUser(game), 1);

			GameRun.Top<MainViewController>().ShowTournamentView();
			game.RunUntil(() => GameRun.Top<TournamentRewardController>() != null);
			game.Run(1f);
			TournamentRewardController reward = GameRun.Top<TournamentRewardController>();
			Assert.Equal("100", reward.claimAmount.text);
			Assert.True(reward.claimButton.interactable);
			reward.ClaimTournamentPrice();
			game.RunUntil(() => game.Server.State.Balance(ServerUser(game), 1) == coins + 100);
			game.RunUntil(() => GameRun.Top<MainViewController>() != null);
			game.RunUntil(() => TournamentHelper.IsTournamentActive());
			Assert.False(TournamentHelper.IsTournamentFinished());

			reward.ClaimTournamentPrice();
			game.Run(2f);
			Assert.Equal(coins + 100, game.Server.State.Balance(ServerUser(game), 1));
		}
	}

	// The team intro's join button, from the dashboard: the join view once it lists the open teams.
	static TeamJoinViewController OpenJoinView(GameRun game)
	{
		GameRun.Top<MainViewController>().ShowTeamPlayView();
		game.RunUntil(() => GameRun.Top<TeamTutorialController>() != null);
		game.Run(1f);
		GameRun.Top<TeamTutorialController>().JoinTeamClicked();
		game.RunUntil(() => GameRun.Top<TeamJoinViewController>() != null);
		TeamJoinViewController join = GameRun.Top<TeamJoinViewController>();
		game.RunUntil(() => join.GetComponentsInChildren<TeamLeagueCellController>().Length > 0);
		game.Run(1f);
		return join;
	}

	// Quick-joins the first open team from the intro and waits on the team home.
	static TeamViewController JoinFirstTeam(GameRun game)
	{
		OpenJoinView(game).OnClickQuickJoin();
		game.RunUntil(() => GameRun.Top<TeamViewController>() != null && TeamplayHelper.IsTeamFetched() && TeamplayMethods.teamLeague != null);
		game.Run(1f);
		return GameRun.Top<TeamViewController>();
	}

	static string[] SlotNames(Component view)
	{
		return view.GetComponentsInChildren<TeamPlayerAvatarController>(true)
			.Select(slot => slot.GetComponentsInChildren<Text>(true).First(t => t.name == "m_username").text).ToArray();
	}

	// The team home as a member: the player first among the members, the league's teams, a member's
	// page without the captain's actions, and leaving the team from its settings.
	[Fact]
	public void MemberSeesTheTeamAndLeagueOpensAMemberAndLeaves()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "Member", 10);
			TeamViewController home = JoinFirstTeam(game);
			JObject team = ServerTeam(game);
			var names = team["_members"].Select(id => (string)game.Server.State.UserById((long)id)["username"]).ToList();
			game.RunUntil(() => SlotNames(home)[0] == "Member");
			string[] slots = SlotNames(home);
			Assert.Equal(names.Where(n => n != "Member").OrderBy(n => n), slots.Skip(1).Take(names.Count - 1).OrderBy(n => n));
			Assert.All(slots.Skip(names.Count), slot => Assert.Equal("", slot));

			home.LeagueToggleClicked();
			game.RunUntil(() => home.GetComponentsInChildren<LeagueViewController>()[0].GetComponentsInChildren<TeamLeagueCellController>().Length
				== game.Server.State.Teams.Count(t => (long)t["leagueId"] == TeamplayMethods.team.leagueId));
			home.MyTeamToggleClicked();

			TeamPlayerAvatarController other = home.GetComponentsInChildren<TeamPlayerAvatarController>(true)[1];
			other.OnClick();
			game.RunUntil(() => GameRun.Top<TeamMemberInfoController>() != null);
			TeamMemberInfoController page = GameRun.Top<TeamMemberInfoController>();
			Assert.Equal(slots[1], page.GetComponentsInChildren<Text>(true).First(t => t.name == "m_username").text);
			Assert.False(page.GetComponentsInChildren<Button>(true).First(b => b.name == "m_kickButton").gameObject.activeSelf);
			game.Run(1f);
			page.OnClickClose();
			game.RunUntil(() => GameRun.Top<TeamViewController>() != null);
			game.Run(1f);

			home.ShowTeamInfo();
			game.RunUntil(() => GameRun.Top<TeamSettingsController>() != null);
			game.Run(1f);
			GameRun.Top<TeamSettingsController>().OnClickLeave();
			game.RunUntil(() => Object.FindObjectOfType<MessageChoiceAlertView>() != null);
			Object.FindObjectOfType<MessageChoiceAlertView>().Confirm();
			game.RunUntil(() => GameRun.Top<MainViewController>() != null);
			Assert.DoesNotContain(team["_members"], id => (long)id == UserMethods.Player.userId);
			Assert.False(TeamplayHelper.IsInTeam());
		}
	}

	// A member removed from the team while on the team home is taken back to the dashboard, and the
	// team home's refresh ends there without an error.
	[Fact]
	public void MemberRemovedWhileOnTheTeamHomeReturnsToTheDashboard()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "Removed", 10);
			JoinFirstTeam(game);
			JObject team = ServerTeam(game);
			lock (game.Server.State)
			{
				team["_members"].Where(id => (long)id == UserMethods.Player.userId).ToList().ForEach(id => id.Remove());
				game.Server.State.UserById(UserMethods.Player.userId)["teamDetails"] = null;
			}
			int logged = game.Log.Count;
			TeamplayMethods.ReadMyTeam();
			game.RunUntil(() => GameRun.Top<MainViewController>() != null);
			game.Run(1f);
			Assert.DoesNotContain(game.Log.Skip(logged), m => m.StartsWith("TargetInvocationException") || m.StartsWith("NullReferenceException"));
		}
	}

	// The team chat from the team home: a team mate's unread message shows on the chat button and
	// in the chat; the player's reply reaches the team on the server, and the badge goes once read.
	[Fact]
	public void TeamChatShowsAMatesUnreadMessageAndSendsTheReply()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "Chatter", 10);
			TeamViewController home = JoinFirstTeam(game);
			JObject team = ServerTeam(game);
			lock (game.Server.State)
				((JArray)team["chatConversation"]["messages"]).Add(new JObject { ["message"] = "welcome", ["sender"] = team["_members"][0], ["timeSent"] = GameServer.State.Now, ["read"] = false });
			TeamplayMethods.ReadMyTeam();
			ChatButtonController button = home.GetComponentInChildren<ChatButtonController>(true);
			GameObject badge = Panel(button, "m_notificationObject");
			game.RunUntil(() => badge.activeSelf && Panel(button, "m_messageNumber").GetComponent<Text>().text == "1");

			button.OpenChat();
			game.RunUntil(() => GameRun.Top<ChatController>() != null);
			game.Run(1f);
			ChatController chat = GameRun.Top<ChatController>();
			Assert.Contains(chat.tableView.GetComponentsInChildren<EmojiText>(), text => text.SourceText == "welcome");
			chat.ShowKeyboard();
			TouchScreenKeyboard.Submit("hello team");
			game.RunUntil(() => team["chatConversation"]["messages"].Any(m => (string)m["message"] == "hello team" && (long)m["sender"] == UserMethods.Player.userId));

			Input.PressKey(KeyCode.Escape);
			game.RunUntil(() => GameRun.Top<TeamViewController>() != null);
			game.Run(2f);
			Assert.False(badge.activeSelf);
		}
	}

	// The tooltip beside the chips' refill timer tells how chips refill, and closes back to the team home.
	[Fact]
	public void ChipsTooltipOpensFromTheTeamHomeAndCloses()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "Curious", 10);
			TeamViewController home = JoinFirstTeam(game);
			home.GetComponentInChildren<InfoPopupButton>().GetComponent<Button>().onClick.Invoke();
			game.RunUntil(() => GameRun.Top<InfoPopupController>() != null);
			InfoPopupController tooltip = GameRun.Top<InfoPopupController>();
			Assert.Equal(LocalizationManager.Localize("TEAM_CHIPS_REFILL_INFO"), tooltip.description.text);
			Assert.NotEqual("TEAM_CHIPS_REFILL_INFO", tooltip.description.text);
			game.Run(1f);
			tooltip.ConfirmClicked();
			game.RunUntil(() => GameRun.Top<TeamViewController>() != null);
		}
	}

	// The captain's team home: two of the server's players join the new team; the captain edits
	// the team (a taken name is refused, the team keeps its own), kicks one member and hands the
	// captaincy to the other, who then has the actions.
	[Fact]
	public void CaptainEditsTheTeamKicksAMemberAndHandsOverTheCaptaincy()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "Boss", 10);
			JObject created = null;
			TeamplayMethods.CreateTeam(new Team { name = "Boss Crew", icon = 101, privacy = 1 }, (result, error) => { Assert.Null(error); created = game.Server.State.Teams.Last(); });
			game.RunUntil(() => created != null);
			var bots = game.Server.State.Users.Where(u => u["_bot"] != null).Take(2).ToList();
			lock (game.Server.State)
				foreach (JObject bot in bots)
				{
					foreach (JObject old in game.Server.State.Teams)
						old["_members"].Where(id => (long)id == (long)bot["userId"]).ToList().ForEach(id => id.Remove());
					((JArray)created["_members"]).Add(bot["userId"]);
					created["_memberStats"][bot["userId"].ToString()] = created["_memberStats"][UserMethods.Player.userId.ToString()].DeepClone();
				}

			GameRun.Top<MainViewController>().ShowTeamPlayView();
			game.RunUntil(() => GameRun.Top<TeamViewController>() != null && TeamplayMethods.team.members.Count == 3);
			game.Run(1f);
			TeamViewController home = GameRun.Top<TeamViewController>();
			Assert.Equal("Invite", SlotNames(home)[3]);

			TeamCreateViewController.Open(true);
			game.RunUntil(() => GameRun.Top<TeamCreateViewController>() != null);
			game.Run(1f);
			TeamCreateViewController edit = GameRun.Top<TeamCreateViewController>();
			Assert.Equal("Boss Crew", edit.GetComponentsInChildren<InputField>(true).First(f => f.name == "m_teamName").text);
			// A taken name is refused by the server, and the team keeps the name it has there.
			InputField editName = edit.GetComponentsInChildren<InputField>(true).First(f => f.name == "m_teamName");
			editName.text = (string)game.Server.State.Teams.First(t => t != created)["name"];
			edit.OnClickCreateTeam();
			game.RunUntil(() => AlertTitle() == LocalizationManager.Localize("TEAM_CREATE_NAME_ALREADY_TAKEN_TITLE"));
			Object.FindObjectsOfType<SingleButtonAlertView>().First().Confirm();
			game.Run(1f);
			Assert.Equal("Boss Crew", TeamplayMethods.team.name);
			editName.text = "Boss Crew";
			edit.GetComponentsInChildren<InputField>(true).First(f => f.name == "m_description").text = "We play at night";
			edit.OnClickPrivacy();
			edit.OnClickCreateTeam();
			game.RunUntil(() => (string)created["description"] == "We play at night");
			Assert.Equal(0, (int)created["privacy"]);
			game.RunUntil(() => GameRun.Top<TeamViewController>() != null);
			game.Run(1f);

			string kicked = (string)bots[0]["username"], captain = (string)bots[1]["username"];
			Captain(game, home, kicked).OnClickKick();
			game.RunUntil(() => Object.FindObjectOfType<MessageChoiceAlertView>() != null);
			Object.FindObjectOfType<MessageChoiceAlertView>().Confirm();
			game.RunUntil(() => GameRun.Top<TeamViewController>() != null && TeamplayMethods.team.members.Count == 2);
			Assert.DoesNotContain(created["_members"], id => (long)id == (long)bots[0]["userId"]);
			game.Run(1f);

			Captain(game, home, captain).OnClickMakeCaptain();
			game.RunUntil(() => Object.FindObjectOfType<MessageChoiceAlertView>() != null);
			Object.FindObjectOfType<MessageChoiceAlertView>().Confirm();
			game.RunUntil(() => GameRun.Top<TeamViewController>() != null && TeamplayMethods.team.captainId == (long)bots[1]["userId"]);
			Assert.Equal((long)bots[1]["userId"], (long)created["captainId"]);
			Assert.False(TeamplayHelper.IsTeamCaptain());
		}
	}

	// Opens the member's page from the team home, with the captain's actions shown.
	static TeamMemberInfoController Captain(GameRun game, TeamViewController home, string name)
	{
		int slot = System.Array.IndexOf(SlotNames(home), name);
		home.GetComponentsInChildren<TeamPlayerAvatarController>(true)[slot].OnClick();
		game.RunUntil(() => GameRun.Top<TeamMemberInfoController>() != null);
		game.Run(1f);
		TeamMemberInfoController page = GameRun.Top<TeamMemberInfoController>();
		Assert.True(page.GetComponentsInChildren<Button>(true).First(b => b.name == "m_kickButton").gameObject.activeSelf);
		return page;
	}

	// Offers a team match from the team home and accepts it with the bet of the given button; when
	// scoreless, the opponent's rounds on the server count nothing. Leaves the match's summary on top.
	static JObject StartTeamMatch(GameRun game, int betButton, bool scoreless)
	{
		PlayerPrefs.SetInt("developmentGameTime", 2);
		JoinFirstTeam(game).ShowChooseOpponentView();
		game.RunUntil(() => GameRun.Top<ChooseOpponentController>() != null);
		ChooseOpponentController choose = GameRun.Top<ChooseOpponentController>();
		game.RunUntil(() => choose.GetComponentsInChildren<TeamMemberCardController>().Length == 3);
		game.Run(1f);
		choose.GetComponentsInChildren<BettingButton>(true)[betButton].OnClick();
		choose.OnPlayButtonClicked();
		game.RunUntil(() => GameRun.Top<TeamGameSummaryController>() != null && game.Server.State.Games.Any(g => (int)g["type"] == 2 && (int)g["state"] != 0));
		JObject match = game.Server.State.Games.Single(g => (int)g["type"] == 2 && (int)g["state"] != 0);
		if (scoreless)
			lock (game.Server.State)
				foreach (JToken round in match["rounds"]) round["player2Score"] = 0;
		return match;
	}

	// Plays the match's round from its summary, with the longest word when asked, and goes back from
	// the round's statistics to the summary; returns the number of words tried in the round.
	static int PlayTeamRound(GameRun game, JObject match, int round, bool word, float seconds = 2f)
	{
		game.RunUntil(() => GameRun.Top<TeamGameSummaryController>() != null && TeamplayMethods.teamGame.round == round);
		game.Run(1f);
		GameRun.Top<TeamGameSummaryController>().OnPlayClicked();
		game.RunUntil(() => GameRun.Top<GameController>() != null);
		Assert.Equal(seconds, Object.FindObjectOfType<TimeController>().GetTime());
		game.RunUntil(() => GameRun.Top<GameController>().TimeController.isTimeRunning);
		GameController play = GameRun.Top<GameController>();
		if (word)
		{
			var words = new List<string>();
			var moves = new List<GameRoundMove>();
			new Solver().FindAllWords(play.board, words, moves);
			Swipe(game, play.boardController, moves.OrderByDescending(m => m.Sequence.Count).First().Sequence);
		}
		game.RunUntil(() => GameRun.Top<GameOverController>() != null, 40f);
		int tried = GameResultData.Instance.numberOfRightWords + GameResultData.Instance.numberOfWrongWords;
		game.RunUntil(() => (bool)match["rounds"][round]["player1Done"]);
		Assert.Equal(GameResultData.Instance.totalScore, (int)match["rounds"][round]["player1Score"]);
		game.Run(1f);
		GameRun.Top<GameOverController>().Close();
		game.RunUntil(() => GameRun.Top<StatsController>() != null);
		game.Run(1f);
		Input.PressKey(KeyCode.Escape);
		game.RunUntil(() => GameRun.Top<TeamGameSummaryController>() != null || GameRun.Top<TeamGameWonPopup>() != null);
		return tried;
	}

	static GameObject Panel(Component popup, string name)
	{
		return popup.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
	}

	// A won team match: a bet of 20 chips paid on accepting, the time booster in the first round,
	// a team mate's help (a dealt card) in the last, each round played from the summary and back.
	// The win shows its split of the winnings; the claim gives the bet back, as the server pays it,
	// and the rest goes to the team.
	[Fact]
	public void WonTeamMatchWithBoostersSplitsTheWinningsAndTheClaimMatchesTheServer()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "Striker", 10);
			long chips = game.Server.State.Balance(ServerUser(game), 8), ink = game.Server.State.Balance(ServerUser(game), 6);
			JObject match = StartTeamMatch(game, 1, true);
			game.RunUntil(() => game.Server.State.Balance(ServerUser(game), 8) == chips - 20);
			Assert.Equal(20, (int)match["betAmount"]);
			Assert.Equal(chips - 20, CommerceMethods.AvailableChips);

			TeamGameSummaryController summary = GameRun.Top<TeamGameSummaryController>();
			game.Run(1f);
			Assert.False(summary.teamHelpBoosterButton.gameObject.activeSelf);
			summary.timeBoosterButton.BoosterButtonPressed();
			game.RunUntil(() => game.Server.State.Balance(ServerUser(game), 6) == ink - 40);
			PlayTeamRound(game, match, 0, true, 22f);
			PlayTeamRound(game, match, 1, true);

			game.RunUntil(() => TeamplayMethods.teamGame.round == 2);
			game.Run(1f);
			Assert.True(summary.teamHelpBoosterButton.gameObject.activeSelf);
			ink = game.Server.State.Balance(ServerUser(game), 6);
			summary.teamHelpBoosterButton.BoosterButtonPressed();
			game.RunUntil(() => game.Server.State.Balance(ServerUser(game), 6) == ink - 40);
			TeamBoostersController deal = summary.teamHelpBoostersController;
			TeamMemberCardController[] dealt = deal.GetComponentsInChildren<TeamMemberCardController>(true);
			Assert.Equal(TeamplayMethods.team.members.Count - 1, dealt.Count(c => c.GetComponentsInChildren<Text>(true).Any(t => t.text.Length > 0)));
			deal.SelectedCandidate(0);
			// No word swiped: the team mate's words are tried for the player when the time runs out.
			Assert.True(PlayTeamRound(game, match, 2, false) > 0);

			game.RunUntil(() => GameRun.Top<TeamGameWonPopup>() != null);
			TeamGameWonPopup popup = GameRun.Top<TeamGameWonPopup>();
			Assert.True(Panel(popup, "WinPopup").activeSelf);
			Assert.False(Panel(popup, "DefeatPopup").activeSelf);
			Assert.Equal(2, (int)match["state"]);
			Assert.Null(TeamplayMethods.teamGame);
			game.RunUntil(() => popup.claimButton.gameObject.activeInHierarchy, 10f);
			int won = (int)(20 * (double)match["odds"]);
			Assert.Equal((won - 20).ToString(), popup.teamEarningAmount.text);
			Assert.Equal("20", popup.userEarningAmount.text);
			popup.ClaimPressed();
			game.RunUntil(() => GameRun.Top<TeamGameSummaryController>() != null);
			Assert.Equal(chips, CommerceMethods.AvailableChips);
			Assert.Equal(chips, game.Server.State.Balance(ServerUser(game), 8));
			JObject team = ServerTeam(game);
			Assert.Equal(won - 20, (int)team["betAmount"]);
			Assert.Equal(1, (int)team["stats"]["won"]);
			Assert.Equal(3, (int)team["stats"]["score"]);
			Assert.False(TeamplayHelper.HasActiveTeamGame());
		}
	}

	// With two opponents left in the other teams only two cards are dealt; the bet and the match
	// go by the top card, the second offer.
	[Fact]
	public void TwoOffersDealTwoCardsAndTheTopOneIsPlayed()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "Pair", 10);
			TeamViewController home = JoinFirstTeam(game);
			lock (game.Server.State)
			{
				int left = 2;
				foreach (JObject team in game.Server.State.Teams.Where(t => t != ServerTeam(game)))
				{
					var members = (JArray)team["_members"];
					while (members.Count > left) members.RemoveAt(members.Count - 1);
					left -= members.Count;
				}
			}
			home.ShowChooseOpponentView();
			game.RunUntil(() => GameRun.Top<ChooseOpponentController>() != null);
			ChooseOpponentController choose = GameRun.Top<ChooseOpponentController>();
			game.RunUntil(() => choose.GetComponentsInChildren<TeamMemberCardController>().Length == 2);
			game.Run(1f);
			List<JObject> offers = game.Server.State.Games.Where(g => g["_offer"] != null && g["_declined"] == null).ToList();
			Assert.Equal(2, offers.Count);
			choose.GetComponentsInChildren<BettingButton>(true)[0].OnClick();
			choose.OnPlayButtonClicked();
			game.RunUntil(() => (int)offers[1]["state"] != 0);
			Assert.Equal(0, (int)offers[0]["state"]);
		}
	}

	// A creative team mate's help on a board with no word of six letters or more deals the short
	// words.
	[Fact]
	public void TeamHelpOnABoardWithoutLongWordsDealsShortWords()
	{
		var booster = new TeamHelpBooster { selectedTeamMember = new TeamMember { memberStatistics = new UserStatistic { creativity = 1, accuracy = 1 } } };
		var moves = new List<GameRoundMove> { new GameRoundMove { Sequence = new List<int> { 0, 1, 2 }, Word = "ABC" }, new GameRoundMove { Sequence = new List<int> { 4, 5, 6, 7 }, Word = "EFGH" } };
		List<GameRoundMove> dealt = booster.GetBoosterMovesWithPossibleMoves(moves);
		Assert.NotEmpty(dealt);
		Assert.All(dealt, m => Assert.Contains(m, moves));
	}

	// A lost or drawn match shows its own line with the bet and no claim; back closes it, the bet
	// stays paid and the team gets its points. The next bet may not exceed the chips left.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void LostOrDrawnTeamMatchShowsItsLineWithoutAClaim(bool draw)
	{
		using (var game = new GameRun())
		{
			SignUp(game, draw ? "Evener" : "Loser", 10);
			long chips = game.Server.State.Balance(ServerUser(game), 8);
			JObject match = StartTeamMatch(game, 0, draw);
			for (int round = 0; round < 3; round++)
				PlayTeamRound(game, match, round, false);

			game.RunUntil(() => GameRun.Top<TeamGameWonPopup>() != null);
			TeamGameWonPopup popup = GameRun.Top<TeamGameWonPopup>();
			GameObject line = Panel(popup, draw ? "DrawPopup" : "DefeatPopup");
			Assert.True(line.activeSelf);
			Assert.False(Panel(popup, "WinPopup").activeSelf);
			string text = LocalizationManager.Localize(draw ? "TEAM_GAME_DRAW_DESCRIPTION_POPUP_VICTORY" : "TEAM_GAME_DEFEAT_DESCRIPTION_POPUP_VICTORY");
			Assert.Equal(string.Format(text, 10), line.GetComponentInChildren<Text>().text);
			game.Run(5f);
			Assert.False(popup.claimButton.gameObject.activeInHierarchy);
			Input.PressKey(KeyCode.Escape);
			game.RunUntil(() => GameRun.Top<TeamGameSummaryController>() != null);
			Assert.Equal(chips - 10, game.Server.State.Balance(ServerUser(game), 8));
			JObject team = ServerTeam(game);
			Assert.Equal(draw ? 1 : 0, (int)team["stats"]["score"]);
			Assert.Equal(1, (int)team["stats"]["played"]);

			// Back to the offers: a bet above the chips left opens the chip store instead.
			Input.PressKey(KeyCode.Escape);
			game.RunUntil(() => GameRun.Top<ChooseOpponentController>() != null);
			ChooseOpponentController choose = GameRun.Top<ChooseOpponentController>();
			game.RunUntil(() => choose.GetComponentsInChildren<TeamMemberCardController>().Length == 3);
			choose.GetComponentsInChildren<BettingButton>(true)[2].OnClick();
			game.RunUntil(() => GameRun.Top<BuyChipsController>() != null);
		}
	}

	// When the league's season ends, the dashboard's reward cell opens the season's table and the
	// player's share; claiming pays it once on the server and brings the team home back, where the
	// season's winner learns of its promotion to the next division.
	[Fact]
	public void SeasonsLeagueRewardIsClaimedOnceAndTheWinnerIsPromoted()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "Seasoned", 10);
			JoinFirstTeam(game);
			JObject team = ServerTeam(game);
			lock (game.Server.State)
			{
				team["stats"]["score"] = 9;
				foreach (JObject league in game.Server.State.Leagues)
					league["startDate"] = (long)league["startDate"] - (long)league["duration"];
			}
			TeamplayMethods.ReadMyTeam();
			game.RunUntil(() => TeamplayHelper.CanClaimReward());
			long coins = game.Server.State.Balance(ServerUser(game), 1);
			int reward = TeamplayHelper.GetRewardAmount();
			Assert.True(reward > 0);

			MainViewController.PopTo();
			game.RunUntil(() => GameRun.Top<MainViewController>() != null);
			game.Run(1f);
			GameRun.Top<MainViewController>().GetComponentInChildren<MainTableViewContoller>(true).OnCellClick(MainTableViewContoller.CellKind.TeamPlayClaimReward, null);
			game.RunUntil(() => GameRun.Top<TeamRewardPopup>() != null);
			game.Run(1f);
			TeamRewardPopup popup = GameRun.Top<TeamRewardPopup>();
			Assert.Equal(TeamplayMethods.team.name, popup.GetComponentsInChildren<Text>(true).First(t => t.name == "teamNameText").text);
			// The dashboard's team reads come back first (the queue runs in order), as they do in
			// real time before a player presses claim; a read still out would bring the reward back.
			bool read = false;
			TeamplayMethods.ReadMyTeam((t, e) => read = true);
			game.RunUntil(() => read);
			popup.ClaimPressed();
			game.RunUntil(() => game.Server.State.Balance(ServerUser(game), 1) == coins + reward);
			game.RunUntil(() => GameRun.Top<TeamPromoteDemotePopup>() != null);
			Assert.Equal(2, (int)team["division"]);
			Assert.Equal(LocalizationManager.Localize("TEAM_PROMOTE_TITLE"), GameRun.Top<TeamPromoteDemotePopup>().GetComponentsInChildren<Text>(true).First(t => t.name == "congratulationText").text);
			game.Run(1f);
			GameRun.Top<TeamPromoteDemotePopup>().CloseDialog();
			game.RunUntil(() => GameRun.Top<TeamViewController>() != null);
			Assert.False(TeamplayHelper.CanClaimReward());

			TeamplayMethods.ClaimLeaguePrice();
			game.Run(2f);
			Assert.Equal(coins + reward, game.Server.State.Balance(ServerUser(game), 1));
		}
	}

	// The captain's free slot opens the invites; a friend in the list gets the team's invite on the
	// server and shows as invited.
	[Fact]
	public void CaptainInvitesAFriendFromAFreeSlot()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "Inviter", 10);
			JObject friend = game.Server.State.Users.First(u => u["_bot"] != null);
			bool ready = false;
			UserMethods.AddFriend((long)friend["userId"], (user, error) =>
				TeamplayMethods.CreateTeam(new Team { name = "Inviters", icon = 101, privacy = 1 }, (result, error2) => { Assert.Null(error2); ready = true; }));
			game.RunUntil(() => ready);
			lock (game.Server.State)
			{
				// The friend has no team (the server's players all have one at first).
				foreach (JObject team in game.Server.State.Teams)
					team["_members"].Where(id => (long)id == (long)friend["userId"]).ToList().ForEach(id => id.Remove());
				friend["teamDetails"] = null;
			}
			UserMethods.GetMyRuzzleFriends(FilePersistantManager.GetCurrentLanguage(), (list, error) => ready = false);
			game.RunUntil(() => !ready);
			GameRun.Top<MainViewController>().ShowTeamPlayView();
			game.RunUntil(() => GameRun.Top<TeamViewController>() != null && TeamplayHelper.IsTeamFetched());
			game.Run(1f);
			TeamViewController home = GameRun.Top<TeamViewController>();
			game.RunUntil(() => SlotNames(home)[1] == "Invite");

			home.GetComponentsInChildren<TeamPlayerAvatarController>(true)[1].OnClick();
			game.RunUntil(() => GameRun.Top<TeamInviteController>() != null);
			game.Run(1f);
			GameRun.Top<TeamInviteController>().OnClickInviteRuzzleFriends();
			game.RunUntil(() => GameRun.Top<TeamInviteFriendsController>() != null);
			TeamInviteFriendsController invite = GameRun.Top<TeamInviteFriendsController>();
			game.RunUntil(() => invite.GetNumberOfRowsForTableView(invite.tableView) == 1);
			UserCellController cell = (UserCellController)invite.GetCellForRowInTableView(invite.tableView, 0);
			Assert.Equal((string)friend["username"], cell.playerName.text);
			Assert.True(cell.playButton.interactable);

			invite.OnUserCellClicked(0);
			game.RunUntil(() => game.Server.State.Games.Any(g => (int)g["type"] == 3 && (long)g["_p2"] == (long)friend["userId"]));
			game.Run(1f);
			cell = (UserCellController)invite.GetCellForRowInTableView(invite.tableView, 0);
			Assert.False(cell.playButton.interactable);
		}
	}

	// Who can join: only open teams with room are offered; a full team found by name counts as
	// full and its join is refused by the server, leaving the player team-less.
	[Fact]
	public void OnlyOpenTeamsWithRoomAreOfferedAndAFullTeamRefusesToJoin()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "Picky", 10);
			TeamResult offered = null;
			TeamplayMethods.RequestAvailableTeams(FilePersistantManager.GetCurrentLanguage(), 1500, (result, error) => offered = result);
			game.RunUntil(() => offered != null);
			var teams = game.Server.State.Teams;
			JObject full = teams[0], closed = teams[1];
			lock (game.Server.State)
			{
				foreach (JObject bot in game.Server.State.Users.Where(u => u["_bot"] != null).Take(9))
					if (full["_members"].Count() < 6 && !full["_members"].Any(id => (long)id == (long)bot["userId"]))
					{
						foreach (JObject team in teams)
							team["_members"].Where(id => (long)id == (long)bot["userId"]).ToList().ForEach(id => id.Remove());
						((JArray)full["_members"]).Add(bot["userId"]);
					}
				closed["privacy"] = 0;
			}
			Assert.Equal(6, full["_members"].Count());

			offered = null;
			TeamplayMethods.RequestAvailableTeams(FilePersistantManager.GetCurrentLanguage(), 1500, (result, error) => offered = result);
			game.RunUntil(() => offered != null);
			Assert.DoesNotContain(offered.teams, t => t.teamId == (long)full["teamId"] || t.teamId == (long)closed["teamId"]);

			TeamResult found = null;
			TeamplayMethods.FindTeam((string)full["name"], (result, error) => found = result);
			game.RunUntil(() => found != null);
			Team listed = found.teams.Single(t => t.teamId == (long)full["teamId"]);
			Assert.True(TeamplayHelper.IsTeamFull(listed));

			DavinciConnector.Error refused = null;
			TeamplayMethods.JoinTeam(listed.teamId, (result, error) => refused = error);
			game.RunUntil(() => refused != null);
			Assert.False(TeamplayHelper.IsInTeam());
			Assert.Equal(6, full["_members"].Count());
		}
	}
}
