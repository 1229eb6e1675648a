/*
 * Models a head-to-head game and its rounds as the server sends them in JSON, with [JsonIgnore]
 * helpers that give each value from the local player's side. Game decides whether the player is
 * player 1 or player 2 by comparing player2User with UserMethods.Player. UpdateRounds has to run
 * after deserialization so each GameRound gets a link back to its Game; an unlinked round takes
 * the player as player 1. GameRound decodes its encoded move strings on demand and caches the
 * lists, GameBoard carries a round's board data, and the chat classes hold a conversation's
 * messages.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using DavinciConnector;

namespace Spitfire
{
    //=======================================================================================
    // Model for a head-to-head game of three rounds
    public class Game : CachedResponse
    {
        public Game() {}

        public long                id                { get; set; }
        public int                 applicationId     { get; set; }
        public int                 type              { get; set; }
        public int                 language          { get; set; }
        public int                 dictionaryVersion { get; set; }
        public int                 state             { get; set; }
        public int                 round             { get; set; }
        public List<GameRound>     rounds            { get; set; }
        public RuzzleUser          player1User       { get; set; }
        public RuzzleUser          player2User       { get; set; }
        public int                 player1Score      { get; set; }
        public int                 player2Score      { get; set; }
        public long                lastUpdated       { get; set; }
        public GameChatConversation chatConversation { get; set; }
        public string              chatMessage       { get; set; }
        public int                 requestedRanking  { get; set; }

        /// <summary>
        /// The game's id, boxed as a long, is its cache identifier.
        /// </summary>
        [JsonIgnore]
        public override object CacheIdentifier { get { return id; } }

        /// <summary>
        /// The local player is player 2 only when player2User is the logged-in player; a game
        /// still waiting for its opponent (player2User -1) has the player as player 1.
        /// </summary>
        [JsonIgnore]
        public bool IsPlayer1
        {
            // When player2User or the logged-in player is null, the player counts as player 1.
            get { return !(player2User != null && UserMethods.Player != null && player2User.userId == UserMethods.Player.userId); }
        }

        [JsonIgnore]
        public RuzzleUser Me { get { return IsPlayer1 ? player1User : player2User; } }

        [JsonIgnore]
        public RuzzleUser Opponent { get { return IsPlayer1 ? player2User : player1User; } }

        [JsonIgnore]
        public int MyScore { get { return IsPlayer1 ? player1Score : player2Score; } }

        [JsonIgnore]
        public int OpponentScore { get { return IsPlayer1 ? player2Score : player1Score; } }

        [JsonIgnore]
        public GameRound CurrentRound
        {
            // round is used as a 0-based index into rounds; no rounds, or a round number outside
            // the list, gives null instead of throwing.
            get { return rounds != null && round >= 0 && round < rounds.Count ? rounds[round] : null; }
        }

        /// <summary>
        /// FINISHED or RESIGNED as the server sends them; any other state (created, waiting,
        /// running) is RUNNING.
        /// </summary>
        [JsonIgnore]
        public int ParsedState
        {
            get { return state == GameState.FINISHED || state == GameState.RESIGNED ? state : GameState.RUNNING; }
        }

        /// <summary>
        /// A resigned game is finished before its last round was played by both, with 0 points
        /// for the one who resigned and 300 for the other.
        /// </summary>
        [JsonIgnore]
        public bool IsGameResigned
        {
            get
            {
                if (ParsedState == GameState.RUNNING)
                {
                    return false;
                }
                // Only the last round's done flags decide whether the game was played to its end.
                GameRound last = rounds != null && rounds.Count > 0 ? rounds[rounds.Count - 1] : null;
                bool played = last != null && last.player1Done && last.player2Done;
                // Example: a finished game at 0 to 300 whose last round lacks player2Done counts
                // as resigned, while the same score with both sides done on the last round counts
                // as played.
                return !played && ((player1Score == 0 && player2Score == 300) || (player1Score == 300 && player2Score == 0));
            }
        }

        public bool DidPlayerWin()
        {
            // A running game is never won, lost or drawn, even when the scores already differ.
            return ParsedState != GameState.RUNNING && MyScore > OpponentScore;
        }

        public bool DidPlayerLose()
        {
            return ParsedState != GameState.RUNNING && MyScore < OpponentScore;
        }

        public bool IsGameDraw()
        {
            return ParsedState != GameState.RUNNING && MyScore == OpponentScore;
        }

        public bool DidOpponentResign()
        {
            // In a resigned game the side with more points, e.g. 300 against 0, is the one that
            // did not resign.
            return IsGameResigned && MyScore > OpponentScore;
        }

        /// <summary>
        /// Links every round to this game, so a round knows which side is the player's.
        /// </summary>
        public void UpdateRounds()
        {
            // Without rounds there is nothing to link.
            if (rounds == null)
            {
                return;
            }
            foreach (GameRound gameRound in rounds)
            {
                gameRound.Game = this;
                // The game's id replaces any gameId the server sent for the round.
                gameRound.gameId = id;
            }
        }
    }


    //=======================================================================================
    // Model for one round of a game: its board, and each player's moves and score
    public class GameRound
    {
        public GameRound() {}

        public long          gameId            { get; set; }
        public int           round             { get; set; }
        public GameBoard     board             { get; set; }
        public string        player1Moves      { get; set; }
        public string        player2Moves      { get; set; }
        public string        player1MoveTimes  { get; set; }
        public string        player2MoveTimes  { get; set; }
        public bool          player1Done       { get; set; }
        public bool          player2Done       { get; set; }
        public int           player1Score      { get; set; }
        public int           player2Score      { get; set; }
        public long          swipeDistance     { get; set; }
        public int           wordsInRound      { get; set; }
        public string        longestWord       { get; set; }
        public string        bestWord          { get; set; }
        public int           bestWordScore     { get; set; }
        public int           xpGained          { get; set; }
        public int           inkGained         { get; set; }
        public int           languageId        { get; set; }

        /// <summary>
        /// The game this round belongs to; without one (a tournament round) the player is player 1.
        /// </summary>
        [JsonIgnore]
        public Game Game { get; set; }

        /// <summary>
        /// Cached decoded lists, together with the move and time strings each was decoded from.
        /// </summary>
        private List<GameRoundMove> m_player1MoveList;
        private List<GameRoundMove> m_player2MoveList;
        private string m_player1MoveSource;
        private string m_player2MoveSource;

        /// <summary>
        /// Game.IsPlayer1 is read on every call, so a linked round changes side if
        /// UserMethods.Player changes.
        /// </summary>
        private bool IsPlayer1 { get { return Game == null || Game.IsPlayer1; } }

        [JsonIgnore]
        public bool MeDone { get { return IsPlayer1 ? player1Done : player2Done; } }

        [JsonIgnore]
        public bool OpponentDone { get { return IsPlayer1 ? player2Done : player1Done; } }

        /// <summary>
        /// True once the local side has finished the round while the other side has not.
        /// </summary>
        [JsonIgnore]
        public bool WaitingForOpponent { get { return MeDone && !OpponentDone; } }

        [JsonIgnore]
        public int MyScore { get { return IsPlayer1 ? player1Score : player2Score; } }

        [JsonIgnore]
        public int OpponentScore { get { return IsPlayer1 ? player2Score : player1Score; } }

        /// <summary>
        /// Decoded once per encoded value, so the same move objects are returned until the moves
        /// change.
        /// </summary>
        [JsonIgnore]
        public List<GameRoundMove> MyMoves { get { return IsPlayer1 ? Player1MoveList : Player2MoveList; } }

        [JsonIgnore]
        public List<GameRoundMove> OpponentMoves { get { return IsPlayer1 ? Player2MoveList : Player1MoveList; } }

        private List<GameRoundMove> Player1MoveList
        {
            get
            {
                // The cache key joins moves and times with "|", e.g. moves "ab" and times "1" give
                // "ab|1", so a change to either string causes a new decode.
                string source = player1Moves + "|" + player1MoveTimes;
                if (m_player1MoveList == null || m_player1MoveSource != source)
                {
                    // Decoding runs only on the first read or after the source changed; until then
                    // every read returns the same list object, so any change a caller makes to it
                    // is kept.
                    m_player1MoveList = GameHelper.DecodeMoves(player1Moves, player1MoveTimes);
                    m_player1MoveSource = source;
                }
                return m_player1MoveList;
            }
        }

        private List<GameRoundMove> Player2MoveList
        {
            get
            {
                string source = player2Moves + "|" + player2MoveTimes;
                if (m_player2MoveList == null || m_player2MoveSource != source)
                {
                    m_player2MoveList = GameHelper.DecodeMoves(player2Moves, player2MoveTimes);
                    m_player2MoveSource = source;
                }
                return m_player2MoveList;
            }
        }
    }


    //=======================================================================================
    // Model for the board of a round, as Board.GenerateBoard reads it
    public class GameBoard : Response
    {
        public GameBoard() {}

        public string board  { get; set; }
        public string bonus  { get; set; }
        public List<string> words  { get; set; }
    }


    //=======================================================================================
    // Model for the chat of a game or a team
    public class GameChatConversation
    {
        public GameChatConversation() {}

        public List<GameChatMessage> messages { get; set; }
    }

    public class GameChatMessage
    {
        public GameChatMessage() {}

        public string  message   { get; set; }
        public long    sender    { get; set; }
        public long    timeSent  { get; set; }
        public bool    read      { get; set; }
    }
}
