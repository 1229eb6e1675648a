using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// Answers with the team and its chat.
    /// </summary>
    [API("team/sendChatMessage", description = "Sends a chat message to a team")]
    public class RequestSendTeamChatMessage : Request<TeamResult>
    {
        public long teamId { get; set; }
        public string chatMessage { get; set; }
    }
}
