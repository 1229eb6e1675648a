using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// The bet is paid in chips.
    /// </summary>
    [API("team/acceptTeamGame", description = "Accepts one of the offered team games with a bet")]
    public class RequestAcceptTeamGame : Request<TeamResult>
    {
        public TeamGame game { get; set; }
        public int betAmount { get; set; }
    }
}
