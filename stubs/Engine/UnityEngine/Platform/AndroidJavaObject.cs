// Stand-in for Unity's Java bridge (AndroidJavaObject, AndroidJavaClass): the Android device and
// the game's own Java plug-ins. Each Java member the game calls gets the device's plain answer
// from the table below; any other call returns the default. Calls that act on the device (share,
// notifications, intents, settings) are logged with their arguments. What the device keeps, the
// granted permissions and the push settings, is kept in android-device.json in the data folder.
// A plug-in that answers the game later (permission results, share results) sends its message,
// as UnitySendMessage does, to the named GameObject on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        const string Activity = "com.unity3d.player.UnityPlayer";
        const string Intent = "android.content.Intent";
        const string Locale = "java.util.Locale";
        const string AdClient = "com.google.android.gms.ads.identifier.AdvertisingIdClient";
        const string Storage = "se.meldenix.androidplugin.StoragePathResolver";
        const string Permissions = "se.meldenix.androidplugin.PermissionGranter";
        const string Legacy = "se.meldenix.rumble.util.LegacyDataMigrator";
        const string Utils = "se.meldenix.rumble.util.GeneralUtils";
        const string Push = "se.meldenix.rumble.notifications.google2device.GCMReceiver";
        const string PushManager = "se.meldenix.rumble.notifications.google2device.GCMNotificationManager";
        const string Reminders = "se.meldenix.localnotifications.LocalNotificationHandler";
        const string Phone = "se.meldenix.rumble.phoneCallListener.CustomPhoneStateListener";
        const string Sharing = "se.meldenix.sharing.SharingActivity";
        const string Twitter = "se.meldenix.twitter.TwitterShareActivity";

        // The game objects that receive the plug-ins' messages.
        const string PermissionsObject = "AndroidPermissions";
        const string NotificationsObject = "NotificationManager";
        const string CallsObject = "IncomingCallManager";

        static readonly Dictionary<string, Func<AndroidJavaObject, object[], object>> s_answers = new Dictionary<string, Func<AndroidJavaObject, object[], object>>
        {
            { Activity + ".currentActivity", (o, a) => new AndroidJavaObject("android.app.Activity") },
            { Intent + ".ACTION_SEND", (o, a) => "android.intent.action.SEND" },
            { Intent + ".EXTRA_SUBJECT", (o, a) => "android.intent.extra.SUBJECT" },
            { Intent + ".EXTRA_TITLE", (o, a) => "android.intent.extra.TITLE" },
            { Intent + ".EXTRA_TEXT", (o, a) => "android.intent.extra.TEXT" },
            { Intent + ".setAction", (o, a) => o.Put("action", a[0]) },
            { Intent + ".setType", (o, a) => o.Put("type", a[0]) },
            { Intent + ".putExtra", (o, a) => o.Put((string)a[0], a[1]) },
            { Locale + ".getDefault", (o, a) => new AndroidJavaObject(Locale) },
            { Locale + ".getLanguage", (o, a) => "en" },
            { Locale + ".getCountry", (o, a) => "US" },
            { Utils + ".getAndroidId", (o, a) => DeviceHash("android id").Substring(0, 16) },
            { Utils + ".SaveWallpaper", (o, a) => SaveWallpaper((byte[])a[0]) },
            { AdClient + ".getAdvertisingIdInfo", (o, a) => new AndroidJavaObject(AdClient + "$Info") },
            { AdClient + "$Info.getId", (o, a) => new Guid(DeviceHash("advertising id").Substring(0, 32)).ToString() },
            { Storage + ".getInternalStorageDirectory", (o, a) => Folder("files") },
            { Storage + ".getInternalCacheDirectory", (o, a) => Folder("cache") },
            { Storage + ".getExternalStorageAppDirectory", (o, a) => Folder("external", "files", (string)a[0]) },
            { Storage + ".getExternalStoragePublicDirectory", (o, a) => Folder("external", "public", (string)a[0]) },
            { Storage + ".isExternalStorageWritable", (o, a) => true },
            { Storage + ".isExternalStorageReadable", (o, a) => true },
            { Permissions + ".hasPermissions", (o, a) => JsonConvert.DeserializeObject<string[]>((string)a[0]).All(id => State(id, false)) },
            { Permissions + ".grantPermissions", (o, a) => GrantPermissions((string)a[0]) },
            { Legacy + ".getPreferenceString", (o, a) => a[1] },
            { Legacy + ".getPreferenceBoolean", (o, a) => a[1] },
            { Legacy + ".getPreferenceLong", (o, a) => a[1] },
            { Legacy + ".getPreferenceInt", (o, a) => a[1] },
            { Push + ".isPushEnabled", (o, a) => State("push", true) },
            { Push + ".isPushVibrateEnabled", (o, a) => State("pushVibrate", true) },
            { Push + ".isPushSoundEnabled", (o, a) => State("pushSound", true) },
            { Push + ".setPushEnabled", (o, a) => SetState("push", (bool)a[0]) },
            { Push + ".setPushVibrateEnabled", (o, a) => SetState("pushVibrate", (bool)a[0]) },
            { Push + ".setPushSoundEnabled", (o, a) => SetState("pushSound", (bool)a[0]) },
            { PushManager + ".register", (o, a) => { UnitySendMessage(NotificationsObject, "RegisterPushId", DeviceHash("push id").Substring(0, 32)); return null; } },
            { Reminders + ".scheduleNotification", (o, a) => { lock (s_lock) Reminder().Add(new JObject { ["seconds"] = (int)a[1], ["title"] = (string)a[2], ["body"] = (string)a[3] }); return null; } },
            { Reminders + ".cancelAllNotifications", (o, a) => { lock (s_lock) Reminder().Clear(); return null; } },
            { Phone + ".IsCallState", (o, a) => State("callState", false) },
            { Phone + ".ResetCallState", (o, a) => SetState("callState", false) },
            { Sharing + ".isSMSAvailable", (o, a) => true },
            { Sharing + ".smsShare", (o, a) => ShareDone(a) },
            { Sharing + ".emailShare", (o, a) => ShareDone(a) },
            { Twitter + ".isTwitterAvailable", (o, a) => true },
            { Twitter + ".share", (o, a) => ShareDone(a) },
        };

        static readonly object s_lock = new object();
        static readonly List<Action> s_messages = new List<Action>();
        static JObject s_state;

        static AndroidJavaObject()
        {
            EngineLoop.Frame += DeliverMessages;
            EngineLoop.Resetting += () =>
            {
                lock (s_lock)
                {
                    s_messages.Clear();
                    s_state = null;
                }
            };
        }

        readonly string m_className;
        readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        /// <summary>
        /// The constructor arguments are ignored in this stub, unlike Unity, which passes them to
        /// the constructor of the Java class it creates.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            m_className = className;
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return Answer<ReturnType>(methodName, args);
        }

        public void Call(string methodName, params object[] args)
        {
            Log(methodName, args);
            Answer<object>(methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return Answer<ReturnType>(methodName, args);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Log(methodName, args);
            Answer<object>(methodName, args);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return Answer<FieldType>(fieldName, new object[0]);
        }

        /// <summary>
        /// Dispose releases nothing in this stub; in Unity it frees the reference held to the Java
        /// object.
        /// </summary>
        public void Dispose()
        {
        }

        public override string ToString()
        {
            return m_className + "{" + string.Join(", ", m_values.Select(v => v.Key + "=" + v.Value)) + "}";
        }

        /// <summary>
        /// A member with no entry in the table quietly gives default(T) in this stub, unlike Unity,
        /// which throws an AndroidJavaException when the Java class has no such member.
        /// </summary>
        T Answer<T>(string member, object[] args)
        {
            Func<AndroidJavaObject, object[], object> answer;
            if (s_answers.TryGetValue(m_className + "." + member, out answer))
            {
                object result = answer(this, args);
                if (result is T)
                    return (T)result;
            }
            return default(T);
        }

        void Log(string member, object[] args)
        {
            Debug.Log("Android: " + m_className + "." + member + "(" + string.Join(", ", args.Select(Describe)) + ")");
        }

        static string Describe(object arg)
        {
            if (arg == null)
                return "null";
            if (arg is byte[])
                return "byte[" + ((byte[])arg).Length + "]";
            if (arg is string)
                return "\"" + arg + "\"";
            return arg.ToString();
        }

        // An intent's setters record the value and return the intent, as Java's do.
        AndroidJavaObject Put(string key, object value)
        {
            m_values[key] = value;
            return this;
        }

        static string DeviceHash(string purpose)
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(purpose + ":" + Application.persistentDataPath));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        static string Folder(params string[] names)
        {
            string path = Path.Combine(new[] { Application.persistentDataPath, "android" }.Concat(names.Where(n => n != null)).ToArray());
            Directory.CreateDirectory(path);
            return path;
        }

        // A saved wallpaper goes to the pictures, a new file each time.
        static object SaveWallpaper(byte[] png)
        {
            string pictures = Folder("external", "public", "Pictures");
            File.WriteAllBytes(Path.Combine(pictures, "wallpaper" + (Directory.GetFiles(pictures).Length + 1) + ".png"), png);
            return null;
        }

        // The person answers Android's dialog with Allow: every asked permission is granted.
        static object GrantPermissions(string permissionIdsJson)
        {
            JObject result = new JObject();
            foreach (string id in JsonConvert.DeserializeObject<string[]>(permissionIdsJson))
            {
                SetState(id, true);
                result[id] = true;
            }
            UnitySendMessage(PermissionsObject, "OnPermissionResponse", result.ToString(Formatting.None));
            return null;
        }

        // The share sheet opens and the person completes the share: the plug-in reports "True" to
        // the game object and method given as the last two arguments.
        static object ShareDone(object[] args)
        {
            UnitySendMessage((string)args[args.Length - 2], (string)args[args.Length - 1], "True");
            return null;
        }

        // The local reminders scheduled on the device and not yet cancelled, with their delay in
        // seconds, title and body.
        public static JArray ScheduledReminders
        {
            get { lock (s_lock) return (JArray)Reminder().DeepClone(); }
        }

        static JArray Reminder()
        {
            if (DeviceState["reminders"] == null)
                DeviceState["reminders"] = new JArray();
            return (JArray)DeviceState["reminders"];
        }

        // A phone call rings while the game runs: the game loses focus, the phone listener notes
        // the call and tells the game, and when the call ends the game has focus again.
        public static void IncomingCall()
        {
            Debug.Log("Android: incoming phone call");
            SetState("callState", true);
            EngineLoop.SendApplicationFocus(false);
            EngineLoop.SendApplicationPause(true);
            UnitySendMessage(CallsObject, "CallStateRinging", "");
            lock (s_lock)
                s_messages.Add(() =>
                {
                    EngineLoop.SendApplicationPause(false);
                    EngineLoop.SendApplicationFocus(true);
                });
        }

        static void UnitySendMessage(string objectName, string methodName, string message)
        {
            lock (s_lock)
            {
                s_messages.Add(() =>
                {
                    GameObject target = GameObject.Find(objectName);
                    if (target != null)
                        target.SendMessage(methodName, message);
                });
            }
        }

        static void DeliverMessages()
        {
            Action[] messages;
            lock (s_lock)
            {
                messages = s_messages.ToArray();
                s_messages.Clear();
            }
            foreach (Action message in messages)
                message();
        }

        static bool State(string key, bool defaultValue)
        {
            lock (s_lock)
            {
                JToken value = DeviceState[key];
                return value != null ? (bool)value : defaultValue;
            }
        }

        static object SetState(string key, bool value)
        {
            lock (s_lock)
            {
                DeviceState[key] = value;
                File.WriteAllText(StatePath, DeviceState.ToString());
                return null;
            }
        }

        static string StatePath
        {
            get { return Path.Combine(Application.persistentDataPath, "android-device.json"); }
        }

        static JObject DeviceState
        {
            get
            {
                if (s_state == null)
                    s_state = File.Exists(StatePath) ? JObject.Parse(File.ReadAllText(StatePath)) : new JObject();
                return s_state;
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
