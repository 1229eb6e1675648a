using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// Answers with the player, whose blockedUsers hold the user.
    /// </summary>
    [API("user/blockUser", description = "Blocks a user")]
    public class RequestBlockUser : Request<SessionUser>
    {
        public User user { get; set; }
    }
}
