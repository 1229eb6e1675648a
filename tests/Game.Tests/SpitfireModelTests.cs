/*
 * Checks the game-model rules from the side of the signed-in player: who won or resigned, whose
 * round is pending, moves decoded from the server's encoding, levels from experience, and features
 * gated by level. The constructor sets a static player with userId 7 and Dispose clears it, so
 * each test judges games from user 7's side. NewGame builds a three-round game in which the first
 * rounds are done by both players.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Spitfire;
using UnityEngine;
using Xunit;

// The rules the game's jobs rest on in the Spitfire models: who won, whose turn it is, moves kept
// in the server's encoding, levels from experience and features unlocked by level.
// They share the engine's static state (PlayerPrefs, Resources) and UserMethods.Player.
[Collection("Engine")]
public class SpitfireModelTests : EngineTest
{
	public SpitfireModelTests()
	{
		// userId 7 is the player that every side-dependent property compares against.
		UserMethods.Player = new RuzzleSessionUser { userId = 7, userProgress = new UserProgress() };
	}

	public override void Dispose()
	{
		// The player is static, so it is cleared for other tests in the collection.
		UserMethods.Player = null;
		base.Dispose();
	}

	static Spitfire.Game NewGame(long player1, long player2, int state, int score1, int score2, int roundsPlayed)
	{
		Spitfire.Game game = new Spitfire.Game
		{
			id = 11,
			state = state,
			player1User = new RuzzleUser { userId = player1 },
			player2User = new RuzzleUser { userId = player2 },
			player1Score = score1,
			player2Score = score2,
			rounds = new List<GameRound>()
		};
		for (int i = 0; i < 3; i++)
		{
			// Rounds below roundsPlayed are done by both players. For roundsPlayed 1, round 0 is
			// done and rounds 1 and 2 are open.
			game.rounds.Add(new GameRound { round = i, player1Done = i < roundsPlayed, player2Done = i < roundsPlayed });
		}
		// Capped at 2, the last round's index, so a fully played game points at its last round.
		game.round = Math.Min(roundsPlayed, 2);
		// Called after rounds and round are set, because it works from both.
		game.UpdateRounds();
		return game;
	}

	[Fact]
	public void FinishedGameIsWonLostOrDrawnFromThePlayersSide()
	{
		// User 7 is player 2, with 180 against 120, so it won.
		Spitfire.Game asPlayer2 = NewGame(5, 7, GameState.FINISHED, 120, 180, 3);
		Assert.False(asPlayer2.IsPlayer1);
		Assert.Equal(5, asPlayer2.Opponent.userId);
		Assert.Equal(180, asPlayer2.MyScore);
		Assert.True(asPlayer2.DidPlayerWin());
		Assert.False(asPlayer2.DidPlayerLose());
		Assert.False(asPlayer2.IsGameResigned);

		Spitfire.Game asPlayer1 = NewGame(7, 5, GameState.FINISHED, 120, 180, 3);
		Assert.True(asPlayer1.DidPlayerLose());
		Assert.False(asPlayer1.DidPlayerWin());

		Assert.True(NewGame(7, 5, GameState.FINISHED, 150, 150, 3).IsGameDraw());

		Spitfire.Game running = NewGame(7, 5, GameState.RUNNING, 90, 10, 1);
		Assert.Equal(GameState.RUNNING, running.ParsedState);
		Assert.False(running.DidPlayerWin() || running.DidPlayerLose() || running.IsGameDraw());
	}

	[Fact]
	public void ResignedGameIsFinishedEarlyWithThreeHundredToNothing()
	{
		// 300 to 0 after one round means the opponent resigned. User 7 is player 1 and has the
		// 300.
		Spitfire.Game opponentResigned = NewGame(7, 5, GameState.FINISHED, 300, 0, 1);
		Assert.True(opponentResigned.IsGameResigned);
		Assert.True(opponentResigned.DidOpponentResign());
		Assert.True(opponentResigned.DidPlayerWin());

		Spitfire.Game iResigned = NewGame(5, 7, GameState.FINISHED, 300, 0, 0);
		Assert.True(iResigned.IsGameResigned);
		Assert.False(iResigned.DidOpponentResign());
		Assert.Equal(0, iResigned.MyScore);

		// The same score after all three rounds is an ordinary win, not a resignation.
		Assert.False(NewGame(7, 5, GameState.FINISHED, 300, 0, 3).IsGameResigned);
	}

	[Fact]
	public void RoundWaitsForTheOpponentOnceThePlayerIsDone()
	{
		Spitfire.Game game = NewGame(5, 7, GameState.RUNNING, 0, 0, 0);
		GameRound round = game.CurrentRound;
		Assert.Same(game.rounds[0], round);
		Assert.False(round.MeDone);
		Assert.False(round.WaitingForOpponent);

		// User 7 is player 2, so player2Done is the player's own flag.
		round.player2Done = true;
		Assert.True(round.MeDone);
		Assert.True(round.WaitingForOpponent);

		round.player1Done = true;
		Assert.True(round.OpponentDone);
		Assert.False(round.WaitingForOpponent);
	}

	[Fact]
	public void GameStillLookingForARandomOpponentHasThePlayerAsPlayerOne()
	{
		// An opponent id of -1 with no rounds marks a game still waiting for a random opponent.
		Spitfire.Game request = new Spitfire.Game { player2User = new RuzzleUser { userId = -1 } };

		Assert.True(request.IsPlayer1);
		Assert.Equal(-1, request.Opponent.userId);
		Assert.Null(request.CurrentRound);
	}

	[Fact]
	public void MovesEncodedForTheServerDecodeBackToTheSameMoves()
	{
		List<GameRoundMove> moves = new List<GameRoundMove>
		{
			new GameRoundMove { Sequence = new List<int> { 0, 1, 5, 10 }, TimeOffset = 1200 },
			new GameRoundMove { Sequence = new List<int> { 15, 14, 13 }, TimeOffset = 4700 }
		};
		Spitfire.Game game = NewGame(5, 7, GameState.RUNNING, 0, 0, 0);
		GameRound round = game.CurrentRound;
		// User 7 is player 2, so its moves are read from the player2 fields.
		round.player2Moves = GameHelper.EncodeMoves(moves);
		round.player2MoveTimes = GameHelper.EncodeMoveTimes(moves);

		List<GameRoundMove> mine = round.MyMoves;
		Assert.Equal(2, mine.Count);
		Assert.Equal(new[] { 0, 1, 5, 10 }, mine[0].Sequence);
		Assert.IsType<List<int>>(mine[1].Sequence);
		Assert.Equal(new[] { 15, 14, 13 }, mine[1].Sequence);
		Assert.Equal(4700, mine[1].TimeOffset);
		// A second read while the fields are unchanged returns the same decoded list.
		Assert.Same(mine, round.MyMoves);
		Assert.Empty(round.OpponentMoves);

		// New encoded values replace the decoded list on the next read.
		round.player2Moves = GameHelper.EncodeMoves(moves.GetRange(0, 1));
		round.player2MoveTimes = GameHelper.EncodeMoveTimes(moves.GetRange(0, 1));
		Assert.Single(round.MyMoves);
	}

	[Fact]
	public void ExperiencePastTheLevelsMaximumLevelsUp()
	{
		GameConfigurationMethods.Init();
		GameLevelConfiguration level1 = GameConfigurationMethods.GetLevelConfiguration(1);
		GameLevelConfiguration level2 = GameConfigurationMethods.GetLevelConfiguration(2);
		Assert.Equal(level1.maximumExperience, level2.minimumExperience);

		UserMethods.Player.userProgress.userExperience = level1.maximumExperience - 10;
		Assert.Equal(1, UserMethods.GetCurrentLevelNumber());
		// Experience sits 10 below level 1's maximum. Gaining 10 reaches the maximum exactly and
		// does not level up; 11 passes it. For a maximum of 500 that is 490+10=500 against 501.
		Assert.False(UserMethods.WillLevelUp(10));
		Assert.True(UserMethods.WillLevelUp(11));

		// The level number comes from userExperienceLevel, not from the experience.
		UserMethods.Player.userProgress.userExperienceLevel = 2;
		Assert.Same(level2, UserMethods.GetCurrentLevel());
		Assert.Equal(level2.maximumExperience, UserMethods.GetCurrentLevelUpExperience());
	}

	[Fact]
	public void FeatureUnlocksAtTheLevelThatBringsIt()
	{
		GameConfigurationMethods.Init();
		int teamPlayLevel = GameConfigurationMethods.GetLevelForFeature(GameFeature.TeamPlay);
		Assert.True(teamPlayLevel > 1);
		Assert.True(GameConfigurationMethods.IsFeatureReleased(GameFeature.TeamPlay));

		// One level below the feature's level, it is unavailable.
		UserMethods.Player.userProgress.userExperienceLevel = teamPlayLevel - 1;
		Assert.False(GameConfigurationMethods.IsFeatureAvailable(GameFeature.TeamPlay));
		Assert.False(TeamplayHelper.IsTeamPlayUnlocked());

		UserMethods.Player.userProgress.userExperienceLevel = teamPlayLevel;
		Assert.True(GameConfigurationMethods.IsFeatureAvailable(GameFeature.TeamPlay));
		Assert.True(GameConfigurationMethods.IsFeatureUnlocked(GameFeature.TeamPlay));
		Assert.True(TeamplayHelper.IsTeamPlayUnlocked());

		// An unreleased feature still has a level and a definition.
		Assert.False(GameConfigurationMethods.IsFeatureReleased(GameFeature.RuzzleCoinStack1));
		Assert.Equal(1, GameConfigurationMethods.GetLevelForFeature(GameFeature.RuzzleCoinStack1));
		Assert.Equal("RuzzleCoinStack1", GameConfigurationMethods.GetFeatureDefinitionForFeature(GameFeature.RuzzleCoinStack1).name);
	}
}
