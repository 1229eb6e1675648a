using System.Collections.Generic;
using System.Linq;
using DavinciConnector;
using Fenlera;
using Newtonsoft.Json.Linq;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Playing a game: the summary, a round on the board, the round's end on the server, statistics,
/// replay and chat, through the scene against the server stand-in.
/// </summary>
[Collection("Engine")]
public class PlayJobTests
{
	static void SignUp(GameRun run)
	{
		run.RunUntil(() => GameRun.Top<LoginViewController>() != null);
		bool signedUp = false;
		UserMethods.RegisterUser("alice", "secret1", "alice@example.com", (SessionUser user, Error error) => signedUp = error == null);
		run.RunUntil(() => signedUp);
	}

	// Signs a new user up and asks for a random opponent; the server's player has played its round.
	static Spitfire.Game StartRandomGame(GameRun run)
	{
		SignUp(run);
		GameMethods.RequestRandomOpponent(FilePersistantManager.GetCurrentLanguage());
		Spitfire.Game game = null;
		run.RunUntil(() => (game = GameMethods.GetAllGameListsFromCache().Games.FirstOrDefault(g => g.id > 0)) != null);
		return game;
	}

	// A finger down on the first tile, over each, up on the last, one frame a step, as the Player's swipe.
	internal static void Swipe(GameRun run, BoardController board, IList<int> ids)
	{
		foreach (int id in ids)
		{
			Input.SetMouse(board.GetTileFromId(id).transform.position, true);
			run.Run(1f / 30f);
		}
		Input.SetMouse(board.GetTileFromId(ids[ids.Count - 1]).transform.position, false);
		run.Run(2f / 30f);
	}

	static GameController PlayFromSummary(GameRun run, Spitfire.Game game)
	{
		ClassicGameSummaryController.Open(game);
		run.RunUntil(() => GameRun.Top<ClassicGameSummaryController>() != null);
		run.Run(1f);
		GameRun.Top<ClassicGameSummaryController>().OnPlayClicked();
		run.RunUntil(() => GameRun.Top<GameController>() != null && GameRun.Top<GameController>().TimeController.isTimeRunning);
		return GameRun.Top<GameController>();
	}

	// The floating shop cell of a locked feature bought with coins: it hides once the feature is owned.
	static void Unlock(GameRun run, Component view)
	{
		ShopCellController cell = view.GetComponentInChildren<FloatingStoreCellToggler>().cellController;
		Assert.True(cell.gameObject.activeSelf);
		cell.buyButton.BuyProduct();
		run.RunUntil(() => !cell.gameObject.activeSelf);
	}

	// The sums of the moves' scores reached by a clock somewhere in this window of milliseconds.
	static IEnumerable<string> ScoresBy(IEnumerable<GameRoundMove> moves, Board board, int from, int to)
	{
		return Enumerable.Range(from, to - from + 1).Select(ms => moves.Where(m => m.TimeOffset <= ms).Sum(m => board.TotalScoreForSequence(m.Sequence)).ToString()).Distinct();
	}

	// A round of 40 words reaches the first two tiers of the no-limit achievement: as the statistics view checks the
	// round, each tier is reported to the server once.
	[Fact]
	public void NoLimitReportsEachTierReachedOnce()
	{
		using (var run = new GameRun())
		{
			SignUp(run);
			run.RunUntil(() => AchievementMethods.achievementList != null);
			var moves = Enumerable.Range(0, 40).Select(i => new GameRoundMove { Sequence = new[] { 0, 1, 2 }, TimeOffset = i * 1000, Word = "ABC" }).ToList();
			AchievementHelper.CheckAchivementsForRound(new GameRound { player1Moves = GameHelper.EncodeMoves(moves), player1MoveTimes = GameHelper.EncodeMoveTimes(moves) });
			JObject user = run.Server.State.UserById(UserMethods.Player.userId);
			run.RunUntil(() => user["_achievements"]["NOLIMIT:2"]?["completed"]?.Value<bool>() == true);
			run.Run(1f);
			Assert.True((bool)user["_achievements"]["NOLIMIT:1"]["completed"]);
			Assert.Null(user["_achievements"]["NOLIMIT:3"]);
			var reported = run.Log.Where(m => m.StartsWith("Request(") && m.Contains("/reportAchievement)"))
				.Select(m => JObject.Parse(m.Substring(m.IndexOf("):") + 2))["achievement"]).Where(a => a["name"].ToString() == "NOLIMIT");
			Assert.Equal(new[] { 1, 2 }, reported.Select(a => (int)a["level"]));
		}
	}

