using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// Answers the statistics of every language and type.
    /// </summary>
    [API("playerstats/readAllPlayerStatistics", description = "Reads every statistic of a user")]
    public class RequestReadAllPlayerStats : Request<UserStatistics>
    {
        public User user { get; set; }
    }
}
