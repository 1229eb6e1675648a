// Stands in for the game server's user calls: accounts, sessions, friends, blocks and search.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class Users
    {
        public static void Register(Dictionary<string, Func<Call, JToken>> routes)
        {
            routes["user/autoRegister"] = AutoRegister;
            routes["user/device"] = Device;
            routes["user/login"] = Login;
            routes["user/loginFacebookUser"] = LoginFacebook;
            routes["user/register"] = RegisterUser;
            routes["user/resetPassword"] = ResetPassword;
            routes["user/updateUser"] = UpdateUser;
            routes["user/updateUsername"] = UpdateUsername;
            routes["user/registerPushId"] = c => { c.Me["deviceToken"] = c.Obj("user")["deviceToken"]; return c.Me.DeepClone(); };
            routes["user/readUsersByFacebookIds"] = c => new JObject { ["user"] = ByFacebookIds(c, false) };
            routes["user/readRuzzleUsersByFacebookIds"] = c => new JObject { ["user"] = ByFacebookIds(c, true), ["users"] = ByFacebookIds(c, true), ["gameLanguage"] = c.Int("gameLanguage") };
            routes["user/readUsers"] = ReadUsers;
            routes["user/blockUser"] = c => Block(c, true);
            routes["user/unblockUser"] = c => Block(c, false);
            routes["user/friendList"] = FriendList;
            routes["user/addFriend"] = c => Friend(c, true);
            routes["user/removeFriend"] = c => Friend(c, false);
            routes["user/findFriend"] = FindFriend;
        }

        /// <summary>
        /// A new session for the user; the answer is the whole player (RuzzleSessionUser).
        /// </summary>
        static JToken SignIn(Call c, JObject user)
        {
            user["session"] = Guid.NewGuid().ToString("N");
            string deviceId = (string)c.Obj("user")["deviceId"];
            if (!string.IsNullOrEmpty(deviceId)) user["deviceId"] = deviceId;
            return user.DeepClone();
        }

        static ServerError Taken(State state, string username)
        {
            var names = new List<string>();
            string stem = new string((username ?? "player").Where(char.IsLetterOrDigit).ToArray());
            for (int n = 1; names.Count < 3; n++)
            {
                string name = stem + (n * 7 + state.Random.Next(7));
                if (state.UserByName(name) == null && !names.Contains(name)) names.Add(name);
            }
            return new ServerError("user already exists", new JArray(names).ToString(Newtonsoft.Json.Formatting.None));
        }

        static JToken AutoRegister(Call c)
        {
            JObject sent = c.Obj("user");
            JObject user = c.State.NewUser("Player" + c.State.NextId(), (string)sent["password"]);
            return SignIn(c, user);
        }

        /// <summary>
        /// The account registered on this device, for the client to log in with.
        /// </summary>
        static JToken Device(Call c)
        {
            string deviceId = (string)c.Obj("user")["deviceId"];
            JObject user = string.IsNullOrEmpty(deviceId) ? null : c.State.Users.FirstOrDefault(u => (string)u["deviceId"] == deviceId && u["_bot"] == null);
            if (user == null) throw new ServerError("entity not found", "no account for device " + deviceId);
            return new JObject { ["userId"] = user["userId"], ["username"] = user["username"], ["password"] = user["password"] };
        }

        static JToken Login(Call c)
        {
            JObject sent = c.Obj("user");
            JObject user = c.State.UserByName((string)sent["username"]);
            if (user == null || user["_bot"] != null) throw new ServerError("unknown username", "no user " + sent["username"]);
            string password = (string)sent["password"], token = (string)sent["facebookAccessToken"];
            bool byToken = string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(token) && token == (string)user["facebookAccessToken"];
            if (!byToken && password != (string)user["password"]) throw new ServerError("wrong password");
            return SignIn(c, user);
        }

        static JToken LoginFacebook(Call c)
        {
            JObject sent = c.Obj("user");
            string facebookId = (string)sent["facebookId"];
            JObject user = string.IsNullOrEmpty(facebookId) ? null : c.State.Users.FirstOrDefault(u => (string)u["facebookId"] == facebookId);
            if (user == null) throw new ServerError("unknown username", "no user with facebook id " + facebookId);
            user["facebookAccessToken"] = sent["facebookAccessToken"];
            return SignIn(c, user);
        }

        static JToken RegisterUser(Call c)
        {
            JObject sent = c.Obj("user");
            string username = ((string)sent["username"] ?? "").Trim(), password = (string)sent["password"];
            if (username.Length == 0 || c.State.UserByName(username) != null) throw Taken(c.State, username);
            if (string.IsNullOrEmpty(password)) throw new ServerError("wrong password", "a password is needed");
            JObject user = c.State.NewUser(username, password);
            user["email"] = sent["email"];
            user["facebookId"] = sent["facebookId"];
            user["facebookAccessToken"] = sent["facebookAccessToken"];
            return SignIn(c, user);
        }

        /// <summary>
        /// There is no mail server here: the reset mail is only logged.
        /// </summary>
        static JToken ResetPassword(Call c)
        {
            string email = (string)c.Obj("user")["email"];
            if (string.IsNullOrWhiteSpace(email)) throw new ServerError("user_has_no_email");
            JObject user = c.State.Users.FirstOrDefault(u => string.Equals((string)u["email"], email.Trim(), StringComparison.OrdinalIgnoreCase));
            if (user == null) throw new ServerError("user_not_found", "no user with e-mail " + email);
            Console.WriteLine("reset password mail to " + email + " for " + user["username"]);
            return new JObject { ["userId"] = user["userId"], ["username"] = user["username"], ["email"] = user["email"] };
        }

        static JToken UpdateUser(Call c)
        {
            JObject me = c.Me, sent = c.Obj("user");
            if (!string.IsNullOrEmpty((string)sent["password"])) me["password"] = sent["password"];
            foreach (string field in new[] { "email", "avatarId", "useFacebookImage" })
            {
                if (sent[field] != null) me[field] = sent[field];
            }
            return me.DeepClone();
        }

        /// <summary>
        /// Only the name changes; a password or e-mail riding along is ignored.
        /// </summary>
        static JToken UpdateUsername(Call c)
        {
            JObject me = c.Me, sent = c.Obj("user");
            string username = ((string)sent["username"] ?? "").Trim();
            JObject other = c.State.UserByName(username);
            if (username.Length == 0 || (other != null && other != me)) throw Taken(c.State, username);
            me["username"] = username;
            if (sent["avatarId"] != null) me["avatarId"] = sent["avatarId"];
            if (sent["useFacebookImage"] != null) me["useFacebookImage"] = sent["useFacebookImage"];
            return me.DeepClone();
        }

        static JArray ByFacebookIds(Call c, bool ruzzle)
        {
            var ids = (c.Body["facebookIds"] as JArray ?? new JArray()).Select(t => (string)t).ToList();
            int language = Math.Max(0, c.Int("gameLanguage", 0));
            var found = c.State.Users.Where(u => u["facebookId"] != null && ids.Contains((string)u["facebookId"]));
            return new JArray(found.Select(u => ruzzle ? c.State.Public(u, language) : Plain(u)));
        }

        static JObject Plain(JObject user)
        {
            return new JObject { ["userId"] = user["userId"], ["username"] = user["username"], ["avatarId"] = user["avatarId"], ["facebookId"] = user["facebookId"], ["useFacebookImage"] = user["useFacebookImage"] };
        }

        static JToken ReadUsers(Call c)
        {
            var ids = (c.Body["userIds"] as JArray ?? new JArray()).Select(t => long.TryParse((string)t, out long id) ? id : 0);
            return new JObject { ["user"] = new JArray(ids.Select(c.State.UserById).Where(u => u != null).Select(Plain)) };
        }

        static JToken Block(Call c, bool block)
        {
            JObject me = c.Me;
            long id = (long?)c.Obj("user")["userId"] ?? 0;
            if (c.State.UserById(id) == null) throw new ServerError("entity not found", "no user " + id);
            var blocked = (JArray)me["blockedUsers"];
            foreach (JToken t in blocked.Where(t => (long)t == id).ToList()) t.Remove();
            if (block) blocked.Add(id);
            return me.DeepClone();
        }

        static JToken FriendList(Call c)
        {
            int language = c.Int("gameLanguage", 0);
            var friends = ((JArray)c.Me["_friends"]).Select(t => c.State.UserById((long)t)).Where(u => u != null);
            return new JObject { ["users"] = new JArray(friends.Select(u => c.State.Public(u, language))), ["gameLanguage"] = language };
        }

        /// <summary>
        /// Friendship goes both ways.
        /// </summary>
        static JToken Friend(Call c, bool add)
        {
            JObject me = c.Me;
            long id = (long?)c.Obj("user")["userId"] ?? 0;
            JObject other = c.State.UserById(id);
            if (other == null || other == me) throw new ServerError("entity not found", "no user " + id);
            foreach (var pair in new[] { (me, other), (other, me) })
            {
                var list = (JArray)pair.Item1["_friends"];
                foreach (JToken t in list.Where(t => (long)t == (long)pair.Item2["userId"]).ToList()) t.Remove();
                if (add) list.Add(pair.Item2["userId"]);
            }
            return c.State.Public(other);
        }

        static JToken FindFriend(Call c)
        {
            JObject user = c.State.UserByName((string)c.Obj("user")["username"]);
            if (user == null) throw new ServerError("unknown username", "no user " + c.Obj("user")["username"]);
            return c.State.Public(user);
        }
    }
}
