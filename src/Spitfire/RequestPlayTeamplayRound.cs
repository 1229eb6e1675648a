using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// The round carries the player's result as player1.
    /// </summary>
    [API("team/playRound", description = "Sends the result of a team game round to the server")]
    public class RequestPlayTeamplayRound : Request<TeamResult>
    {
        public GameRound round { get; set; }
        public int xpGained { get; set; }
        public int inkGained { get; set; }
    }
}
