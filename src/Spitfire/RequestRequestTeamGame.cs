using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// Answers with the offered games.
    /// </summary>
    [API("team/requestTeamGame", description = "Gets the team games the player can choose from")]
    public class RequestRequestTeamGame : Request<TeamResult>
    {
        public int gameLanguage { get; set; }
    }
}
