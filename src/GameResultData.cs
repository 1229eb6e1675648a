using System.Collections.Generic;
using System.Linq;
using Fenlera;
using Spitfire;
using UniRx;
using UnityEngine;

/// <summary>
/// The round being played or reviewed: its board, the moves found, the counts, the swipe distance
/// and the XP and ink it earns, with the statistics the game-over and stats screens show.
/// </summary>
public class GameResultData : Singleton<GameResultData>
{
	/// <summary>
	/// The distance between the centres of two tiles side by side, in millimetres.
	/// </summary>
	private const float c_tileDistanceMillimetres = 15f;

	public Game game;
	public GameRound currentGameRound;
	public Board board;

	public List<GameRoundMove> listMoves = new List<GameRoundMove>();
	public List<GameRoundMove> listAllMoves = new List<GameRoundMove>();
	public List<string> allWords = new List<string>();

	public int totalScore;
	public int numberOfRightWords;
	public int numberOfWrongWords;
	public long swipeDistance;
	public float longestWordLength;
	public int startXp;

	public ReactiveProperty<int> xpGained = new ReactiveProperty<int>(0);

	public void ResetGameResultData()
	{
		listMoves.Clear();
		listAllMoves.Clear();
		allWords.Clear();
		totalScore = 0;
		numberOfRightWords = 0;
		numberOfWrongWords = 0;
		swipeDistance = 0;
		longestWordLength = 0;
		xpGained.Value = 0;
	}

	public void AddMove(GameRoundMove move)
	{
		listMoves.Add(move);
		longestWordLength = Mathf.Max(longestWordLength, move.Word.Length);
	}

	/// <summary>
	/// A word counts once, whatever path traced it.
	/// </summary>
	public bool HasMove(GameRoundMove move)
	{
		return listMoves.Any(found => found.Word == move.Word);
	}

	/// <summary>
	/// Orders every move of the board from the highest score down.
	/// </summary>
	public void SortAllMoves()
	{
		listAllMoves = listAllMoves.OrderByDescending(move => move.TotalScore).ToList();
	}

	/// <summary>
	/// Adds the straight distance between the two tiles' centres (ids run row by row, 4 a row).
	/// </summary>
	public void AddSwipeDistance(int fromTileId, int toTileId)
	{
		int rows = toTileId / 4 - fromTileId / 4;
		int columns = toTileId % 4 - fromTileId % 4;
		swipeDistance += (long)Mathf.Round(Mathf.Sqrt(rows * rows + columns * columns) * c_tileDistanceMillimetres);
	}

	public void AddXP(int xp)
	{
		xpGained.Value += xp;
	}

	public int GetXPGained()
	{
		return xpGained.Value;
	}

	/// <summary>
	/// The XP gained times the ink multiplier of the tile upgrade the player owns.
	/// </summary>
	public int GetInkGained()
	{
		return (int)(GetXPGained() * CommerceMethods.GetInkMultiplier());
	}

	/// <summary>
	/// The right words in percent of all words tried, rounded; 0 before any try.
	/// </summary>
	public float GetAccuracy()
	{
		int tried = numberOfRightWords + numberOfWrongWords;
		if (tried == 0)
		{
			return 0f;
		}
		return Mathf.Round(100f * numberOfRightWords / tried);
	}

	public float GetPointsForHighestFoundWord()
	{
		GameRoundMove move = GetMoveWithMostPoints();
		return move != null ? move.TotalScore : 0f;
	}

	public float GetLongestPossibleWordLength()
	{
		return allWords.Count > 0 ? allWords.Max(word => word.Length) : 0f;
	}

	/// <summary>
	/// The found move with the highest score, the first found among equals; null when none.
	/// </summary>
	public GameRoundMove GetMoveWithMostPoints()
	{
		GameRoundMove best = null;
		foreach (GameRoundMove move in listMoves)
		{
			if (best == null || move.TotalScore > best.TotalScore)
			{
				best = move;
			}
		}
		return best;
	}

	/// <summary>
	/// The found move with the longest word, the first found among equals; null when none.
	/// </summary>
	public GameRoundMove GetLongestMove()
	{
		GameRoundMove longest = null;
		foreach (GameRoundMove move in listMoves)
		{
			if (longest == null || move.Word.Length > longest.Word.Length)
			{
				longest = move;
			}
		}
		return longest;
	}
}