	// Each sign-in syncs the achievements from the statistics: a stored long word and a best word of 200 count as one
	// round however often it runs, and the dictionary's saved words still count once its first tier is done.
	[Fact]
	public void LoginSyncCountsStoredBestsOnceAndKeepsTheDictionarysWords()
	{
		using (var run = new GameRun())
		{
			SignUp(run);
			run.RunUntil(() => AchievementMethods.achievementList != null);
			run.Run(1f);
			Achievement firstWords = AchievementMethods.GetAchievementForKey(GameAchievement.DICTIONARY)[0];
			firstWords.userAchievement.completed = true;
			firstWords.userAchievement.stepsComplete = 1;
			PlayerPrefsX.SetStringArray("achievement.dictionary.words", new[] { "CAT", "DOG", "EEL" });
			var stats = new UserStatistics { statistics = new List<UserStatistic> { new UserStatistic { longestWord = "WATERMELONS", bestWordScore = 250 } } };
			AchievementHelper.SyncAchivementsOnLogin(stats);
			AchievementHelper.SyncAchivementsOnLogin(stats);
			Assert.Equal(1, AchievementMethods.GetAchievementForKey(GameAchievement.BOOKWORM)[1].userAchievement.stepsComplete);
			Assert.Equal(1, AchievementMethods.GetAchievementForKey(GameAchievement.TOPNOTCH)[1].userAchievement.stepsComplete);
			AchievementHelper.CheckAchivementsForWord(new List<GameRoundMove> { new GameRoundMove { Word = "FOX" } });
			Assert.Equal(4, AchievementMethods.GetAchievementForKey(GameAchievement.DICTIONARY)[1].userAchievement.stepsComplete);
		}
	}

	// A round the server refuses (here its game is gone there) is answered all the same, so the player goes on from the
	// round's end to the statistics; a refused tournament round is answered with the error too.
	[Fact]
	public void RoundRefusedByTheServerIsAnsweredSoThePlayerGoesOn()
	{
		using (var run = new GameRun())
		{
			Spitfire.Game game = StartRandomGame(run);
			PlayerPrefs.SetInt("developmentGameTime", 1);
			lock (run.Server.State) run.Server.State.Games.Remove(run.Server.State.GameById(game.id));
			PlayFromSummary(run, game);
			run.RunUntil(() => GameRun.Top<GameOverController>() != null, 30f);
			run.RunUntil(() =>
			{
				GameRun.Top<GameOverController>()?.Close();
				return GameRun.Top<StatsController>() != null || GameRun.Top<LevelUpController>() != null;
			});

			run.Route("tournament/playRound", GameRun.Refuse);
			Error refused = null;
			TournamentMethods.PlayTournamentRound(new GameRoundResult { Moves = new List<GameRoundMove>() }, (response, error) => refused = error);
			run.RunUntil(() => refused != null);
		}
	}

