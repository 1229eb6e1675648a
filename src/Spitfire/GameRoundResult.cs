/*
 * Carries one played round to GameMethods.PlayRound, which copies these values onto the current
 * GameRound.
 */
using System.Collections.Generic;

namespace Spitfire
{
    public class GameRoundResult
    {
        public long SwipeDistance { get; set; }
        public string LongestWord { get; set; }
        public string BestWord { get; set; }
        public int BestWordScore { get; set; }
        public int Score { get; set; }
        public int Experience { get; set; }
        public int Ink { get; set; }
        /// <summary>
        /// PlayRound stores Moves.Count as wordsInRound and encodes the moves and their times
        /// through GameHelper.
        /// </summary>
        public IList<GameRoundMove> Moves { get; set; }
    }

    public class GameRoundMove
    {
        public IList<int> Sequence { get; set; }
        public int TimeOffset { get; set; }
        public string Word { get; set; }
        public int TotalScore { get; set; }
    }
}
