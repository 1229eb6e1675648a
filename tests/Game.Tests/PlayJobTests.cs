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
	static void Swipe(GameRun run, BoardController board, IList<int> ids)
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
	public void RandomGameRoundIsScoredAndReachesServer()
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
			Assert.Equal(play.board.TotalScoreForSequence(move.Sequence), GameResultData.Instance.totalScore);

			run.RunUntil(() => GameRun.Top<GameOverController>() != null, 200f);
			JObject serverGame = run.Server.State.GameById(game.id);
			run.RunUntil(() => (bool)serverGame["rounds"][0][game.IsPlayer1 ? "player1Done" : "player2Done"]);
			Assert.Equal(GameResultData.Instance.totalScore, (int)serverGame["rounds"][0][game.IsPlayer1 ? "player1Score" : "player2Score"]);
		}
	}
}