	// A round of 40 seconds on the server's board: the best words at once, one more after 20 seconds. The server takes the score;
	// the statistics list the words on the mini board and report the best word's achievement; with the level reached and coins,
	// all the board's words and the replay are bought, and the replay plays both players' moves as their clocks reach them.
	[Fact]
	public void RandomGameRoundIsScoredSentAndShownInStatsAndReplay()
	{
		using (var run = new GameRun())
		{
			Spitfire.Game game = StartRandomGame(run);
			PlayerPrefs.SetInt("developmentGameTime", 40);
			JObject user = run.Server.State.UserById(UserMethods.Player.userId);
			user["userProgress"]["userExperience"] = 700;
			run.Server.State.Credit(user, 1, 200);
			CommerceMethods.UpdateAvailableCoins();
			run.RunUntil(() => CommerceMethods.AvailableCoins == 300);
			GameController play = PlayFromSummary(run, game);
			var words = new List<string>();
			var moves = new List<GameRoundMove>();
			new Solver().FindAllWords(play.board, words, moves);
			int best = moves.Max(m => play.board.TotalScoreForSequence(m.Sequence));
			List<GameRoundMove> bestMoves = moves.Where(m => play.board.TotalScoreForSequence(m.Sequence) == best).ToList();
			GameRoundMove later = moves.First(m => !bestMoves.Any(b => b.Word == m.Word));
			foreach (GameRoundMove move in bestMoves)
				Swipe(run, play.boardController, move.Sequence);
			int early = GameResultData.Instance.totalScore;
			Assert.Equal(best * bestMoves.Count, early);
			run.Run(20f);
			Swipe(run, play.boardController, later.Sequence);
			int score = early + play.board.TotalScoreForSequence(later.Sequence);
			Assert.Equal(score, GameResultData.Instance.totalScore);

			run.RunUntil(() => GameRun.Top<GameOverController>() != null, 60f);
			JObject serverGame = run.Server.State.GameById(game.id);
			run.RunUntil(() => (bool)serverGame["rounds"][0][game.IsPlayer1 ? "player1Done" : "player2Done"]);
			Assert.Equal(score, (int)serverGame["rounds"][0][game.IsPlayer1 ? "player1Score" : "player2Score"]);

			run.Run(1f);
			GameRun.Top<GameOverController>().Close();
			run.RunUntil(() => GameRun.Top<StatsController>() != null || GameRun.Top<LevelUpController>() != null);
			if (GameRun.Top<LevelUpController>() != null)
			{
				run.Run(1f);
				GameRun.Top<LevelUpController>().OnContinuePressed();
				run.RunUntil(() => GameRun.Top<StatsController>() != null);
			}
			StatsController stats = GameRun.Top<StatsController>();
			StatsTableViewController table = stats.GetComponentInChildren<StatsTableViewController>();
			Assert.Contains(later.Word, table.allFoundMoves.Select(m => m.Word));
			Assert.Equal(words.Count, GameResultData.Instance.allWords.Count);
			Assert.Equal(play.board.tiles.Select(c => play.board.TileLetterAt(c)), BoardMiniController.tileArray.Select(t => t.label_Letter.text));
			// The best word found: its achievement is reported.
			run.RunUntil(() => run.Server.State.UserById(UserMethods.Player.userId)["_achievements"]?["ULTIMATE:1"]?["completed"]?.Value<bool>() == true);
			run.Run(1f);

			stats.SelectAllWords();
			Unlock(run, stats);
			Assert.True(UserMethods.HasInventory(GameFeature.AllWords));
			stats.OnReplayPressed();
			run.RunUntil(() => GameRun.Top<ReplayController>() != null);
			run.Run(1f);
			ReplayController replay = GameRun.Top<ReplayController>();
			Assert.False(replay.timeController.isTimeRunning);
			Unlock(run, replay);
			Assert.True(replay.timeController.isTimeRunning);
			run.Run(10f);
			Assert.Equal(early.ToString(), replay.playerScoreText.text);
			Assert.Contains(replay.opponentScoreText.text, ScoresBy(replay.round.OpponentMoves, play.board, 9800, 10200));
			run.RunUntil(() => !replay.timeController.isTimeRunning, 120f);
			Assert.Equal(score.ToString(), replay.playerScoreText.text);
			Assert.Equal(replay.round.OpponentScore.ToString(), replay.opponentScoreText.text);
			// Back on the statistics the achievement is shown (on the way in, the view was still moving).
			run.RunUntil(() => GameRun.Top<AchievementDetailsController>() != null);
			Assert.Equal(GameAchievement.ULTIMATE, GameRun.Top<AchievementDetailsController>().achievements[0].achievement);
		}
	}

	static ClassicGameSummaryController OpenSummary(GameRun run, Spitfire.Game game)
	{
		ClassicGameSummaryController.Open(game);
		run.RunUntil(() => GameRun.Top<ClassicGameSummaryController>() != null);
		run.Run(1f);
		return GameRun.Top<ClassicGameSummaryController>();
	}

	// The open alert's confirm button.
	static void Confirm(GameRun run)
	{
		run.RunUntil(() => AlertViewManagerNew.Instance.IsShowingAlert);
		Object.FindObjectOfType<MessageChoiceAlertView>().Confirm();
		run.Run(1f);
	}

	[Fact]
	public void SummaryResignAsksFirstThenFinishesGameForOpponent()
	{
		using (var run = new GameRun())
		{
			Spitfire.Game game = StartRandomGame(run);
			ClassicGameSummaryController summary = OpenSummary(run, game);
			summary.OnResignClicked();
			run.Run(1f);
			JObject serverGame = run.Server.State.GameById(game.id);
			Assert.Equal(1, (int)serverGame["state"]);
			Confirm(run);
			run.RunUntil(() => (int)serverGame["state"] == 2);
			Assert.Equal(game.Opponent.userId, (long)serverGame["winner"]);
		}
	}

