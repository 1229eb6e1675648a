/*
 * Resign request returning a Game; ResignGame fills in only the id.
 */
using DavinciConnector;

namespace Spitfire
{
    [API("game/common/resignGame", description = "Resigning a active game")]
    public class RequestResignGame : Request<Game>
    {
        public Game game { get; set; }
    }
}
