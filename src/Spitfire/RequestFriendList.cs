using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// The rankings in the answer are those of gameLanguage.
    /// </summary>
    [API("user/friendList", description = "Reads the player's friends")]
    public class RequestFriendList : Request<RuzzleUserList>
    {
        public int gameLanguage { get; set; }
    }
}
