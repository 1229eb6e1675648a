using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// Answers with the user, whose teamDetails are then empty.
    /// </summary>
    [API("team/leaveTeam", description = "Leaves a team")]
    public class RequestLeaveTeam : Request<TeamResult>
    {
        public long teamId { get; set; }
    }
}
