using System.Collections.Generic;
using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// The response holds one list per entry in requests, in the same order, plus the tournament
    /// when includeTournaments is set.
    /// </summary>
    [API("game/common/refreshCache", description = "Gets the gamelists from the server")]
    public class RequestRefreshCache : Request<CacheableGameLists>
    {
        // For each game list you want to refresh, fill in the appropriate type, request and response.
        // The order of the list should be as follows:
        // cacheableGameList[0] -> Requests (RequestListRequests/Responses)
        // cacheableGameList[1] -> Invites  (RequestListInvites/Responses)
        // cacheableGameList[2] -> Active   (RequestListGames/Responses)
        public List<RequestGameList> requests { get; set; }

        public bool includeTournaments { get; set; }
    }
}