	[Fact]
	public void SummaryRematchInvitesSameOpponentAgain()
	{
		using (var run = new GameRun())
		{
			Spitfire.Game game = StartRandomGame(run);
			OpenSummary(run, game).OnRematchClicked();
			Confirm(run);
			run.RunUntil(() => run.Server.State.Games.Count(g => run.Server.State.IsIn(g, run.Server.State.UserById(game.Opponent.userId))) == 2);
		}
	}

	// A round played to its end from the summary, the words swiped first.
	static void PlayRound(GameRun run, Spitfire.Game game, IEnumerable<GameRoundMove> moves)
	{
		GameController play = PlayFromSummary(run, game);
		foreach (GameRoundMove move in moves)
			Swipe(run, play.boardController, move.Sequence);
		run.RunUntil(() => GameRun.Top<GameOverController>() != null, 200f);
		run.Run(1f);
	}

	static List<GameRoundMove> BoardMoves(Board board)
	{
		var moves = new List<GameRoundMove>();
		new Solver().FindAllWords(board, new List<string>(), moves);
		return moves;
	}

	[Fact]
	public void WrongAndRepeatedWordsAreRefused()
	{
		using (var run = new GameRun())
		{
			GameController play = PlayFromSummary(run, StartRandomGame(run));
			GameRoundMove move = BoardMoves(play.board).First();
			// A path of neighbours that spells no word.
			List<int> wrong = new[] { 0, 1, 2, 3, 7, 6, 5, 4 }.ToList();
			while (play.solver.ContainsWord(play.board, play.board.GetWordWithoutSpecialCharacters(wrong)))
				wrong.RemoveAt(wrong.Count - 1);

			Swipe(run, play.boardController, wrong);
			Swipe(run, play.boardController, move.Sequence);
			Swipe(run, play.boardController, move.Sequence);
			Assert.Equal(1, GameResultData.Instance.numberOfWrongWords);
			Assert.Equal(1, GameResultData.Instance.numberOfRightWords);
			Assert.Equal(play.board.TotalScoreForSequence(move.Sequence), GameResultData.Instance.totalScore);
			// The header shows the score.
			Text title = Object.FindObjectOfType<HeaderController>().transform.Find("Title").GetComponent<Text>();
			Assert.True(title.gameObject.activeInHierarchy);
			Assert.Equal(GameResultData.Instance.totalScore.ToString(), title.text);
		}
	}

	static Spitfire.Game ReadGame(GameRun run, long id)
	{
		Spitfire.Game game = null;
		GameMethods.GetGame(id, (g, e) => game = g);
		run.RunUntil(() => game != null);
		return game;
	}

