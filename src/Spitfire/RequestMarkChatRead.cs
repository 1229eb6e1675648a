using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// Fire and forget; the answer is empty.
    /// </summary>
    [API("game/common/markChatRead", description = "Marks the chat of a game as read")]
    public class RequestMarkChatRead : Request<Response>
    {
        public Game game { get; set; }
    }
}
