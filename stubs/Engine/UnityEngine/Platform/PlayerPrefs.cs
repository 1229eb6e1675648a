// Stand-in for UnityEngine.PlayerPrefs: the device's small key-value store. All keys live in one
// JSON file, playerprefs.json, under Application.persistentDataPath; each change is written at
// once. As in Unity, a key read as another type than it was stored with gives the default.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object s_lock = new object();
        static string s_path;
        static JObject s_values;

        public static bool HasKey(string key)
        {
            lock (s_lock)
            {
                return Values.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (s_lock)
            {
                if (Values.Remove(key))
                    Write();
            }
        }

        public static void DeleteAll()
        {
            lock (s_lock)
            {
                Values.RemoveAll();
                Write();
            }
        }

        public static void Save()
        {
            lock (s_lock)
            {
                Write();
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            JValue value = Get(key, JTokenType.Integer);
            return value != null ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, new JValue((long)value));
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            JValue value = Get(key, JTokenType.Float);
            return value != null ? (float)value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, new JValue((double)value));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            // Unity's native store has no null string: a null default comes back as "".
            JValue value = Get(key, JTokenType.String);
            return value != null ? (string)value : defaultValue ?? string.Empty;
        }

        public static void SetString(string key, string value)
        {
            Set(key, new JValue(value ?? string.Empty));
        }

        static JValue Get(string key, JTokenType type)
        {
            lock (s_lock)
            {
                JToken token;
                if (Values.TryGetValue(key, out token) && token.Type == type)
                    return (JValue)token;
                return null;
            }
        }

        static void Set(string key, JValue value)
        {
            lock (s_lock)
            {
                Values[key] = value;
                Write();
            }
        }

        // The store of the current data folder, read from its file the first time it is needed.
        static JObject Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (s_values == null || s_path != path)
                {
                    s_path = path;
                    s_values = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
                }
                return s_values;
            }
        }

        static void Write()
        {
            string temp = s_path + ".tmp";
            File.WriteAllText(temp, Values.ToString(Formatting.Indented));
            File.Move(temp, s_path, true);
        }
    }
}