	// Three rounds against another person, who accepts and plays each round after the player. After each round the meters show
	// the XP and ink gained and badge the best word when it beats the record (the first round's); then the summary waits for the
	// opponent's turn; after the last round the game is finished with its winner and the summary shows every round's scores.
	[Fact]
	public void RoundOverShowsGainsAndRecordsThenTheOpponentsTurnAndAtLastTheWinner()
	{
		using (var run = new GameRun())
		{
			SignUp(run);
			GameServer.State state = run.Server.State;
			JObject bob = state.NewUser("bob", "secret2");
			GameMethods.SendGameInvite((long)bob["userId"], FilePersistantManager.GetCurrentLanguage());
			JObject serverGame = null;
			run.RunUntil(() => (serverGame = state.Games.FirstOrDefault(g => state.IsIn(g, bob))) != null);
			serverGame["state"] = GameServer.State.Running;
			PlayerPrefs.SetInt("developmentGameTime", 5);
			for (int round = 0; round < 3; round++)
			{
				Spitfire.Game game = ReadGame(run, (long)serverGame["id"]);
				GameController play = PlayFromSummary(run, game);
				List<GameRoundMove> moves = BoardMoves(play.board).OrderByDescending(m => play.board.TotalScoreForSequence(m.Sequence)).ToList();
				Swipe(run, play.boardController, (round == 0 ? moves.First() : moves.Last()).Sequence);
				run.RunUntil(() => GameRun.Top<GameOverController>() != null, 20f);
				GameOverStats meters = GameRun.Top<GameOverController>().GetComponentInChildren<GameOverStats>();
				run.Run(7f);
				Assert.Equal("+" + GameResultData.Instance.GetXPGained() + " XP", meters.experienceMeter.currentValueText.text);
				Assert.Equal("+" + GameResultData.Instance.GetInkGained(), meters.inkGanedMeter.currentValueText.text);
				// The one word swiped is right; the empty move at the time out is no try.
				Assert.Equal("100%", meters.accuracyMeter.currentValueText.text);
				Assert.Equal(round == 0, meters.bestWordMeter.levelUpBadge.activeSelf);
				string side = game.IsPlayer1 ? "player1" : "player2", other = game.IsPlayer1 ? "player2" : "player1";
				run.RunUntil(() => (bool)serverGame["rounds"][round][side + "Done"]);

				ClassicGameSummaryController summary = OpenSummary(run, GameMethods.GetGameFromCache(game.id));
				Button playButton = summary.GetComponentInChildren<GameSummaryBottomController>().GetComponentsInChildren<Button>().First(b => b.name == "PlayButton");
				Assert.False(playButton.interactable);
				Assert.Equal("WAITING", playButton.GetComponentInChildren<Text>().text);
				state.Words.PlayRound(game.language, (JObject)serverGame["rounds"][round], other, 0.3);
				GameServer.Games.Advance(state, serverGame);
			}
			Assert.Equal(GameServer.State.Finished, (int)serverGame["state"]);
			bool won = (long)serverGame["winner"] == UserMethods.Player.userId;
			Spitfire.Game finished = ReadGame(run, (long)serverGame["id"]);
			ClassicGameSummaryController end = OpenSummary(run, finished);
			Assert.Equal(won ? "YOU WON!" : "YOU LOST!", NavigationManager.Instance.CurrentView.GetComponent<RuzzleViewController>().HeaderTitle);
			// Each round's scores of both players, and the totals.
			string mine = finished.IsPlayer1 ? "player1" : "player2", theirs = finished.IsPlayer1 ? "player2" : "player1";
			for (int round = 0; round < 3; round++)
			{
				Transform scores = end.transform.Find("Round" + (round + 1) + "/Scores");
				Assert.Equal((string)serverGame["rounds"][round][mine + "Score"], scores.Find("LeftScore").GetComponent<Text>().text);
				Assert.Equal((string)serverGame["rounds"][round][theirs + "Score"], scores.Find("RightScore").GetComponent<Text>().text);
			}
			Assert.Equal((string)serverGame[mine + "Score"], end.transform.Find("MySide").GetComponent<PlayerDataController>().score.text);
			Assert.Equal((string)serverGame[theirs + "Score"], end.transform.Find("OpponentSide").GetComponent<PlayerDataController>().score.text);
		}
	}

	// The level-up view shows the level's feature and reward, which the server credits; back from the statistics that follow
	// is the summary.
	[Fact]
	public void LevelUpFollowsRoundWhoseXpPassesTheLevel()
	{
		using (var run = new GameRun())
		{
			GameController play = PlayFromSummary(run, StartRandomGame(run));
			// Two words every five seconds earn the most experience a round gives.
			var moves = new Queue<GameRoundMove>(BoardMoves(play.board));
			while (play.TimeController.isTimeRunning && moves.Count >= 2)
			{
				Swipe(run, play.boardController, moves.Dequeue().Sequence);
				Swipe(run, play.boardController, moves.Dequeue().Sequence);
				run.Run(4.4f);
			}
			Assert.True(GameResultData.Instance.GetXPGained() > 100);
			run.RunUntil(() => GameRun.Top<GameOverController>() != null, 200f);
			run.Run(2f);
			GameRun.Top<GameOverController>().Close();
			run.RunUntil(() => GameRun.Top<LevelUpController>() != null);
			LevelUpController levelUp = GameRun.Top<LevelUpController>();
			Assert.Equal(2, levelUp.level);
			// The level's feature and its reward of 20 coins, which the server credits.
			Assert.Equal(LocalizationManager.Localize(GameConfigurationMethods.GetFeatureInfoForFeature(GameFeature.StatsPack1).title), levelUp.featureCards[0].title.text);
			Assert.Equal("+20", levelUp.featureCards[1].title.text);
			Assert.Equal(120, run.Server.State.Balance(run.Server.State.UserById(UserMethods.Player.userId), 1));
			run.Run(1f);
			levelUp.OnContinuePressed();
			run.RunUntil(() => GameRun.Top<StatsController>() != null);
			run.Run(1f);
			// Back from the statistics: the summary, past the level up, the result (which would send the round again) and the round.
			NavigationManager.Instance.Pop();
			run.RunUntil(() => GameRun.Top<ClassicGameSummaryController>() != null);
			Assert.False(levelUp.gameObject.activeSelf);
			Assert.False(Object.FindObjectOfType<GameOverController>());
			Assert.False(play.gameObject.activeSelf);
		}
	}

