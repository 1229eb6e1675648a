// Stands in for the game server's boards: 16 letters with bonuses for a language, the words that
// can be traced on them (from the word lists the client ships), and the rounds the server's own
// players play.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Words
    {
        // The client's language numbers (BoardConstants.Language); a list is Dictionaries/<name>.txt.
        static readonly string[] s_languages = { "English", "Swedish", "Norwegian", "French", "German", "Greek", "Italian", "Danish", "Dutch", "BrazilianPortugese", "Russian", "Turkish", "Spanish" };
        // Double and triple letter, double and triple word, as the client places them.
        static readonly char[] s_bonuses = { 'D', 'T', 'T', 'V', 'V', 'W' };
        // The client's letter points A to Z (Board); other letters score 1.
        static readonly int[] s_letterPoints = { 1, 4, 4, 2, 1, 4, 3, 4, 1, 10, 5, 1, 3, 1, 1, 4, 10, 1, 1, 1, 2, 4, 4, 8, 4, 10 };

        class Language
        {
            public HashSet<string> Words = new HashSet<string>();
            public HashSet<string> Prefixes = new HashSet<string>();
            public string Letters = "";
        }

        readonly string m_folder;
        readonly Dictionary<int, Language> m_languages = new Dictionary<int, Language>();
        readonly Random m_random = new Random();

        public Words(string folder)
        {
            m_folder = folder;
        }

        /// <summary>
        /// The language's own list, else the English one. Letters are drawn as often as they occur
        /// in the list.
        /// </summary>
        Language Get(int language)
        {
            Language lang;
            if (m_languages.TryGetValue(language, out lang)) return lang;
            string name = language >= 0 && language < s_languages.Length ? s_languages[language] : "English";
            string file = Path.Combine(m_folder, name + ".txt");
            if (!File.Exists(file)) file = Path.Combine(m_folder, "English.txt");
            lang = new Language();
            var counts = new Dictionary<char, int>();
            foreach (string line in File.ReadLines(file))
            {
                string word = line.Trim().ToUpperInvariant();
                if (word.Length < 2 || word.Length > 16 || !word.All(char.IsLetter)) continue;
                lang.Words.Add(word);
                for (int i = 1; i < word.Length; i++) lang.Prefixes.Add(word.Substring(0, i));
                foreach (char c in word) counts[c] = (counts.TryGetValue(c, out int n) ? n : 0) + 1;
            }
            int most = counts.Values.Max();
            foreach (var pair in counts)
            {
                lang.Letters += new string(pair.Key, Math.Max(1, pair.Value * 100 / most));
            }
            m_languages[language] = lang;
            return lang;
        }

        /// <summary>
        /// A board {board, bonus, words}: the best of a few draws, so it has words to find.
        /// </summary>
        public JObject NewBoard(int language)
        {
            Language lang = Get(language);
            string best = null;
            int bestCount = -1;
            for (int attempt = 0; attempt < 12 && bestCount < 60; attempt++)
            {
                var letters = new char[16];
                for (int i = 0; i < 16; i++) letters[i] = lang.Letters[m_random.Next(lang.Letters.Length)];
                string board = new string(letters);
                int count = Find(language, board).Count;
                if (count > bestCount) { best = board; bestCount = count; }
            }
            char[] bonus = Enumerable.Repeat(' ', 16).ToArray();
            foreach (char b in s_bonuses)
            {
                int at;
                do { at = m_random.Next(16); } while (bonus[at] != ' ');
                bonus[at] = b;
            }
            return new JObject
            {
                ["board"] = best,
                ["bonus"] = new string(bonus),
                ["words"] = new JArray(Find(language, best).Keys.OrderBy(w => w))
            };
        }

        /// <summary>
        /// Every word of the list that can be traced on the board (neighbouring tiles, each tile
        /// once), with one tile sequence for it.
        /// </summary>
        public Dictionary<string, List<int>> Find(int language, string board)
        {
            Language lang = Get(language);
            var found = new Dictionary<string, List<int>>();
            var path = new List<int>();
            for (int start = 0; start < 16; start++) Walk(lang, board, start, "", path, found);
            return found;
        }

        void Walk(Language lang, string board, int tile, string word, List<int> path, Dictionary<string, List<int>> found)
        {
            word += board[tile];
            path.Add(tile);
            if (lang.Words.Contains(word) && !found.ContainsKey(word)) found[word] = new List<int>(path);
            if (lang.Prefixes.Contains(word))
            {
                for (int dr = -1; dr <= 1; dr++)
                    for (int dc = -1; dc <= 1; dc++)
                    {
                        int r = tile / 4 + dr, c = tile % 4 + dc, next = r * 4 + c;
                        if ((dr != 0 || dc != 0) && r >= 0 && r < 4 && c >= 0 && c < 4 && !path.Contains(next))
                            Walk(lang, board, next, word, path, found);
                    }
            }
            path.RemoveAt(path.Count - 1);
        }

        /// <summary>
        /// The client's scoring: letter points times D (2) or T (3), the sum times V (2) or W (3),
        /// plus the long-word points of GameHelper (5 per letter from the fifth, at most 25).
        /// </summary>
        public int Score(JObject board, IList<int> sequence)
        {
            string letters = (string)board["board"], bonus = (string)board["bonus"];
            int sum = 0, factor = 1;
            foreach (int tile in sequence)
            {
                int letter = letters[tile] - 'A';
                int points = letter >= 0 && letter < s_letterPoints.Length ? s_letterPoints[letter] : 1;
                char b = bonus[tile];
                sum += points * (b == 'D' ? 2 : b == 'T' ? 3 : 1);
                factor *= b == 'V' ? 2 : b == 'W' ? 3 : 1;
            }
            int length = sequence.Count;
            return sum * factor + (length < 5 ? 0 : Math.Min(25, (length - 4) * 5));
        }

        /// <summary>
        /// A server player's round on the board: some of its words, spread over the round's two
        /// minutes. Sets the moves, move times, score and done flag of that player ("player1"/"player2").
        /// </summary>
        public void PlayRound(int language, JObject round, string player, double skill)
        {
            JObject board = (JObject)round["board"];
            var moves = Find(language, (string)board["board"])
                .Where(w => m_random.NextDouble() < skill)
                .Select(w => new Move { Word = w.Key, Sequence = w.Value, Score = Score(board, w.Value) })
                .OrderBy(m => m_random.Next()).ToList();
            for (int i = 0; i < moves.Count; i++) moves[i].Time = (i + 1) * 110000 / (moves.Count + 1);
            round[player + "Moves"] = Moves.Encode(moves);
            round[player + "MoveTimes"] = Moves.EncodeTimes(moves);
            round[player + "Score"] = moves.Sum(m => m.Score);
            round[player + "Done"] = true;
            round["_" + player + "Words"] = moves.Count;
            round["_" + player + "Best"] = moves.Count == 0 ? null : moves.OrderByDescending(m => m.Score).First().Word;
        }
    }

    public class Move
    {
        public string Word;
        public List<int> Sequence;
        public int Time;
        public int Score;
    }

    /// <summary>
    /// The moves as the client's GameHelper encodes them.
    /// </summary>
    public static class Moves
    {
        public static string Encode(List<Move> moves)
        {
            return string.Join(";", moves.Select(m => string.Join(",", m.Sequence)));
        }

        public static string EncodeTimes(List<Move> moves)
        {
            return string.Join(";", moves.Select(m => m.Time));
        }
    }
}
