/*
 * Round-result request returning a GameResponse; its API attribute sets persisted, and it carries
 * the round plus its XP and ink.
 */
using DavinciConnector;

namespace Spitfire
{
    [API("game/ruzzle/playRound", description = "Sends the result of a round to the server", persisted = true)]
    public class RequestPlayRound : Request<GameResponse>
    {
        public GameRound round { get; set; }
        public int xpGained { get; set; }
        public int inkGained { get; set; }
    }
}
