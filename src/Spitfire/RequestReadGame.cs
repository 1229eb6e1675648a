/*
 * Read request returning a Game; GetGame fills in only the game id.
 */
using DavinciConnector;

namespace Spitfire
{
    [API("game/common/readGame", description = "Reads a game from the server")]
    public class RequestReadGame : Request<Game>
    {
        public Game game { get; set; }
    }
}
