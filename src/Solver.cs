using System.Collections.Generic;
using System.Linq;
using Spitfire;

/// <summary>
/// Judges and finds the words of a board: against the board's own word list when it has one, else
/// against the dictionary that FileReader loaded. A word is traced through neighbouring tiles (the
/// eight around a tile), each tile used once.
/// </summary>
public class Solver
{
	/// <summary>
	/// A letter tree: a node per prefix, marked where a whole word ends.
	/// </summary>
	private class WordTree
	{
		public bool isWord;
		public Dictionary<char, WordTree> children = new Dictionary<char, WordTree>();

		public void Add(string word)
		{
			WordTree node = this;
			foreach (char letter in word)
			{
				WordTree child;
				if (!node.children.TryGetValue(letter, out child))
				{
					child = new WordTree();
					node.children.Add(letter, child);
				}
				node = child;
			}
			node.isWord = true;
		}

		public WordTree Find(string prefix)
		{
			WordTree node = this;
			foreach (char letter in prefix)
			{
				if (!node.children.TryGetValue(letter, out node))
				{
					return null;
				}
			}
			return node;
		}
	}

	private static WordTree s_dictionary = new WordTree();

	/// <summary>
	/// Replaces the dictionary with these words (FileReader.ReadDictionary).
	/// </summary>
	public static void SetDictionary(IEnumerable<string> words)
	{
		WordTree dictionary = new WordTree();
		foreach (string word in words)
		{
			dictionary.Add(word.ToUpperInvariant());
		}
		s_dictionary = dictionary;
	}

	public bool LookUpWordDawg(string word)
	{
		WordTree node = s_dictionary.Find(word);
		return node != null && node.isWord;
	}

	public bool ContainsWord(Board board, string word)
	{
		if (board.words != null)
		{
			return board.words.Contains(word);
		}
		return LookUpWordDawg(word);
	}

	/// <summary>
	/// Replaces the contents of allWords with every word on the board and of allMoves with one move
	/// per word, the path scoring most; moves run from the highest score down.
	/// </summary>
	public void FindAllWords(Board board, List<string> allWords, List<GameRoundMove> allMoves)
	{
		WordTree tree = s_dictionary;
		if (board.words != null)
		{
			tree = new WordTree();
			foreach (string word in board.words)
			{
				tree.Add(word);
			}
		}

		Dictionary<string, GameRoundMove> best = new Dictionary<string, GameRoundMove>();
		List<int> path = new List<int>();
		for (int tile = 0; tile < 16; tile++)
		{
			Search(board, tree, tile, path, best);
		}

		allMoves.Clear();
		allMoves.AddRange(best.Values.OrderByDescending(move => move.TotalScore).ThenBy(move => move.Word, System.StringComparer.Ordinal));
		allWords.Clear();
		allWords.AddRange(allMoves.Select(move => move.Word));
	}

	private static void Search(Board board, WordTree node, int tile, List<int> path, Dictionary<string, GameRoundMove> best)
	{
		WordTree next;
		if (!node.children.TryGetValue(char.ToUpperInvariant(board.tiles[tile]), out next))
		{
			return;
		}

		path.Add(tile);
		if (next.isWord)
		{
			string word = board.WordForSequence(path);
			int score = board.TotalScoreForSequence(path);
			GameRoundMove found;
			if (!best.TryGetValue(word, out found) || found.TotalScore < score)
			{
				best[word] = new GameRoundMove { Sequence = new List<int>(path), Word = word, TotalScore = score };
			}
		}

		int row = tile / 4;
		int column = tile % 4;
		for (int r = row - 1; r <= row + 1; r++)
		{
			for (int c = column - 1; c <= column + 1; c++)
			{
				int neighbour = r * 4 + c;
				if (r >= 0 && r < 4 && c >= 0 && c < 4 && !path.Contains(neighbour))
				{
					Search(board, next, neighbour, path, best);
				}
			}
		}
		path.RemoveAt(path.Count - 1);
	}
}
