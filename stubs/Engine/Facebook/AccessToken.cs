/*
 * Stand-in for the Facebook SDK's AccessToken: the token of the signed-in local identity.
 */
namespace Facebook.Unity
{
    using System.Collections.Generic;

    public class AccessToken
    {
        internal AccessToken(string tokenString, string userId, IEnumerable<string> permissions)
        {
            this.TokenString = tokenString;
            this.UserId = userId;
            this.Permissions = permissions;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }

        public IEnumerable<string> Permissions { get; private set; }
    }
}