	[Fact]
	public void RoundXpBelowTheLevelsEndKeepsTheLevel()
	{
		using (var run = new GameRun())
		{
			Spitfire.Game game = StartRandomGame(run);
			GameMethods.PlayRound(game, new GameRoundResult { Experience = 60, Moves = new List<GameRoundMove>() }, (r, e) => { });
			Assert.Equal(60, UserMethods.GetCurrentExperience());
			Assert.Equal(1, UserMethods.GetCurrentLevelNumber());
			GameMethods.PlayRound(game, new GameRoundResult { Experience = 50, Moves = new List<GameRoundMove>() }, (r, e) => { });
			Assert.Equal(2, UserMethods.GetCurrentLevelNumber());
		}
	}

	// The widgets whose features fill the two slots (as the shop and the settings leave them) show in the next round and follow
	// it: the word count counts the words found, the ghost score the opponent's moves as the clock passes them; the others stay hidden.
	[Fact]
	public void WidgetsInTheSlotsAreShownInTheNextRoundAndFollowIt()
	{
		using (var run = new GameRun())
		{
			Spitfire.Game game = ReadGame(run, StartRandomGame(run).id);
			// A round that lasts past the opponent's first move.
			Spitfire.GameRound round = game.CurrentRound;
			int seconds = round.OpponentMoves.Min(m => m.TimeOffset) / 1000 + 2;
			PlayerPrefs.SetInt("developmentGameTime", seconds);
			FilePersistantManager.SetWidgetSlot1(GameFeature.WidgetWordCount.ToString());
			FilePersistantManager.SetWidgetSlot2(GameFeature.WidgetGhostScore.ToString());
			BaseWidgetController[] widgets = Object.FindObjectOfType<DashboardController>().GetComponentsInChildren<BaseWidgetController>(true);
			Assert.DoesNotContain(widgets, w => w.gameObject.activeInHierarchy);
			var wordCount = widgets.OfType<WordcountWidgetController>().Single();
			var ghost = widgets.OfType<PeepingtomWidgetController>().Single();

			GameController play = PlayFromSummary(run, game);
			Assert.Equal(new[] { "WordcountWidgetController", "PeepingtomWidgetController" }, widgets.Where(w => w.gameObject.activeInHierarchy).Select(w => w.GetType().Name));
			foreach (GameRoundMove move in BoardMoves(play.board).Take(2))
				Swipe(run, play.boardController, move.Sequence);
			Assert.Equal("2", wordCount.wordcountText.text);
			run.RunUntil(() => GameRun.Top<GameOverController>() != null, 40f);
			// The opponent's moves within the round, give or take a tick.
			Assert.Contains(ghost.wordcountText.text, ScoresBy(round.OpponentMoves, play.board, seconds * 1000 - 100, seconds * 1000 + 100));
			Assert.NotEqual("0", ghost.wordcountText.text);
			Assert.DoesNotContain(widgets, w => w.gameObject.activeInHierarchy);

			// The settings swap the ghost score for the speedometer.
			FilePersistantManager.SetWidgetSlot2(GameFeature.WidgetSpeedometer1.ToString());
			run.Run(1f);
			play = PlayFromSummary(run, GameMethods.GetGameFromCache(game.id));
			Assert.Equal(new[] { "WordcountWidgetController", "SpeedometerWidgetController" }, widgets.Where(w => w.gameObject.activeInHierarchy).Select(w => w.GetType().Name));
			Assert.Equal("0", wordCount.wordcountText.text);
		}
	}

