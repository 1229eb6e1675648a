/*
 * Request for team/requestAvailableTeams, answered as a TeamResult.
 */
using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// Answers with the teams.
    /// </summary>
    [API("team/requestAvailableTeams", description = "Gets the teams a player can join")]
    public class RequestRequestAvailableTeams : Request<TeamResult>
    {
        /// <summary>
        /// Game language as an int, as in RequestFriendList and RequestRequestTeamGame.
        /// </summary>
        public int gameLanguage { get; set; }
        public int ranking { get; set; }
    }
}
