using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// A tournamentId of -1 asks the server to enter the current tournament.
    /// </summary>
    [API("tournament/playRound", description = "Sends the result of a tournament round to the server")]
    public class RequestPlayTournamentRound : Request<GameResponse>
    {
        public GameRound round { get; set; }
        public long tournamentId { get; set; }
        public int score { get; set; }
        public int xpGained { get; set; }
        public int inkGained { get; set; }
    }
}
