using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// Answers with the team and its league.
    /// </summary>
    [API("team/claimLeaguePrice", description = "Claims the reward of the last league season")]
    public class RequestClaimTeamLeaguePrice : Request<TeamResult>
    {
        public long teamId { get; set; }
    }
}
