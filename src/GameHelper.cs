using System;
using System.Collections.Generic;
using UnityEngine;
using Spitfire;

public class GameHelper
{
	public static string GetWordComment(int score)
	{
		// At 15 points or more the comment is "Awesome!!", at 5 or more "Good!", and below 5 it is
		// empty.
		if (score >= 15)
		{
			return LocalizationManager.Localize("Awesome!!").ToUpper();
		}
		if (score >= 5)
		{
			return LocalizationManager.Localize("Good!").ToUpper();
		}
		return string.Empty;
	}

	/// <summary>
	/// Words of 5 letters or more earn 5 points per letter from the fifth on, capped at 25 for 9
	/// letters or more. For example 7 letters gives 15.
	/// </summary>
	public static int GetExtraPointsLongWords(int wordLenght)
	{
		if (wordLenght < 5)
		{
			return 0;
		}
		if (wordLenght == 5)
		{
			return 5;
		}
		if (wordLenght == 6)
		{
			return 10;
		}
		if (wordLenght == 7)
		{
			return 15;
		}
		if (wordLenght == 8)
		{
			return 20;
		}
		return 25;
	}

	/// <summary>
	/// Uses the same 5 and 15 thresholds as GetWordComment, giving levels 1 to 3.
	/// </summary>
	public static int GetSoundScore(int score)
	{
		if (score >= 15)
		{
			return 3;
		}
		if (score >= 5)
		{
			return 2;
		}
		return 1;
	}

	/// <summary>
	/// Every language ships its word list in version 1.
	/// </summary>
	public static int GetDictionaryVersionForLanguage(int language)
	{
		return 1;
	}

	/// <summary>
	/// Moves as the server stores them: each move's tile ids (0 to 15) joined by ',', the moves
	/// joined by ';', e.g. "0,1,5;3,2,6,7".
	/// </summary>
	public static string EncodeMoves(IList<GameRoundMove> moves)
	{
		List<string> encoded = new List<string>();
		foreach (GameRoundMove move in moves)
		{
			encoded.Add(string.Join(",", move.Sequence));
		}
		return string.Join(";", encoded);
	}

	/// <summary>
	/// Each move's time offset in milliseconds, in the order of EncodeMoves, joined by ';'.
	/// </summary>
	public static string EncodeMoveTimes(IList<GameRoundMove> moves)
	{
		List<string> encoded = new List<string>();
		foreach (GameRoundMove move in moves)
		{
			encoded.Add(move.TimeOffset.ToString());
		}
		return string.Join(";", encoded);
	}

	/// <summary>
	/// The inverse of EncodeMoves and EncodeMoveTimes; moves without a time get 0. No moves give
	/// an empty list.
	/// </summary>
	public static List<GameRoundMove> DecodeMoves(string moves, string moveTimes)
	{
		List<GameRoundMove> decoded = new List<GameRoundMove>();
		if (string.IsNullOrEmpty(moves))
		{
			return decoded;
		}
		string[] times = string.IsNullOrEmpty(moveTimes) ? new string[0] : moveTimes.Split(';');
		string[] sequences = moves.Split(';');
		for (int i = 0; i < sequences.Length; i++)
		{
			List<int> sequence = new List<int>();
			foreach (string tile in sequences[i].Split(','))
			{
				sequence.Add(int.Parse(tile));
			}
			int timeOffset = 0;
			if (i < times.Length)
			{
				int.TryParse(times[i], out timeOffset);
			}
			decoded.Add(new GameRoundMove { Sequence = sequence, TimeOffset = timeOffset });
		}
		return decoded;
	}

	/// <summary>
	/// Messages of the other players that the player has not read.
	/// </summary>
	public static int GetNumberOfUnreadChatMessages(GameChatConversation chatConversation)
	{
		if (chatConversation == null || chatConversation.messages == null || UserMethods.Player == null)
		{
			return 0;
		}
		int count = 0;
		foreach (GameChatMessage message in chatConversation.messages)
		{
			if (!message.read && message.sender != UserMethods.Player.userId)
			{
				count++;
			}
		}
		return count;
	}
}
