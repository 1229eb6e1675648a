using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// Answers with the user, whose teamDetails name the new team.
    /// </summary>
    [API("team/joinTeam", description = "Joins a team")]
    public class RequestJoinTeam : Request<TeamResult>
    {
        public long teamId { get; set; }
    }
}
