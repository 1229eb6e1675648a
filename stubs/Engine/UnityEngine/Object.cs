// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, ScriptableObject): component lists, activation with Unity's messages,
// lookups, Instantiate as a deep clone, Destroy at the end of the frame and destroyed-equals-null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;

        [NonSerialized] int m_id = ++s_nextId;
        [NonSerialized] internal bool m_destroyed;
        string m_name = "";

        public string name
        {
            get { return this is Component c ? c.gameObject.name : m_name; }
            set { if (this is Component c) c.gameObject.name = value; else m_name = value; }
        }

        public int GetInstanceID() { return m_id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public override bool Equals(object o) { return o is Object other ? this == other : o == null && m_destroyed; }
        public override int GetHashCode() { return m_id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        #region Instantiate and Destroy

        public static Object Instantiate(Object original) { return Clone.Copy(original, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone.Copy(original, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone.Copy(original, t => { t.position = position; t.rotation = rotation; });
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        // Destroyed at the end of the frame; until then the object is still there.
        public static void Destroy(Object obj)
        {
            if (obj) EngineLoop.s_destroyQueue.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!obj) return;
            // A ScriptableObject or other plain Object is only marked destroyed, with no OnDisable
            // or OnDestroy call, unlike Unity, which sends both to a ScriptableObject when it is
            // destroyed.
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c) c.DestroyComponent();
            else obj.m_destroyed = true;
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which keeps the target's root object alive
        /// across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        #endregion

        #region Lookups (active objects only, as in Unity)

        public static Object FindObjectOfType(Type type) { return Find(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        // The array's element type is the type asked for, so the caller may cast it.
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = Find(type).ToList();
            Array array = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
            return (Object[])array;
        }

        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

        static IEnumerable<Object> Find(Type type)
        {
            foreach (GameObject go in GameObject.s_all.ToArray())
            {
                if (go.m_destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.m_destroyed) yield return c;
            }
        }

        #endregion
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only constructs the object here, so no Awake or OnEnable runs, unlike Unity, which calls
        /// both on a newly created ScriptableObject.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public sealed class GameObject : Object
    {
        // Every live GameObject in creation order.
        internal static readonly List<GameObject> s_all = new List<GameObject>();

        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            AttachTransform(new Transform());
            s_all.Add(this);
            foreach (Type type in components) AddComponent(type);
        }

        // For clones: the components come from the copy.
        internal GameObject(string name, bool clone) { this.name = name; }

        internal void AttachTransform(Transform t)
        {
            t.m_gameObject = this;
            if (m_components.Count > 0 && m_components[0] is Transform) m_components[0] = t;
            else m_components.Insert(0, t);
        }

        /// <summary>
        /// Any string is accepted, unlike Unity, which throws when a tag is set that is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform { get { return (Transform)m_components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_parent)
                    if (!t.gameObject.m_activeSelf) return false;
                return !m_destroyed;
            }
        }

        public void SetActive(bool value)
        {
            // A destroyed object makes this return silently, unlike Unity, which throws a
            // MissingReferenceException when a destroyed GameObject is used.
            if (m_activeSelf == value || m_destroyed) return;
            bool parentActive = transform.m_parent == null || transform.m_parent.gameObject.activeInHierarchy;
            m_activeSelf = value;
            if (!parentActive) return;
            if (value) Messages.Activate(this);
            else Messages.Deactivate(this);
        }

        #region Components

        public Component AddComponent(Type type) { return AddComponent(type, null); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T), null); }

        // prepare runs before Awake: the scene sets and fills fields there.
        internal Component AddComponent(Type type, Action<Component> prepare)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (required.m_Type0 != null && GetComponent(required.m_Type0) == null) AddComponent(required.m_Type0);

            Component c;
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(transform)) return transform;
                var rect = new RectTransform();
                rect.TakeOver(transform);
                AttachTransform(rect);
                c = rect;
            }
            else
            {
                c = (Component)Activator.CreateInstance(type, true);
                c.m_gameObject = this;
                m_components.Add(c);
            }
            prepare?.Invoke(c);
            if (activeInHierarchy) Messages.Wake(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component[] GetComponents(Type type) { return Collect(type, false, false).ToArray(); }
        public T[] GetComponents<T>() { return Collect(typeof(T), false, false).Cast<T>().ToArray(); }

        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return Collect(type, true, includeInactive).FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Collect(type, true, includeInactive).ToArray(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect(typeof(T), true, includeInactive).Cast<T>().ToArray(); }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.m_parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        IEnumerable<Component> Collect(Type type, bool children, bool includeInactive)
        {
            if (children && !includeInactive && !activeInHierarchy) yield break;
            foreach (Component c in m_components.ToArray())
                if (type.IsInstanceOfType(c) && !c.m_destroyed) yield return c;
            if (!children) yield break;
            foreach (Transform child in transform.m_children.ToArray())
                foreach (Component c in child.gameObject.Collect(type, true, includeInactive))
                    yield return c;
        }

        public void SendMessage(string methodName, object value = null) { Messages.Send(this, methodName, value, true); }

        #endregion

        #region Lookups

        // By name, or by a path from a root object ("Root/Child").
        public static GameObject Find(string name)
        {
            string[] path = name.Split(new[] { '/' }, 2);
            foreach (GameObject go in s_all)
            {
                if (go.m_destroyed || !go.activeInHierarchy) continue;
                if (path.Length == 1 && go.name == name) return go;
                if (path.Length == 2 && go.transform.m_parent == null && go.name == path[0])
                {
                    Transform found = go.transform.Find(path[1]);
                    if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            return s_all.FirstOrDefault(go => !go.m_destroyed && go.activeInHierarchy && go.tag == tag);
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        #endregion

        // Destroys this object and its children: OnDisable where it was enabled, then OnDestroy
        // where it was awake.
        internal void DestroyTree()
        {
            if (m_destroyed) return;
            if (activeInHierarchy) Messages.Deactivate(this);
            foreach (Transform child in transform.m_children.ToArray()) child.gameObject.DestroyTree();
            foreach (Component c in m_components.ToArray())
            {
                if (c.m_awake) Messages.Call(c, "OnDestroy");
                EngineLoop.Forget(c);
                c.m_destroyed = true;
            }
            if (transform.m_parent != null) transform.m_parent.m_children.Remove(transform);
            m_destroyed = true;
            s_all.Remove(this);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal bool m_awake;
        [NonSerialized] internal bool m_enabledCalled;
        [NonSerialized] internal bool m_started;
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return m_gameObject.GetComponents(type); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) { return m_gameObject.GetComponentsInChildren(t, includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }

        public void SendMessage(string methodName, object value = null) { Messages.Send(m_gameObject, methodName, value, true); }

        public void SendMessageUpwards(string methodName, object value = null)
        {
            bool received = false;
            for (Transform t = transform; t != null; t = t.m_parent)
                received |= Messages.Send(t.gameObject, methodName, value, false);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal void DestroyComponent()
        {
            if (this is Transform) { Debug.LogError("Can't destroy Transform component of '" + name + "'."); return; }
            if (m_enabledCalled) { m_enabledCalled = false; Messages.Call(this, "OnDisable"); }
            if (m_awake) Messages.Call(this, "OnDestroy");
            EngineLoop.Forget(this);
            m_gameObject.m_components.Remove(this);
            m_destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (!m_awake || !gameObject.activeInHierarchy) return;
                if (value && !m_enabledCalled) { m_enabledCalled = true; Messages.Call(this, "OnEnable"); }
                else if (!value && m_enabledCalled) { m_enabledCalled = false; Messages.Call(this, "OnDisable"); }
            }
        }

        public bool isActiveAndEnabled { get { return m_enabled && !m_destroyed && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        #region Coroutines

        public Coroutine StartCoroutine(IEnumerator routine) { return Start(routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Messages.Find(GetType(), methodName, value == null ? 0 : 1) ?? Messages.Find(GetType(), methodName, 1);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
            return Start((IEnumerator)method.Invoke(this, args), methodName);
        }

        Coroutine Start(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine, methodName);
            EngineLoop.s_coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(c => c.m_owner == this && c.m_methodName == methodName); }
        public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(c => c.m_owner == this && c.m_routine == routine); }
        public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutines(c => c == routine); }
        public void StopAllCoroutines() { EngineLoop.StopCoroutines(c => c.m_owner == this); }

        #endregion

        #region Invoke

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }

        /// <summary>
        /// repeatRate is not checked here, so zero or a negative rate is queued as given, unlike
        /// Unity, where InvokeRepeating throws for a rate not above 0.00001; Invoke reuses this
        /// method with a rate of 0.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.s_invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke() { EngineLoop.s_invokes.RemoveAll(i => i.owner == this); }
        public void CancelInvoke(string methodName) { EngineLoop.s_invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
        public bool IsInvoking() { return EngineLoop.s_invokes.Exists(i => i.owner == this); }
        public bool IsInvoking(string methodName) { return EngineLoop.s_invokes.Exists(i => i.owner == this && i.method == methodName); }

        #endregion
    }

    // Calls Unity's messages by name, private ones too, the most derived declaration first.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            MethodInfo found;
            if (s_cache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null && t != typeof(Object); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            return s_cache[key] = found;
        }

        // Returns what the method returned; an exception is logged, as Unity does.
        internal static object Call(Component c, string name, object arg = null, bool withArg = false)
        {
            MethodInfo method = Find(c.GetType(), name, withArg ? 1 : 0);
            if (method == null) return null;
            try
            {
                return method.Invoke(c, withArg ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static bool Send(GameObject go, string name, object value, bool requireReceiver)
        {
            bool received = false;
            foreach (Component c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour)) continue;
                bool withArg = Find(c.GetType(), name, 1) != null;
                if (!withArg && Find(c.GetType(), name, 0) == null) continue;
                received = true;
                Call(c, name, value, withArg);
            }
            if (!received && requireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
            return received;
        }

        // Awake once, then OnEnable if enabled.
        internal static void Wake(Component c)
        {
            if (c.m_destroyed) return;
            if (!c.m_awake)
            {
                c.m_awake = true;
                Call(c, "Awake");
            }
            if (!c.m_enabledCalled && !c.m_destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled))
            {
                c.m_enabledCalled = true;
                Call(c, "OnEnable");
            }
        }

        // go has just become active in the hierarchy.
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                Wake(c);
            }
            foreach (Transform child in go.transform.m_children.ToArray())
                if (child.gameObject.m_activeSelf && go.activeInHierarchy) Activate(child.gameObject);
        }

        // go has just become inactive in the hierarchy: OnDisable, and its coroutines stop.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c.m_enabledCalled)
                {
                    c.m_enabledCalled = false;
                    Call(c, "OnDisable");
                }
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            }
            foreach (Transform child in go.transform.m_children.ToArray())
                if (child.gameObject.m_activeSelf) Deactivate(child.gameObject);
        }
    }
}
