/*
 * Decline request returning a Game, sent with the declined game's id, language and dictionary
 * version.
 */
using DavinciConnector;

namespace Spitfire
{
    [API("game/common/declineGame", description = "Declines a game invite from another player")]
    public class RequestDeclineGame : Request<Game>
    {
        public Game game { get; set; }
    }
}
