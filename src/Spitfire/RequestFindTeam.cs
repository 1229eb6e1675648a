using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// Answers with the matching teams.
    /// </summary>
    [API("team/findTeam", description = "Finds teams by name")]
    public class RequestFindTeam : Request<TeamResult>
    {
        public string teamName { get; set; }
    }
}
