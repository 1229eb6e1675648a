/*
 * Request for team/resignCaptain, answered as a TeamResult.
 */
using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// Answers with the team.
    /// </summary>
    [API("team/resignCaptain", description = "Hands the captaincy to another member")]
    public class RequestResignCaptain : Request<TeamResult>
    {
        public long teamId { get; set; }
        /// <summary>
        /// Id of the member who becomes captain of teamId's team.
        /// </summary>
        public long memberId { get; set; }
    }
}
