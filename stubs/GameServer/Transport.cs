// Stands in for the game server's transport: HTTP POST on 127.0.0.1, bodies AES-CBC with the
// shared key and the IV of the payload-session header, errors as 200 with X-DAVINCI-ERROR: True.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// An answer the client reads as a ServerError: {"message", "description"}.
    /// </summary>
    public class ServerError : Exception
    {
        public string Description { get; private set; }

        public ServerError(string message, string description = null) : base(message)
        {
            Description = description ?? message;
        }
    }

    /// <summary>
    /// One call: the decrypted body, the state and the calling user (null before login).
    /// </summary>
    public class Call
    {
        public string Path;
        public JObject Body;
        public State State;
        public JObject User;

        public JObject Me
        {
            get
            {
                if (User == null) throw new ServerError("wrong user", "no session for user " + (long?)Body["userId"]);
                return User;
            }
        }

        public JObject Obj(string name) { return Body[name] as JObject ?? new JObject(); }
        public long Long(string name, long fallback = 0) { var t = Body[name]; return t == null || t.Type == JTokenType.Null ? fallback : t.Value<long>(); }
        public int Int(string name, int fallback = 0) { return (int)Long(name, fallback); }
        public string Str(string name) { var t = Body[name]; return t == null || t.Type == JTokenType.Null ? null : t.ToString(); }
    }

    public class Server : IDisposable
    {
        readonly HttpListener m_listener = new HttpListener();
        readonly Dictionary<string, Func<Call, JToken>> m_routes = new Dictionary<string, Func<Call, JToken>>();
        readonly byte[] m_key;
        Thread m_thread;

        public State State { get; private set; }
        public int Port { get; private set; }
        public IEnumerable<string> Paths { get { return m_routes.Keys; } }

        /// <summary>
        /// resources is the folder with Environment.json and Dictionaries/ (default: Resources beside the program).
        /// </summary>
        public Server(int port, string resources = null)
        {
            resources = resources ?? Path.Combine(AppContext.BaseDirectory, "Resources");
            Port = port;
            m_key = ReadSharedKey(Path.Combine(resources, "Environment.json"));
            State = new State(new Words(Path.Combine(resources, "Dictionaries")));
            string levels = Path.Combine(resources, "GameConfiguration.json");
            if (File.Exists(levels))
            {
                var config = (JArray)JObject.Parse(File.ReadAllText(levels))["levels"];
                State.Levels = config.Select(l => (int)l["minimumExperience"]).ToArray();
                State.LevelRewards = config.Select(l => l["rewards"] as JArray ?? new JArray()).ToArray();
            }
            Users.Register(m_routes);
            Games.Register(m_routes);
            Shop.Register(m_routes);
            Teams.Register(m_routes);
            m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        /// <summary>
        /// The client's key: the "sharedKey" parameter of the Development environment, as hex.
        /// </summary>
        static byte[] ReadSharedKey(string environmentFile)
        {
            JObject env = JObject.Parse(File.ReadAllText(environmentFile));
            string hex = env["parameters"].Children<JObject>()
                .Where(p => (string)p["key"] == "sharedKey")
                .Select(p => (string)p["value"]).FirstOrDefault();
            if (hex == null) throw new InvalidDataException("no sharedKey in " + environmentFile);
            return Convert.FromHexString(hex);
        }

        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Start()
        {
            m_listener.Start();
            m_thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            m_thread.Start();
        }

        public void Dispose()
        {
            if (m_listener.IsListening) m_listener.Stop();
            m_listener.Close();
        }

        void Loop()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = m_listener.GetContext(); }
                catch (Exception) { return; }
                try { Handle(context); }
                catch (Exception e) { Console.Error.WriteLine(e); try { context.Response.Abort(); } catch (Exception) { } }
            }
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            string ivHex = context.Request.Headers["payload-session"];
            if (context.Request.HttpMethod != "POST" || ivHex == null)
            {
                response.StatusCode = 400;
                response.Close();
                return;
            }
            byte[] iv = Convert.FromHexString(ivHex);
            byte[] body;
            using (var ms = new MemoryStream())
            {
                context.Request.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }

            string path = context.Request.Url.AbsolutePath;
            int api = path.IndexOf("/api/", StringComparison.Ordinal);
            path = api >= 0 ? path.Substring(api + 5) : path.TrimStart('/');
            // The client sends game/common/... as game/rumble/...; the routes use the client's own paths.
            string route = path.Replace("/rumble/", "/common/");

            JToken answer;
            bool error = false;
            try
            {
                var call = new Call { Path = route, Body = JObject.Parse(Encoding.UTF8.GetString(Crypt(body, iv, false))) };
                Func<Call, JToken> handler;
                if (!m_routes.TryGetValue(route, out handler)) throw new ServerError("unknown path", "the server does not serve " + path);
                lock (State)
                {
                    call.State = State;
                    call.User = State.SessionUser((long?)call.Body["userId"] ?? 0, (string)call.Body["session"]);
                    answer = Clean(handler(call) ?? new JObject());
                }
            }
            catch (ServerError e)
            {
                error = true;
                answer = new JObject { ["message"] = e.Message, ["description"] = e.Description };
            }
            catch (Exception e)
            {
                // An answer the client can read, so that a request it cannot serve is not retried forever.
                Console.Error.WriteLine(path + ": " + e);
                error = true;
                answer = new JObject { ["message"] = "internal error", ["description"] = e.Message };
            }

            byte[] plain = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
            byte[] encrypted = Crypt(plain, iv, true);
            response.StatusCode = 200;
            if (error) response.AddHeader("X-DAVINCI-ERROR", "True");
            response.ContentType = "application/octet-stream";
            response.ContentLength64 = encrypted.Length;
            response.OutputStream.Write(encrypted, 0, encrypted.Length);
            response.Close();
        }

        byte[] Crypt(byte[] data, byte[] iv, bool encrypt)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = m_key;
                return encrypt ? aes.EncryptCbc(data, iv, PaddingMode.PKCS7) : aes.DecryptCbc(data, iv, PaddingMode.PKCS7);
            }
        }

        /// <summary>
        /// A copy without the server's own fields (names starting with "_").
        /// </summary>
        public static JToken Clean(JToken token)
        {
            JToken copy = token.DeepClone();
            foreach (JProperty p in ((copy as JContainer)?.Descendants() ?? Enumerable.Empty<JToken>()).OfType<JProperty>().Where(p => p.Name.StartsWith("_")).ToList())
            {
                p.Remove();
            }
            return copy;
        }
    }
}