	// The opponent's messages of two days ago wait unread behind the summary's chat badge; the chat shows them on the left
	// under their day's stamp, the player's new message on the right under today's, and reading them clears the count.
	[Fact]
	public void ChatShowsBothSidesUnderDayStampsAndReadingClearsTheUnreadCount()
	{
		using (var run = new GameRun())
		{
			Spitfire.Game game = StartRandomGame(run);
			JObject serverGame = run.Server.State.GameById(game.id);
			long sent = GameServer.State.Now - 2 * 86400000L;
			foreach (string text in new[] { "hi", "ready?" })
				((JArray)serverGame["chatConversation"]["messages"]).Add(new JObject { ["message"] = text, ["sender"] = game.Opponent.userId, ["timeSent"] = sent += 60000, ["read"] = false });
			GameMethods.GetGame(game.id, (g, e) => game = g);
			run.RunUntil(() => game.chatConversation.messages.Count == 2);
			ClassicGameSummaryController summary = OpenSummary(run, game);
			ChatButtonController chatButton = summary.GetComponentInChildren<ChatButtonController>(true);
			GameObject badge = chatButton.transform.Find("m_notificationObject").gameObject;
			Assert.True(badge.activeSelf);
			Assert.Equal("2", chatButton.transform.Find("m_messageNumber").GetComponent<Text>().text);

			summary.OnChatClicked();
			run.RunUntil(() => GameRun.Top<ChatController>() != null);
			run.Run(1f);
			ChatController chat = GameRun.Top<ChatController>();
			chat.ShowKeyboard();
			TouchScreenKeyboard.Submit("good luck");
			run.Run(1f);
			ChatCellController[] cells = chat.tableView.GetComponentsInChildren<ChatCellController>();
			var english = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
			Assert.Equal(new[] { ChatController.CellKind.DayStampCell, ChatController.CellKind.LeftCell, ChatController.CellKind.LeftCell, ChatController.CellKind.DayStampCell, ChatController.CellKind.RightCell },
				cells.Select(c => c.cellKind));
			Assert.Equal(new[] { CommonHelper.TimestampInMilliSecondsToDateTime(sent).ToString("ddd d MMM", english), "hi", "ready?", System.DateTime.Now.ToString("ddd d MMM", english), "good luck" },
				cells.Select(c => c.text.text));
			Assert.Equal(CommonHelper.TimestampInMilliSecondsToDateTime(sent).ToString("HH:mm"), cells[2].time.text);
			run.RunUntil(() => serverGame["chatConversation"]["messages"].Any(m => (string)m["message"] == "good luck"));
			run.RunUntil(() => serverGame["chatConversation"]["messages"].All(m => (bool)m["read"] || (long)m["sender"] != game.Opponent.userId));
			NavigationManager.Instance.Pop();
			run.Run(1f);
			Assert.Same(summary, GameRun.Top<ClassicGameSummaryController>());
			Assert.False(badge.activeSelf);
		}
	}

	// Boosters added before a round take part in it: the time booster lengthens it, the bonus booster turns a plain tile into
	// a word tripler that scores; the round uses them up.
	[Fact]
	public void BoostersLengthenTheNextRoundAndTripleTheWordsOnTheirTile()
	{
		using (var run = new GameRun())
		{
			Spitfire.Game game = StartRandomGame(run);
			PlayerPrefs.SetInt("developmentGameTime", 3);
			GameController.AddBooster(new TimeBooster(20));
			GameController.AddBooster(new BonusBooster());
			GameController play = PlayFromSummary(run, game);
			Assert.InRange(play.TimeController.GetTime(), 22f, 23f);
			var plain = new Board();
			plain.GenerateBoard(game.language, game.CurrentRound.board.bonus, game.CurrentRound.board.board, game.CurrentRound.board.words);
			int[] changed = Enumerable.Range(0, 16).Where(i => plain.bonus[i] != play.board.bonus[i]).ToArray();
			Assert.Single(changed);
			Assert.Equal('W', play.board.bonus[changed[0]]);
			Assert.DoesNotContain(plain.bonus[changed[0]], "DTVW");
			GameRoundMove move = BoardMoves(play.board).First(m => m.Sequence.Contains(changed[0]));
			Swipe(run, play.boardController, move.Sequence);
			int length = plain.LengthScoreForSequence(move.Sequence);
			Assert.Equal(3 * (plain.TotalScoreForSequence(move.Sequence) - length) + length, GameResultData.Instance.totalScore);
			run.RunUntil(() => GameRun.Top<GameOverController>() != null, 30f);
			Assert.Empty(play.boosters);
		}
	}
}
