using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// user.userId names the friend.
    /// </summary>
    [API("user/addFriend", description = "Adds a user to the player's friends")]
    public class RequestAddFriend : Request<RuzzleUser>
    {
        public RuzzleUser user { get; set; }
    }
}
