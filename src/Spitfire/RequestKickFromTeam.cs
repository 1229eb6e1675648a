/*
 * Request for team/kickFromTeam, answered as a TeamResult.
 */
using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// Answers with the team.
    /// </summary>
    [API("team/kickFromTeam", description = "Removes a member from a team")]
    public class RequestKickFromTeam : Request<TeamResult>
    {
        public long teamId { get; set; }
        /// <summary>
        /// Id of the member to remove from teamId's team.
        /// </summary>
        public long memberId { get; set; }
    }
}
