/*
 * Accept-invite request returning a Game, sent with the game's id, language and dictionary
 * version.
 */
using DavinciConnector;

namespace Spitfire
{
    [API("game/common/acceptGame", description = "Accepts a game invite from another player")]
    public class RequestAcceptGame : Request<Game>
    {
        public Game game { get; set; }
    }
}
