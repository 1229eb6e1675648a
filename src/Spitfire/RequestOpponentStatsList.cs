using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// game.language and game.type pick the list.
    /// </summary>
    [API("playerstats/opponentstatistics", description = "Reads the player's statistics against each opponent")]
    public class RequestOpponentStatsList : CacheableRequest<OpponentStatsList>
    {
        public Game game { get; set; }
    }
}
