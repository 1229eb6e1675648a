/*
 * Simulates a team member's moves. The move count grows with speed, creativity sets the chance of
 * taking a long word, and accuracy sets the chance of keeping the word whole. The board and game
 * controller hooks do nothing.
 */
using System;
using System.Collections.Generic;
using Spitfire;
using UnityEngine;

public class TeamHelpBooster : IBooster
{
	public void UpdateWithGameController(GameController gameController)
	{
	}

	public void UpdateWithBoard(Board board)
	{
	}

	public int GetBoosterMoveCount()
	{
		int baseMoves = 5;
		int maxMoves = 10;
		double speedFactor = 5.0;
		// The int overload of Random.Range excludes its maximum, so this is -1 or 0.
		int extraMoves = UnityEngine.Random.Range(-1, 1);
		if (this.selectedTeamMember != null && this.selectedTeamMember.memberStatistics != null)
		{
			// A speed of 0.6 gives round(3.0) = 3 extra, so the count is 5 - 1 + 3 or 5 + 0 + 3,
			// that is 7 or 8, capped at 10.
			extraMoves += Mathf.RoundToInt((float)(this.selectedTeamMember.memberStatistics.speed * speedFactor));
		}
		return Mathf.Min(baseMoves + extraMoves, maxMoves);
	}

	public List<GameRoundMove> GetBoosterMovesWithPossibleMoves(List<GameRoundMove> allMoves)
	{
		List<GameRoundMove> shortMoves = new List<GameRoundMove>();
		List<GameRoundMove> longMoves = new List<GameRoundMove>();
		int longWordLength = 6;
		foreach (GameRoundMove gameRoundMove in allMoves)
		{
			if (gameRoundMove.Word.Length >= longWordLength)
			{
				longMoves.Add(gameRoundMove);
			}
			else
			{
				shortMoves.Add(gameRoundMove);
			}
		}
		int boosterMoveCount = this.GetBoosterMoveCount();
		List<GameRoundMove> boosterMoves = new List<GameRoundMove>();
		for (int i = 0; i < boosterMoveCount; i++)
		{
			GameRoundMove move = null;
			// Needs selectedTeamMember and its statistics here, unlike GetBoosterMoveCount; words
			// of 6 letters or more count as long.
			if (longMoves.Count > 0 && (float)this.selectedTeamMember.memberStatistics.creativity > UnityEngine.Random.Range(0f, 1f))
			{
				move = longMoves[UnityEngine.Random.Range(0, longMoves.Count - 1)];
			}
			else
			{
				move = shortMoves[UnityEngine.Random.Range(0, shortMoves.Count - 1)];
			}
			if ((float)this.selectedTeamMember.memberStatistics.accuracy < UnityEngine.Random.Range(0f, 1f))
			{
				// A copy drops the last tile and letter, leaving the source move unchanged.
				GameRoundMove shortenedMove = new GameRoundMove();
				shortenedMove.Sequence = new List<int>(move.Sequence);
				shortenedMove.Sequence.RemoveAt(shortenedMove.Sequence.Count - 1);
				shortenedMove.Word = move.Word.Substring(0, move.Word.Length - 1);
				move = shortenedMove;
			}
			boosterMoves.Add(move);
		}
		return boosterMoves;
	}

	public TeamMember selectedTeamMember;
}
