using System;
using UnityEngine;

namespace DavinciCommunity.Common
{
    /// <summary>
    /// Reads the word game's data from Resources: the dictionary of a language
    /// (Dictionaries/{language}, one word a line) and the board seeds (Seeds, one number a line).
    /// </summary>
    public class FileReader
    {
        private static BoardConstants.Language? s_dictionaryLanguage;

        /// <summary>
        /// Loads the dictionary of Board.language into the Solver, unless it is loaded already. A
        /// language without a list gets an empty dictionary, which refuses every word.
        /// </summary>
        public void ReadDictionary()
        {
            if (s_dictionaryLanguage == Board.language)
            {
                return;
            }

            TextAsset list = Resources.Load("Dictionaries/" + Board.language, typeof(TextAsset)) as TextAsset;
            if (list == null)
            {
                Debug.LogWarning("No dictionary for " + Board.language);
                Solver.SetDictionary(new string[0]);
            }
            else
            {
                Solver.SetDictionary(ReadLines(list.text));
            }
            s_dictionaryLanguage = Board.language;
        }

        public long[] ReadSeeds()
        {
            TextAsset list = Resources.Load("Seeds", typeof(TextAsset)) as TextAsset;
            return Array.ConvertAll(ReadLines(list.text), long.Parse);
        }

        private static string[] ReadLines(string text)
        {
            return text.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
