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

	/// <summary>
	/// The base is 5 plus -1 or 0, because the int Range excludes its upper bound, plus speed times
	/// 5, capped at 10. For example speed 0.4 gives 5 + 0 + 2 = 7.
	/// </summary>
	public int GetBoosterMoveCount()
	{
		int num = 5;
		int num2 = 10;
		double num3 = 5.0;
		int num4 = UnityEngine.Random.Range(-1, 1);
		if (this.selectedTeamMember != null && this.selectedTeamMember.memberStatistics != null)
		{
			num4 += Mathf.RoundToInt((float)((double)this.selectedTeamMember.memberStatistics.speed * num3));
		}
		return Mathf.Min(num + num4, num2);
	}

	public List<GameRoundMove> GetBoosterMovesWithPossibleMoves(List<GameRoundMove> allMoves)
	{
		List<GameRoundMove> list = new List<GameRoundMove>();
		List<GameRoundMove> list2 = new List<GameRoundMove>();
		int num = 6;
		foreach (GameRoundMove gameRoundMove in allMoves)
		{
			// Words of 6 letters or more form the pool used for creative picks.
			if (gameRoundMove.Word.Length >= num)
			{
				list2.Add(gameRoundMove);
			}
			else
			{
				list.Add(gameRoundMove);
			}
		}
		int boosterMoveCount = this.GetBoosterMoveCount();
		List<GameRoundMove> list3 = new List<GameRoundMove>();
		for (int i = 0; i < boosterMoveCount; i++)
		{
			GameRoundMove gameRoundMove2 = null;
			// Creativity acts as the chance of taking a long word. The int Range excludes its
			// upper bound, so the last entry of either pool is never picked.
			if (list2.Count > 0 && (float)this.selectedTeamMember.memberStatistics.creativity > UnityEngine.Random.Range(0f, 1f))
			{
				gameRoundMove2 = list2[UnityEngine.Random.Range(0, list2.Count - 1)];
			}
			else
			{
				gameRoundMove2 = list[UnityEngine.Random.Range(0, list.Count - 1)];
			}
			// When the accuracy check fails, the move loses its last tile and letter.
			if ((float)this.selectedTeamMember.memberStatistics.accuracy < UnityEngine.Random.Range(0f, 1f))
			{
				GameRoundMove gameRoundMove3 = new GameRoundMove();
				gameRoundMove3.Sequence = new List<int>(gameRoundMove2.Sequence);
				gameRoundMove3.Sequence.RemoveAt(gameRoundMove3.Sequence.Count - 1);
				gameRoundMove3.Word = gameRoundMove2.Word.Substring(0, gameRoundMove2.Word.Length - 1);
				gameRoundMove2 = gameRoundMove3;
			}
			list3.Add(gameRoundMove2);
		}
		return list3;
	}

	public TeamMember selectedTeamMember;
}
