using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// Answers with the team.
    /// </summary>
    [API("team/readTeam", description = "Reads a team")]
    public class RequestReadTeam : Request<TeamResult>
    {
        public long teamId { get; set; }
    }
}
