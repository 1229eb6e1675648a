/*
 * Cacheable request for a user's head-to-head statistics, answered as a UserStatistic.
 */
using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// game.language picks the language.
    /// </summary>
    [API("playerstats/readPlayerStatistics", description = "Reads the head-to-head statistics of a user in a language")]
    public class RequestReadPlayerStats : CacheableRequest<UserStatistic>
    {
        /// <summary>
        /// Names the user whose statistics are read.
        /// </summary>
        public User user { get; set; }
        public Game game { get; set; }
    }
}
