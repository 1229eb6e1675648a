using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// game.language and game.type pick the top list.
    /// </summary>
    [API("playerstats/globalRankings", description = "Reads the global top list")]
    public class RequestGlobalRankings : Request<RankingWrapper>
    {
        public Game game { get; set; }
    }
}
