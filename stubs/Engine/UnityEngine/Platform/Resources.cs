// Stand-in for UnityEngine.Resources: the game's assets, read from the Resources folder beside
// the game's assembly (src/Resources, copied there by the build). Load(path) reads the file
// Resources/<path>.<extension>:
// - .txt, .bytes, and any file asked for as a TextAsset: a TextAsset of the file.
// - .json: the object the file describes. "$type" names its class (full name; UnityEngine types
//   may drop the namespace), the other keys set its serialized fields (public, or marked
//   [SerializeField]) by name, as Unity's serializer would; enums by name or number. A string
//   given for a Sprite, Texture or AudioClip field names a blank placeholder.
//     ScriptableObject:  { "$type": "Ruzzle.Environment", "type": "Development", ... }
//     prefab:            { "$type": "GameObject", "name": "EmojisDB",
//                          "components": [ { "$type": "EmojiDB", "emojis": [ ... ] } ],
//                          "children": [ { "$type": "GameObject", "name": "...", ... } ] }
//   A file without "$type" gives an object of the class asked for, else a TextAsset.
//   A prefab's serialized fields that the file leaves empty are filled as the scene's are
//   (SceneBuilder); the prefab itself lies under an inactive object, so it gets no messages
//   until Instantiate copies it.
// A Sprite is art, which is not here: any Sprite asked for is a blank placeholder. A missing
// file, or an asset that is not of the class asked for, gives null. Each asset is loaded once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();
        static GameObject s_prefabs;
        static readonly JsonSerializer s_serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new SerializedFieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new PlaceholderConverter() },
        });

        static Resources()
        {
            EngineLoop.Resetting += () =>
            {
                lock (s_loaded)
                {
                    s_loaded.Clear();
                    s_prefabs = null;
                }
            };
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(Sprite))
                return Placeholder(typeof(Sprite), path);
            string key = path + "|" + (systemTypeInstance == typeof(TextAsset));
            Object asset;
            lock (s_loaded)
            {
                if (!s_loaded.TryGetValue(key, out asset))
                {
                    asset = Read(path, systemTypeInstance);
                    s_loaded[key] = asset;
                }
            }
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        static Object Read(string path, Type type)
        {
            string folder = Path.Combine(Folder, Path.GetDirectoryName(path));
            string name = Path.GetFileName(path);
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, name + ".*").OrderBy(f => f).FirstOrDefault() : null;
            if (file == null)
                return null;
            JObject json = Path.GetExtension(file) == ".json" && type != typeof(TextAsset) ? JObject.Parse(File.ReadAllText(file)) : null;
            if (json == null || (json["$type"] == null && (type == typeof(Object) || type.IsAbstract)))
                return new TextAsset(File.ReadAllBytes(file)) { name = name };
            Object asset = Create(json, type);
            asset.name = name;
            return asset;
        }

        // The Resources folder beside the game's assembly, else beside the running program.
        static string Folder
        {
            get
            {
                Assembly game = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Game");
                string baseFolder = game != null && game.Location != "" ? Path.GetDirectoryName(game.Location) : AppContext.BaseDirectory;
                return Path.Combine(baseFolder, "Resources");
            }
        }

        static Object Create(JObject json, Type type)
        {
            string typeName = (string)json["$type"];
            json.Remove("$type");
            if (typeName != null)
                type = FindType(typeName);
            if (type == typeof(GameObject))
            {
                if (s_prefabs == null)
                {
                    s_prefabs = new GameObject("Resources");
                    s_prefabs.SetActive(false);
                }
                return CreatePrefab(json, s_prefabs.transform);
            }
            ScriptableObject asset = ScriptableObject.CreateInstance(type);
            Populate(json, asset);
            return asset;
        }

        static GameObject CreatePrefab(JObject json, Transform parent)
        {
            GameObject prefab = new GameObject((string)json["name"]);
            prefab.transform.SetParent(parent, false);
            foreach (JObject child in json["children"] ?? new JArray())
                CreatePrefab(child, prefab.transform);
            foreach (JObject component in json["components"] ?? new JArray())
            {
                string typeName = (string)component["$type"];
                component.Remove("$type");
                Populate(component, SceneBuilder.Add(prefab, FindType(typeName)));
            }
            return prefab;
        }

        static void Populate(JObject json, object target)
        {
            using (JsonReader reader = json.CreateReader())
            {
                s_serializer.Populate(reader, target);
            }
        }

        static Type FindType(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(name) ?? assembly.GetType("UnityEngine." + name);
                if (type != null)
                    return type;
            }
            throw new TypeLoadException("Resources: no class " + name);
        }

        static Object Placeholder(Type type, string name)
        {
            Object placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = name;
            return placeholder;
        }

        // The fields Unity's serializer reads and writes (see Serialized), never properties.
        class SerializedFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Serialized.Of(objectType, Serialized.IsEngine(objectType)).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }

        // A name given for an art field (Sprite, Texture, AudioClip) is a blank placeholder of it.
        class PlaceholderConverter : JsonConverter
        {
            public override bool CanWrite
            {
                get { return false; }
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(Sprite) || typeof(Texture).IsAssignableFrom(objectType) || objectType == typeof(AudioClip);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                return token.Type == JTokenType.String ? Placeholder(objectType, (string)token) : existingValue;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }
}
