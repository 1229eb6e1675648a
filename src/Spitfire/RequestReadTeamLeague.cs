using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// Answers with the league, and the archived league while its reward is unclaimed.
    /// </summary>
    [API("team/readLeague", description = "Reads a team league")]
    public class RequestReadTeamLeague : Request<TeamResult>
    {
        public long leagueId { get; set; }
    }
}
