using System.Collections.Generic;
using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// A gameLanguage of -1 leaves the rankings out.
    /// </summary>
    [API("user/readRuzzleUsersByFacebookIds", description = "return all users that match the given facebook ids, with their rankings")]
    public class RequestRuzzleFacebookUsersById : Request<RuzzleUserList>
    {
        public List<string> facebookIds { get; set; }
        public int gameLanguage { get; set; }
    }
}
