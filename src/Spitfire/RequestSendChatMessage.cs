/*
 * Chat request returning a Game; the message goes in game.chatMessage alongside the game id.
 */
using DavinciConnector;

namespace Spitfire
{
    [API("game/common/sendChatMessage", description = "Sends a chat message")]
    public class RequestSendChatMessage : Request<Game>
    {
        public Game game { get; set; }
    }
}
