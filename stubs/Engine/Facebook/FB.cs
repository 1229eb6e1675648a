/*
 * Stand-in for the Facebook SDK's static FB class. No Facebook service is reached: Init succeeds
 * at once; a login signs in the local identity named by the settings FB_USER_ID and FB_USER_NAME
 * (FB_USER_EMAIL optional) and is cancelled when they are unset; Graph calls answer that identity
 * with the friends of the setting FB_FRIENDS, the friends who do not play of FB_INVITABLE_FRIENDS and
 * the senders of requests of FB_APP_REQUESTS (each "id:name,id:name", none when unset) and a blank
 * picture; requests and shares succeed and are logged.
 * Callbacks run before the call returns.
 */
namespace Facebook.Unity
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Facebook.MiniJSON;

    public sealed class FB
    {
        private static int s_nextId = 1;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            // Tokens have no expiry in this stub, so the user stays signed in until LogOut; the
            // Facebook SDK also counts an expired token as signed out.
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static string AppId
        {
            // This stub reads the app id from the setting FB_APP_ID, empty when unset, not from
            // the app's Facebook settings as the SDK does.
            get { return System.Environment.GetEnvironmentVariable("FB_APP_ID") ?? string.Empty; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            Log("Init");
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            Log("ActivateApp");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn("LogInWithReadPermissions", permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn("LogInWithPublishPermissions", permissions, callback);
        }

        public static void LogOut()
        {
            Log("LogOut");
            AccessToken.CurrentAccessToken = null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Log("API " + method + " " + query + (formData != null ? " " + Json.Serialize(formData) : string.Empty));
            Answer(Graph(query, method), callback);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, UnityEngine.WWWForm formData)
        {
            // The form's fields are neither logged nor sent, and the answer is the same as for a
            // query without a form.
            Log("API " + method + " " + query + " with a form");
            Answer(Graph(query, method), callback);
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            // filters, excludeIds and maxRecipients are not read and no friend picker opens: the
            // request goes only to the ids in to, or to no one when to is null.
            List<string> recipients = to != null ? to.ToList() : new List<string>();
            Log("AppRequest \"" + title + "\" \"" + message + "\" to " + string.Join(",", recipients) + " data " + data);
            var answer = new Dictionary<string, object>();
            answer["request"] = NextId();
            answer["to"] = recipients;
            if (callback != null)
            {
                callback(new AppRequestResult(new ResultContainer(Json.Serialize(answer))));
            }
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Log("ShareLink " + contentURL + " \"" + contentTitle + "\" \"" + contentDescription + "\" " + photoURL);
            Shared(callback);
        }

        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
        {
            Log("FeedShare to \"" + toId + "\" " + link + " \"" + linkName + "\" \"" + linkCaption + "\" \"" + linkDescription + "\" " + picture);
            Shared(callback);
        }

        #region stand-in

        private static void LogIn(string call, IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string userId = System.Environment.GetEnvironmentVariable("FB_USER_ID");
            string userName = System.Environment.GetEnvironmentVariable("FB_USER_NAME");
            var answer = new Dictionary<string, object>();
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(userName))
            {
                Log(call + ": no local identity (FB_USER_ID, FB_USER_NAME), cancelled");
                answer["cancelled"] = true;
            }
            else
            {
                var granted = new List<string>();
                if (AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.UserId == userId)
                {
                    granted.AddRange(AccessToken.CurrentAccessToken.Permissions);
                }
                if (permissions != null)
                {
                    granted.AddRange(permissions);
                }
                granted = granted.Distinct().ToList();
                AccessToken.CurrentAccessToken = new AccessToken(Guid.NewGuid().ToString("N"), userId, granted);
                Log(call + ": signed in " + userId + " (" + string.Join(",", granted) + ")");
                answer["user_id"] = userId;
                answer["access_token"] = AccessToken.CurrentAccessToken.TokenString;
                answer["permissions"] = string.Join(",", granted);
            }
            if (callback != null)
            {
                callback(new LoginResult(new ResultContainer(Json.Serialize(answer))));
            }
        }

        private static IGraphResult Graph(string query, HttpMethod method)
        {
            AccessToken token = AccessToken.CurrentAccessToken;
            string path = query.Split('?')[0].Trim('/');
            Dictionary<string, string> parameters = QueryParameters(query);
            string[] parts = path.Split('/');
            // A picture without redirect gets a blank square image even when no one is signed in.
            // Its side is the width parameter, or 50 when that is missing or not a number, and
            // height and type are not read. With redirect=false, which the Graph API answers with
            // the picture's address, this stub gives an error.
            if (parts.Length == 2 && parts[1] == "picture" && !parameters.ContainsKey("redirect"))
            {
                string width;
                int size;
                if (!parameters.TryGetValue("width", out width) || !int.TryParse(width, out size))
                {
                    size = 50;
                }
                return new GraphResult(new ResultContainer(string.Empty), new UnityEngine.Texture2D(size, size));
            }
            if (token == null)
            {
                return GraphError("An active access token must be used to query information about the current user.");
            }
            bool self = parts[0] == "me" || parts[0] == token.UserId;
            var answer = new Dictionary<string, object>();
            // A write to the signed-in user's own node stores nothing here; it only answers a new
            // id.
            if (method != HttpMethod.GET && self)
            {
                answer["id"] = NextId();
            }
            else if (self && parts.Length == 1)
            {
                // Without fields this stub sends id, name, first_name and email, where the Graph
                // API sends only id and name.
                string fields = parameters.ContainsKey("fields") ? parameters["fields"] : "id,name,first_name,email";
                foreach (string field in TopLevelFields(fields))
                {
                    object value = Field(token, field);
                    if (value != null)
                    {
                        answer[field] = value;
                    }
                }
            }
            else if (self && parts.Length == 2 && Edge(parts[1]) != null)
            {
                answer = (Dictionary<string, object>)Edge(parts[1]);
            }
            else
            {
                // Other users, objects and deeper paths get an error here.
                return GraphError("Unsupported " + method.ToString().ToLower() + " request: " + path);
            }
            return new GraphResult(new ResultContainer(Json.Serialize(answer)));
        }

        private static void Answer(IGraphResult answer, FacebookDelegate<IGraphResult> callback)
        {
            if (callback != null)
            {
                callback(answer);
            }
        }

        private static object Field(AccessToken token, string field)
        {
            string name = System.Environment.GetEnvironmentVariable("FB_USER_NAME") ?? string.Empty;
            switch (field)
            {
                case "id": return token.UserId;
                case "name": return name;
                case "first_name": return name.Split(' ')[0];
                case "email": return System.Environment.GetEnvironmentVariable("FB_USER_EMAIL");
                // A nested field gives the whole edge: limits and sub-fields such as
                // friends.limit(10){id,name} are not applied.
                default: return Edge(field);
            }
        }

        /// <summary>
        /// The signed-in identity's friends are those of the setting FB_FRIENDS, its friends who do not
        /// play those of FB_INVITABLE_FRIENDS, and the senders of its requests those of FB_APP_REQUESTS.
        /// </summary>
        private static object Edge(string edge)
        {
            List<object> data;
            switch (edge)
            {
                case "friends":
                    data = People("FB_FRIENDS");
                    break;
                case "invitable_friends":
                    data = People("FB_INVITABLE_FRIENDS");
                    break;
                case "apprequests":
                    data = People("FB_APP_REQUESTS").Select(sender => (object)new Dictionary<string, object> { { "from", sender } }).ToList();
                    break;
                default:
                    return null;
            }
            // The answer holds data only, with none of the paging the Graph API adds to edges.
            var answer = new Dictionary<string, object>();
            answer["data"] = data;
            return answer;
        }

        /// <summary>
        /// The people of a setting "id:name,id:name", each as {id, name}; none when it is unset.
        /// </summary>
        private static List<object> People(string setting)
        {
            return (System.Environment.GetEnvironmentVariable(setting) ?? string.Empty)
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(person => (object)new Dictionary<string, object> { { "id", person.Split(':')[0] }, { "name", person.Substring(person.IndexOf(':') + 1) } })
                .ToList();
        }

        /// <summary>
        /// Splits "id,name,friends.limit(10){id,name}" into its top-level field names.
        /// </summary>
        private static IEnumerable<string> TopLevelFields(string fields)
        {
            int depth = 0;
            int start = 0;
            for (int i = 0; i <= fields.Length; i++)
            {
                char c = i < fields.Length ? fields[i] : ',';
                if (c == '(' || c == '{') depth++;
                else if (c == ')' || c == '}') depth--;
                else if (c == ',' && depth == 0)
                {
                    string field = fields.Substring(start, i - start).Trim();
                    int cut = field.IndexOfAny(new[] { '.', '(', '{' });
                    yield return cut < 0 ? field : field.Substring(0, cut);
                    start = i + 1;
                }
            }
        }

        private static Dictionary<string, string> QueryParameters(string query)
        {
            var parameters = new Dictionary<string, string>();
            int mark = query.IndexOf('?');
            if (mark < 0)
            {
                return parameters;
            }
            foreach (string pair in query.Substring(mark + 1).Split('&'))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                {
                    parameters[Uri.UnescapeDataString(pair.Substring(0, equals))] = Uri.UnescapeDataString(pair.Substring(equals + 1));
                }
            }
            return parameters;
        }

        private static IGraphResult GraphError(string message)
        {
            Log("API error: " + message);
            var error = new Dictionary<string, object>();
            error["message"] = message;
            var answer = new Dictionary<string, object>();
            answer["error"] = error;
            return new GraphResult(new ResultContainer(Json.Serialize(answer)));
        }

        private static void Shared(FacebookDelegate<IShareResult> callback)
        {
            var answer = new Dictionary<string, object>();
            answer["postId"] = NextId();
            if (callback != null)
            {
                callback(new ShareResult(new ResultContainer(Json.Serialize(answer))));
            }
        }

        private static string NextId()
        {
            return (s_nextId++).ToString();
        }

        private static void Log(string message)
        {
            UnityEngine.Debug.Log("[FB] " + message);
        }

        #endregion

        public sealed class Canvas
        {
            /// <summary>
            /// No payment is made here: every payment answers as cancelled by the user.
            /// </summary>
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                Log("Canvas.Pay " + product + " x" + quantity + ": cancelled");
                var answer = new Dictionary<string, object>();
                answer["cancelled"] = true;
                if (callback != null)
                {
                    callback(new PayResult(new ResultContainer(Json.Serialize(answer))));
                }
            }
        }
    }
}
