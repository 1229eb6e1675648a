using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// user.username names the user; unknown names fail with unknown username.
    /// </summary>
    [API("user/findFriend", description = "Finds a user by username")]
    public class RequestFindFriend : Request<RuzzleUser>
    {
        public RuzzleUser user { get; set; }
    }
}
