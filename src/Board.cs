using System.Collections.Generic;
using System.Text;

/// <summary>
/// The 4x4 board: the tile letters, their points and their bonus markers, in tile order (id = row
/// * 4 + column).
///
/// Scoring a sequence of tiles: each tile gives its letter's points, doubled on a 'D' tile and
/// tripled on a 'T' tile; the sum is doubled for each 'V' tile and tripled for each 'W' tile in the
/// sequence; then the long-word bonus of GameHelper.GetExtraPointsLongWords for the number of
/// tiles is added. Any other bonus marker (' ') changes nothing.
///
/// A board from the server carries its word list, and a word counts on it only if the list has
/// it. A board made from a seed or set by hand has no list (words is null): the dictionary that
/// FileReader loaded judges its words.
/// </summary>
public class Board
{
	public static BoardConstants.Language language;

	public char[] tiles;
	public int[] points;
	public char[] bonus;
	public HashSet<string> words;

	/// <summary>
	/// Letter points A to Z. Every language uses this table until it has its own.
	/// </summary>
	private static readonly int[] s_letterPoints =
	{
	//	A  B  C  D  E  F  G  H  I  J   K  L  M  N  O  P  Q   R  S  T  U  V  W  X  Y  Z
		1, 4, 4, 2, 1, 4, 3, 4, 1, 10, 5, 1, 3, 1, 1, 4, 10, 1, 1, 1, 2, 4, 4, 8, 4, 10
	};

	/// <summary>
	/// How often each letter A to Z is drawn for a board made from a seed: a bag of 98 tiles.
	/// </summary>
	private static readonly int[] s_letterCounts =
	{
	//	A  B  C  D  E   F  G  H  I  J  K  L  M  N  O  P  Q  R  S  T  U  V  W  X  Y  Z
		9, 2, 2, 4, 12, 2, 3, 2, 9, 1, 1, 4, 2, 6, 8, 2, 1, 6, 4, 6, 4, 2, 2, 1, 2, 1
	};

	/// <summary>
	/// The bonus markers a board made from a seed gets, each on a different tile.
	/// </summary>
	private static readonly char[] s_seedBonuses = { 'D', 'T', 'T', 'V', 'V', 'W' };

	/// <summary>
	/// Builds the board the server sent: board holds the 16 letters, bonus the 16 markers and
	/// words every word of the board.
	/// </summary>
	public void GenerateBoard(int language, string bonus, string board, IEnumerable<string> words)
	{
		this.tiles = board.ToUpperInvariant().ToCharArray();
		this.bonus = bonus.ToCharArray();
		this.points = PointsForTiles(this.tiles);
		this.words = new HashSet<string>();
		foreach (string word in words)
		{
			this.words.Add(word.ToUpperInvariant());
		}
	}

	/// <summary>
	/// Draws the 16 letters from the letter bag with a generator started from seed, and, when
	/// withBonus is set, places the bonus markers with a generator started from bonusSeed. The same
	/// seeds always give the same board.
	/// </summary>
	public void GenerateLettersUsingSeed(long seed, bool withBonus, long bonusSeed)
	{
		System.Random random = new System.Random((int)(seed ^ (seed >> 32)));
		List<char> bag = new List<char>();
		for (int i = 0; i < s_letterCounts.Length; i++)
		{
			bag.AddRange(new string((char)('A' + i), s_letterCounts[i]));
		}

		this.tiles = new char[16];
		for (int i = 0; i < 16; i++)
		{
			int drawn = random.Next(bag.Count);
			this.tiles[i] = bag[drawn];
			bag.RemoveAt(drawn);
		}

		this.bonus = new string(' ', 16).ToCharArray();
		if (withBonus)
		{
			System.Random bonusRandom = new System.Random((int)(bonusSeed ^ (bonusSeed >> 32)));
			foreach (char marker in s_seedBonuses)
			{
				int tile;
				do
				{
					tile = bonusRandom.Next(16);
				}
				while (this.bonus[tile] != ' ');
				this.bonus[tile] = marker;
			}
		}

		this.points = PointsForTiles(this.tiles);
		this.words = null;
	}

	private static int[] PointsForTiles(char[] letters)
	{
		int[] result = new int[letters.Length];
		for (int i = 0; i < letters.Length; i++)
		{
			int index = char.ToUpperInvariant(letters[i]) - 'A';
			result[i] = index >= 0 && index < s_letterPoints.Length ? s_letterPoints[index] : 1;
		}
		return result;
	}

	/// <summary>
	/// The text a tile shows for its letter.
	/// </summary>
	public string TileLetterAt(char letter)
	{
		return letter.ToString();
	}

	/// <summary>
	/// The word as the tiles show it.
	/// </summary>
	public string WordForSequence(IList<int> sequence)
	{
		StringBuilder word = new StringBuilder();
		foreach (int tile in sequence)
		{
			word.Append(TileLetterAt(this.tiles[tile]));
		}
		return word.ToString();
	}

	/// <summary>
	/// The word in plain capitals, as the word lists hold it.
	/// </summary>
	public string GetWordWithoutSpecialCharacters(IList<int> sequence)
	{
		StringBuilder word = new StringBuilder();
		foreach (int tile in sequence)
		{
			word.Append(char.ToUpperInvariant(this.tiles[tile]));
		}
		return word.ToString();
	}

	public int TotalScoreForSequence(IList<int> sequence)
	{
		int letterScore = 0;
		int wordFactor = 1;
		foreach (int tile in sequence)
		{
			int letterFactor = 1;
			switch (this.bonus[tile])
			{
			case 'D':
				letterFactor = 2;
				break;
			case 'T':
				letterFactor = 3;
				break;
			case 'V':
				wordFactor *= 2;
				break;
			case 'W':
				wordFactor *= 3;
				break;
			}
			letterScore += this.points[tile] * letterFactor;
		}
		return letterScore * wordFactor + LengthScoreForSequence(sequence);
	}

	public int LengthScoreForSequence(IList<int> sequence)
	{
		return GameHelper.GetExtraPointsLongWords(sequence.Count);
	}
}
