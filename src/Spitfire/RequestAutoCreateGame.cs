/*
 * Auto-create request returning a Game; AutoCreateGame sends the facebookIds together with a
 * head-to-head game whose id is -1.
 */
using System.Collections.Generic;
using DavinciConnector;

namespace Spitfire
{
    [API("game/ruzzle/autocreateGame", description = "Autocreates a game for a persion that was invited via facebook")]
    public class RequestAutoCreateGame : Request<Game>
    {
        public List<string> facebookIds { get; set; }
        public Game game { get; set; }
    }
}
