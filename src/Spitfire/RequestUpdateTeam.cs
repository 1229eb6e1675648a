using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// Fails with invalid teamname when the name is taken or empty.
    /// </summary>
    [API("team/updateTeam", description = "Updates the name, icon, description or privacy of a team")]
    public class RequestUpdateTeam : Request<TeamResult>
    {
        public Team team { get; set; }
    }
}
