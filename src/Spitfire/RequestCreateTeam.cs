using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// Fails with invalid teamname when the name is taken or empty.
    /// </summary>
    [API("team/createTeam", description = "Creates a team with the player as captain")]
    public class RequestCreateTeam : Request<TeamResult>
    {
        public Team team { get; set; }
    }
}
