using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// user.userId names the friend.
    /// </summary>
    [API("user/removeFriend", description = "Removes a user from the player's friends")]
    public class RequestRemoveFriend : Request<RuzzleUser>
    {
        public RuzzleUser user { get; set; }
    }
}
