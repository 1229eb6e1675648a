// Stand-in for the Unity engine's assets and plain components (UnityEngine.Sprite, Texture,
// Texture2D, RenderTexture, Material, Mesh, Camera, Animation, Animator, ParticleSystem, AudioClip,
// Gizmos, Graphics, JsonUtility, Debug, the attributes). Nothing is drawn: each keeps
// its state; a texture keeps its pixels and encodes them as a real PNG.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public sealed class Texture2D : Texture
    {
        Color[] m_pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// Format and mipmap are ignored: the pixels are always kept as Color values.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            base.width = width;
            base.height = height;
            m_pixels = new Color[width * height];
        }

        internal Texture2D() : this(1, 1) { }

        /// <summary>
        /// A point outside the texture is dropped here, while Unity clamps or repeats it according
        /// to the texture's wrap mode.
        /// </summary>
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) m_pixels[y * width + x] = color;
        }

        // Nothing is rendered: the screen reads as black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, Color.black);
        }

        /// <summary>
        /// Empty, because SetPixel writes straight into the pixels that EncodeToPNG reads, so
        /// nothing needs uploading as it does in Unity.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = m_pixels[y * width + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            WriteBigEndian(header, 0, width);
            WriteBigEndian(header, 4, height);
            header[8] = 8; header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", data.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteBigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            var chunk = new byte[8 + data.Length];
            WriteBigEndian(chunk, 0, data.Length);
            for (int i = 0; i < 4; i++) chunk[4 + i] = (byte)type[i];
            data.CopyTo(chunk, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < chunk.Length; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            var tail = new byte[4];
            WriteBigEndian(tail, 0, (int)~crc);
            s.Write(chunk);
            s.Write(tail);
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Depth and format are ignored, and Release frees nothing.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { base.width = width; base.height = height; }
        public void Release() { }
    }

    public sealed class Sprite : Object
    {
        Texture2D m_texture;
        Rect m_rect;

        internal Sprite() { m_texture = new Texture2D(1, 1); m_rect = new Rect(0, 0, 1, 1); }

        public Rect rect { get { return m_rect; } }
        public Texture2D texture { get { return m_texture; } }
    }

    public class Material : Object
    {
        public int renderQueue { get; set; }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        public RenderTexture targetTexture { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public Color backgroundColor { get; set; }

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                    if (camera.enabled && camera.gameObject.tag == "MainCamera") return camera;
                return null;
            }
        }

        // Screen and world are the same plane, one to one.
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public sealed class AnimationState
    {
        internal AnimationClip m_clip;
        internal float m_time;
        internal float m_startedAt = -1f;

        public string name { get; internal set; }

        public float time
        {
            get { return m_startedAt < 0f ? m_time : m_time + Time.time - m_startedAt; }
            set { m_time = value; if (m_startedAt >= 0f) m_startedAt = Time.time; }
        }

        public float length { get { return m_clip != null ? m_clip.length : 0f; } }
        internal bool playing { get { return m_startedAt >= 0f && time < length; } }
    }

    // Plays a clip on the frame clock; nothing moves, but IsPlaying holds for the clip's length.
    public sealed class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

        public AnimationClip clip { get; set; }

        public AnimationState this[string name] { get { return State(name); } }

        AnimationState State(string name)
        {
            AnimationState state;
            if (!m_states.TryGetValue(name, out state))
            {
                state = new AnimationState { name = name };
                m_states[name] = state;
            }
            if (clip != null && clip.name == name) state.m_clip = clip;
            return state;
        }

        public bool Play() { return clip != null && Play(clip.name); }

        /// <summary>
        /// Returns true even for a name with no clip and creates a state for it, while Unity's Play
        /// returns false when it cannot play the animation.
        /// </summary>
        public bool Play(string animation)
        {
            foreach (AnimationState other in m_states.Values) if (other.name != animation) other.m_startedAt = -1f;
            AnimationState state = State(animation);
            if (!state.playing) state.m_startedAt = Time.time;
            return true;
        }

        public bool IsPlaying(string name) { AnimationState state; return m_states.TryGetValue(name, out state) && state.playing; }
        /// <summary>
        /// Does nothing, while Unity's Sample applies the current animation state to the object
        /// once.
        /// </summary>
        public void Sample() { }

        public void Stop()
        {
            foreach (AnimationState state in m_states.Values) { state.m_startedAt = -1f; state.m_time = 0f; }
        }

        public void Rewind() { foreach (AnimationState state in m_states.Values) state.time = 0f; }
        public void Rewind(string name) { State(name).time = 0f; }
    }

    public class Animator : Behaviour
    {
        string m_state;
        /// <summary>
        /// Only the state name is stored; no state is looked up and no transition happens.
        /// </summary>
        public void Play(string stateName) { m_state = stateName; }
    }

    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
            public float lifetime { get; set; }
            public float startLifetime { get; set; }
        }

        public bool playOnAwake { get; set; }
        /// <summary>
        /// No particles ever exist: the count and GetParticles give 0, and Play, Stop and
        /// SetParticles do nothing.
        /// </summary>
        public int particleCount { get { return 0; } }

        public void Play() { }
        public void Stop() { }
        public int GetParticles(Particle[] particles) { return 0; }
        public void SetParticles(Particle[] particles, int size) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Copies nothing; the destination keeps whatever it held.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    // Unity's JsonUtility: public and [SerializeField] fields whose type Unity serializes (primitives,
    // strings, enums, engine structs, [Serializable] classes, arrays and lists of them); no dictionaries.
    public static class JsonUtility
    {
        class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                foreach (FieldInfo f in objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Serializable(f.FieldType))
                        members.Add(f);
                return members;
            }

            static bool Serializable(Type t)
            {
                if (t.IsArray) t = t.GetElementType();
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
                return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType && t.Namespace == "UnityEngine"
                    || !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false);
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }

        static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings { ContractResolver = new UnityFields() };

        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, s_settings); }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        // Every message, as (message, stack trace, type); the platform's log callbacks hang here.
        public static event Action<string, string, LogType> Logged;
        // The Player prints the log; tests may turn it off.
        public static bool writeToConsole = true;

        /// <summary>
        /// Always true here, while in Unity it is true only in the Editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Write(message, LogType.Log, ""); }
        /// <summary>
        /// The context overloads drop the context, which Unity uses to point at the object the
        /// message concerns.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write(message, LogType.Warning, ""); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write(message, LogType.Error, Environment.StackTrace); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? ""); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }

        static void Write(object message, LogType type, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            if (writeToConsole)
            {
                Console.Out.WriteLine(type == LogType.Log ? text : type + ": " + text);
                if (type == LogType.Exception) Console.Out.WriteLine(stackTrace);
            }
            Logged?.Invoke(text, stackTrace, type);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        /// <summary>
        /// The arguments here and in the attributes below are discarded, while Unity's attributes
        /// keep them, for example RangeAttribute's min and max.
        /// </summary>
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { }

    public enum RuntimeInitializeLoadType { AfterSceneLoad = 0, BeforeSceneLoad = 1 }

    // Marks the scene's start: the Player calls each such static method once.
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute() { }
        /// <summary>
        /// The load type is not kept.
        /// </summary>
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { }
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32 }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        /// <summary>
        /// The old name is discarded, unlike in Unity, whose serializer reads data that was saved
        /// under it.
        /// </summary>
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

// The scripts name these namespaces in using directives only; a namespace exists in the library
// only through a type in it.
namespace UnityEngine.SceneManagement
{
    internal static class SceneManager { }
}

namespace UnityEngine.Assertions
{
    internal static class Assert { }
}
