/*
 * Create-game request returning a Game; an opponent userId of -1 asks for a random match, any
 * other id invites that user.
 */
using DavinciConnector;

namespace Spitfire
{
    [API("game/common/createGame", description = "Creates a new game, inviting another user or requesting a random user")]
    public class RequestCreateGame : Request<Game>
    {
        public Game game { get; set; }
    }
}
