using System.Collections.Generic;
using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// Answers the users in the user list.
    /// </summary>
    [API("user/readUsers", description = "Reads users by their ids")]
    public class RequestReadUsers : Request<UserList>
    {
        public List<string> userIds { get; set; }
    }
}
