using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// Answers with the player, whose blockedUsers no longer hold the user.
    /// </summary>
    [API("user/unblockUser", description = "Unblocks a user")]
    public class RequestUnblockUser : Request<SessionUser>
    {
        public User user { get; set; }
    }
}
