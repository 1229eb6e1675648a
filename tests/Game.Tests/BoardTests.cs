/*
 * Tests Board and Solver without the engine: sequence scoring, word checks against a listed set or
 * the loaded dictionary, seeded generation and FindAllWords. A sequence is a list of tile indexes
 * 0 to 15, counted row by row. Most tests share the 4x4 board laid out below.
 */
using System.Collections.Generic;
using System.Linq;
using DavinciCommunity.Common;
using Spitfire;
using Xunit;

public class BoardTests
{
	// W O R D      . . . .
	// C A S E      T . V .
	// M G I Z      . . . D
	// T E B P      V . W T
	private const string Letters = "WORDCASEMGIZTEBP";
	/// <summary>
	/// Per the sums below, D and T multiply one tile's points by 2 and 3, and V and W multiply the
	/// whole word by 2 and 3.
	/// </summary>
	private const string Bonuses = "    T V    DV WT";

	private static Board TutorialBoard()
	{
		// The points follow the tiles in row order, e.g. Z at index 11 is worth 10.
		return new Board
		{
			tiles = Letters.ToCharArray(),
			points = new[] { 4, 1, 1, 2, 4, 1, 1, 1, 3, 3, 1, 10, 1, 1, 4, 4 },
			bonus = Bonuses.ToCharArray(),
		};
	}

	[Fact]
	public void SequenceScoresLetterBonusesThenWordBonusesThenLength()
	{
		Board board = TutorialBoard();

		// W O R D: 4 + 1 + 1 + 2.
		Assert.Equal(8, board.TotalScoreForSequence(new List<int> { 0, 1, 2, 3 }));
		// S I Z E: S on 'V', Z on 'D': (1 + 1 + 10 * 2 + 1) * 2.
		Assert.Equal(46, board.TotalScoreForSequence(new List<int> { 6, 10, 11, 7 }));
		// B E T: B on 'W', T on 'V': (4 + 1 + 1) * 3 * 2.
		Assert.Equal(36, board.TotalScoreForSequence(new List<int> { 14, 13, 12 }));
		// C A R D S: C on 'T', S on 'V': (4 * 3 + 1 + 1 + 2 + 1) * 2, and 5 for five tiles.
		Assert.Equal(39, board.TotalScoreForSequence(new List<int> { 4, 5, 2, 3, 6 }));
		// The five comes on top of the letters: 34 plus 5 gives 39. WORD scores 8 with no length
		// bonus.
		Assert.Equal(5, board.LengthScoreForSequence(new List<int> { 4, 5, 2, 3, 6 }));
		Assert.Equal("CARDS", board.WordForSequence(new List<int> { 4, 5, 2, 3, 6 }));
	}

	[Fact]
	public void ServerBoardTakesOnlyItsListedWords()
	{
		Board board = new Board();
		board.GenerateBoard((int)BoardConstants.Language.English, Bonuses, Letters, new List<string> { "word", "case" });
		Solver solver = new Solver();

		// Points are derived from the letters alone, matching the hand-built table.
		Assert.Equal(TutorialBoard().points, board.points);
		Assert.True(solver.ContainsWord(board, board.GetWordWithoutSpecialCharacters(new List<int> { 0, 1, 2, 3 })));
		// Tiles 4, 5, 2, 3 spell CARD, which is not in the listed words.
		Assert.False(solver.ContainsWord(board, board.GetWordWithoutSpecialCharacters(new List<int> { 4, 5, 2, 3 })));
	}

	[Fact]
	public void DictionaryFindsAWordAndRefusesAnother()
	{
		// Board.language is static and is set before the dictionary is read.
		Board.language = BoardConstants.Language.English;
		new FileReader().ReadDictionary();
		Solver solver = new Solver();
		Board board = TutorialBoard();

		Assert.True(solver.ContainsWord(board, board.GetWordWithoutSpecialCharacters(new List<int> { 0, 1, 2, 3 })));
		// Tiles 0, 2, 1, 3 spell WROD.
		Assert.False(solver.ContainsWord(board, board.GetWordWithoutSpecialCharacters(new List<int> { 0, 2, 1, 3 })));
		Assert.True(solver.LookUpWordDawg("GAME"));
		// A prefix of a word is not itself accepted.
		Assert.False(solver.LookUpWordDawg("GAM"));
	}

	[Fact]
	public void SameSeedGivesSameBoard()
	{
		long seed = new FileReader().ReadSeeds()[0];
		Board first = new Board();
		Board second = new Board();
		Board other = new Board();

		first.GenerateLettersUsingSeed(seed, true, seed);
		second.GenerateLettersUsingSeed(seed, true, seed);
		other.GenerateLettersUsingSeed(seed + 1, true, seed + 1);

		Assert.Equal(16, first.tiles.Length);
		Assert.Equal(first.tiles, second.tiles);
		Assert.Equal(first.bonus, second.bonus);
		Assert.Equal(first.points, second.points);
		Assert.NotEqual(first.tiles, other.tiles);
		// The six markers are one D, two T, two V and one W.
		Assert.Equal("DTTVVW", new string(first.bonus.Where(marker => marker != ' ').OrderBy(marker => marker).ToArray()));
	}

	[Fact]
	public void FindAllWordsListsEachWordOnceFromTheHighestScore()
	{
		Board board = new Board();
		board.GenerateBoard((int)BoardConstants.Language.English, Bonuses, Letters, new List<string> { "word", "case", "cards", "game", "zebra" });
		// STALE is not on this board, and the expected lists show that FindAllWords replaces the
		// list's contents rather than adding to them.
		List<string> allWords = new List<string> { "STALE" };
		List<GameRoundMove> allMoves = new List<GameRoundMove>();

		new Solver().FindAllWords(board, allWords, allMoves);

		// ZEBRA cannot be traced on this board.
		Assert.Equal(new[] { "CARDS", "CASE", "GAME", "WORD" }, allMoves.Select(move => move.Word).ToArray());
		Assert.Equal(new[] { "CARDS", "CASE", "GAME", "WORD" }, allWords.ToArray());
		// The top move keeps the path traced in the first test.
		Assert.Equal(new List<int> { 4, 5, 2, 3, 6 }, allMoves[0].Sequence);
		Assert.Equal(39, allMoves[0].TotalScore);
	}
}
