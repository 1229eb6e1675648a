using System.Collections.Generic;
using System.Linq;
using DavinciConnector;
using Fenlera;
using Newtonsoft.Json.Linq;
using Spitfire;
using UnityEngine;
using Xunit;

/// <summary>
/// Playing a game: the summary, a round on the board, the round's end on the server, statistics,
/// replay and chat, through the scene against the server stand-in.
/// </summary>
[Collection("Engine")]
public class PlayJobTests
{
	// Signs a new user up and asks for a random opponent; the server's player has played its round.
	static Spitfire.Game StartRandomGame(GameRun run)
	{
		run.RunUntil(() => GameRun.Top<LoginViewController>() != null);
		bool signedUp = false;
		UserMethods.RegisterUser("alice", "secret1", "alice@example.com", (SessionUser user, Error error) => signedUp = error == null);
		run.RunUntil(() => signedUp);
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

	[Fact]
	public void RandomGameRoundIsScoredSentAndShownInStatsAndReplay()
	{
		using (var run = new GameRun())
		{
			Spitfire.Game game = StartRandomGame(run);
			GameController play = PlayFromSummary(run, game);
			var words = new List<string>();
			var moves = new List<GameRoundMove>();
			new Solver().FindAllWords(play.board, words, moves);
			GameRoundMove move = moves.OrderByDescending(m => m.Sequence.Count).First();

			Swipe(run, play.boardController, move.Sequence);
			Assert.Equal(1, GameResultData.Instance.numberOfRightWords);
			int score = play.board.TotalScoreForSequence(move.Sequence);
			Assert.Equal(score, GameResultData.Instance.totalScore);

			run.RunUntil(() => GameRun.Top<GameOverController>() != null, 200f);
			JObject serverGame = run.Server.State.GameById(game.id);
			run.RunUntil(() => (bool)serverGame["rounds"][0][game.IsPlayer1 ? "player1Done" : "player2Done"]);
			Assert.Equal(GameResultData.Instance.totalScore, (int)serverGame["rounds"][0][game.IsPlayer1 ? "player1Score" : "player2Score"]);

			run.Run(1f);
			GameRun.Top<GameOverController>().Close();
			run.RunUntil(() => GameRun.Top<StatsController>() != null || GameRun.Top<LevelUpController>() != null);
			if (GameRun.Top<LevelUpController>() != null)
			{
				run.Run(1f);
				GameRun.Top<LevelUpController>().OnContinuePressed();
				run.RunUntil(() => GameRun.Top<StatsController>() != null);
			}
			StatsTableViewController table = GameRun.Top<StatsController>().GetComponentInChildren<StatsTableViewController>();
			Assert.Contains(move.Word, table.allFoundMoves.Select(m => m.Word));
			Assert.Equal(words.Count, GameResultData.Instance.allWords.Count);
			Assert.Equal(play.board.tiles.Select(c => play.board.TileLetterAt(c)), BoardMiniController.tileArray.Select(t => t.label_Letter.text));
			run.Run(1f);
			GameRun.Top<StatsController>().OnReplayPressed();
			run.RunUntil(() => GameRun.Top<ReplayController>() != null);
			ReplayController replay = GameRun.Top<ReplayController>();
			run.Run(125f);
			Assert.Equal(score.ToString(), replay.playerScoreText.text);
			Assert.Equal(replay.round.OpponentScore.ToString(), replay.opponentScoreText.text);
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

	[Fact]
	public void ChatFromSummarySendsMessageAndShowsIt()
	{
		using (var run = new GameRun())
		{
			Spitfire.Game game = StartRandomGame(run);
			OpenSummary(run, game).OnChatClicked();
			run.RunUntil(() => GameRun.Top<ChatController>() != null);
			run.Run(1f);
			ChatController chat = GameRun.Top<ChatController>();
			chat.ShowKeyboard();
			TouchScreenKeyboard.Submit("good luck");
			run.Run(0.5f);
			JObject serverGame = run.Server.State.GameById(game.id);
			run.RunUntil(() => serverGame["chatConversation"]["messages"].Any(m => (string)m["message"] == "good luck"));
			Assert.Equal("good luck", chat.chatConversation.messages.Last().message);
			Assert.Contains(chat.tableView.GetComponentsInChildren<ChatCellController>(), c => c.text.GetComponent<EmojiText>().SourceText == "good luck");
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
		}
	}

	[Fact]
	public void ThreeRoundsFinishTheGameWithItsWinner()
	{
		using (var run = new GameRun())
		{
			Spitfire.Game game = StartRandomGame(run);
			// The development build's round length.
			PlayerPrefs.SetInt("developmentGameTime", 3);
			JObject serverGame = run.Server.State.GameById(game.id);
			for (int round = 0; round < 3; round++)
			{
				PlayRound(run, GameMethods.GetGameFromCache(game.id), new GameRoundMove[0]);
				run.RunUntil(() => (bool)serverGame["rounds"][round][game.IsPlayer1 ? "player1Done" : "player2Done"]);
			}
			Assert.Equal(2, (int)serverGame["state"]);
			Assert.Equal(game.Opponent.userId, (long)serverGame["winner"]);
			run.RunUntil(() => GameMethods.GetAllGameListsFromCache().FinishedGames.Any(g => g.id == game.id && g.DidPlayerLose()));
		}
	}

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
			Assert.Equal(2, GameRun.Top<LevelUpController>().level);
			run.Run(1f);
			GameRun.Top<LevelUpController>().OnContinuePressed();
			run.RunUntil(() => GameRun.Top<StatsController>() != null);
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
}
