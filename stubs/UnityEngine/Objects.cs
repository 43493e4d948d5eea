// Stand-in for the Unity engine's object model (Unity itself is not rebuilt): objects and their
// "fake null", components, game objects with tags and active flags, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Gives engine objects Unity's fake-null comparison through a destroyed flag. Each GameObject
    /// keeps its components in a list whose first entry is its Transform, and reports activation,
    /// enabling and destruction to Engine, which runs the matching messages. Messages finds methods
    /// by name through reflection, private ones of base classes included, for SendMessage,
    /// BroadcastMessage and the engine's own calls. Cloner copies a hierarchy for Instantiate,
    /// copies fields so that references into the copied tree point at the copies, and then
    /// registers and activates the new objects.
    /// </summary>
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [SerializeField] string m_name = "";
        public string name
        {
            get { var c = this as Component; return c != null && c.go != null ? c.go.name : m_name; }
            set { var c = this as Component; if (c != null && c.go != null) c.go.name = value; else m_name = value; }
        }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        /// <summary>A destroyed object compares equal to null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, position, rotation);
        }
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj)) Engine.ScheduleDestroy(obj, Time.time + t);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keep = true;
        }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        /// <summary>Returns an array of the asked type, so a cast to Gate[] works.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Engine.SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c)).ToList();
            var arr = (Object[])System.Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr[i] = found[i];
            return arr;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
        public bool active { get { return go.active; } set { go.active = value; } }
        public bool CompareTag(string t) { return go.CompareTag(t); }
        public Component GetComponent(Type t) { return go.GetComponent(t); }
        public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
        public Component[] GetComponents(Type t) { return go.GetComponents(t); }
        public Component GetComponentInChildren(Type t) { return go.GetComponentInChildren(t); }
        public Component[] GetComponentsInChildren(Type t) { return go.GetComponentsInChildren(t); }
        public void SendMessage(string m) { go.SendMessage(m); }
        public void SendMessage(string m, object arg) { go.SendMessage(m, arg); }
        public void SendMessage(string m, SendMessageOptions o) { go.SendMessage(m, o); }
        public void SendMessage(string m, object arg, SendMessageOptions o) { go.SendMessage(m, arg, o); }
        public void BroadcastMessage(string m) { go.BroadcastMessage(m); }
        public void BroadcastMessage(string m, object arg) { go.BroadcastMessage(m, arg); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_enabled = true;
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour) Engine.EnabledChanged((MonoBehaviour)this);
            }
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool keep, prefab;
        internal bool activeSelf = true;
        /// <summary>
        /// Any string is accepted here, where Unity throws when a tag that is not defined in its
        /// tag manager is set.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.Register(this);
        }
        internal GameObject(string name, bool bare) { this.name = name; }

        internal void Attach(Component c) { c.go = this; components.Add(c); }
        /// <summary>True for objects in the scene: a prefab, and what hangs under it, gets no calls.</summary>
        internal bool inScene { get { return !destroyed && !transform.root.gameObject.prefab; } }
        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)components[0]; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

        public bool activeInHierarchy { get { var p = transform.parent; return activeSelf && (p == null || p.gameObject.activeInHierarchy); } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool before = activeInHierarchy;
            activeSelf = value;
            if (before != activeInHierarchy) Engine.ActiveChanged(this, activeInHierarchy);
        }
        public void SetActiveRecursively(bool value)
        {
            bool before = activeInHierarchy;
            foreach (var t in transform.Walk()) t.gameObject.activeSelf = value;
            if (before != activeInHierarchy) Engine.ActiveChanged(this, activeInHierarchy);
        }
        public bool CompareTag(string t) { return tag == t; }

        public Component GetComponent(Type t) { return components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed); }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component[] GetComponents(Type t) { return components.Where(c => t.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
        public Component GetComponentInChildren(Type t)
        {
            return transform.Walk().Where(x => x.gameObject.activeInHierarchy).Select(x => x.gameObject.GetComponent(t)).FirstOrDefault(c => c != null);
        }
        public Component[] GetComponentsInChildren(Type t)
        {
            return transform.Walk().Where(x => x.gameObject.activeInHierarchy)
                .SelectMany(x => x.gameObject.components).Where(c => t.IsInstanceOfType(c) && !c.destroyed).ToArray();
        }
        public Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            Attach(c);
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            if (c is MonoBehaviour && inScene && activeInHierarchy) Engine.Activate((MonoBehaviour)c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                var root = Find(parts[0]);
                var t = root == null ? null : root.transform.Find(parts[1]);
                return t == null ? null : t.gameObject;
            }
            return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        public void SendMessage(string m) { Messages.Send(this, m, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string m, object arg) { Messages.Send(this, m, arg, true, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string m, SendMessageOptions o) { Messages.Send(this, m, null, false, o); }
        public void SendMessage(string m, object arg, SendMessageOptions o) { Messages.Send(this, m, arg, true, o); }
        public void BroadcastMessage(string m) { Messages.Broadcast(this, m, null, false, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string m, object arg) { Messages.Broadcast(this, m, arg, true, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string m, object arg, SendMessageOptions o) { Messages.Broadcast(this, m, arg, true, o); }
    }

    /// <summary>Delivers SendMessage and BroadcastMessage to the named method of each MonoBehaviour.</summary>
    static class Messages
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The methods of that name, private ones of base classes included, the most derived first.</summary>
        internal static List<MethodInfo> Methods(Type type, string name)
        {
            var found = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found.AddRange(t.GetMethods(All).Where(m => m.Name == name));
            return found;
        }

        /// <summary>As in Unity, an inactive object gets no messages.</summary>
        internal static bool Deliver(GameObject go, string name, object arg, bool hasArg)
        {
            bool received = false;
            if (!go.activeInHierarchy) return false;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.destroyed) continue;
                var methods = Methods(mb.GetType(), name);
                MethodInfo pick = null; object[] args = null;
                if (hasArg)
                {
                    pick = methods.FirstOrDefault(m => m.GetParameters().Length == 1 &&
                        (arg == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)));
                    if (pick != null) args = new[] { arg };
                }
                if (pick == null) { pick = methods.FirstOrDefault(m => m.GetParameters().Length == 0); args = new object[0]; }
                if (pick == null) continue;
                received = true;
                object result;
                try { result = pick.Invoke(mb, args); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
                if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
            }
            return received;
        }

        internal static void Send(GameObject go, string name, object arg, bool hasArg, SendMessageOptions o)
        {
            if (!Deliver(go, name, arg, hasArg) && o == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver! (" + go.name + ")");
        }

        internal static void Broadcast(GameObject go, string name, object arg, bool hasArg, SendMessageOptions o)
        {
            bool any = false;
            foreach (var t in go.transform.Walk().ToList())
                if (t.gameObject.activeInHierarchy) any |= Deliver(t.gameObject, name, arg, hasArg);
            if (!any && o == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + name + " has no receiver! (" + go.name + ")");
        }
    }

    /// <summary>Instantiate: copies a hierarchy with its components and their serialized fields.</summary>
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null) return CloneAsset(original);
            var map = new Dictionary<object, object>();
            var root = CopyTree(srcRoot.transform, null, map);
            root.name = srcRoot.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            root.transform.localPosition = position;
            root.transform.localRotation = rotation;
            root.activeSelf = srcRoot.activeSelf;
            Engine.Register(root);
            foreach (var t in root.transform.Walk()) if (t != root.transform) Engine.Register(t.gameObject);
            if (root.activeInHierarchy) Engine.ActiveChanged(root, true);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CopyTree(Transform src, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(src.gameObject.name, true) { tag = src.gameObject.tag, activeSelf = src.gameObject.activeSelf };
            map[src.gameObject] = g;
            foreach (var c in src.gameObject.components)
            {
                if (c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(copy);
                map[c] = copy;
            }
            var t = g.transform;
            t.localPosition = src.localPosition; t.localRotation = src.localRotation; t.localScale = src.localScale;
            if (parent != null) { t.parentT = parent; parent.children.Add(t); }
            foreach (var child in src.children) CopyTree(child, t, map);
            return g;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var type = src.GetType(); type != null && type != typeof(Object); type = type.BaseType)
            {
                bool engine = type.Namespace == "UnityEngine";
                foreach (var f in type.GetFields(Fields))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object v = Copy(f.GetValue(src), map, engine);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
        }

        static readonly object Skip = new object();

        /// <summary>References into the copied hierarchy point at the copy; arrays, lists and
        /// serializable classes are copied deep; what Unity would not serialize keeps the copy's default.</summary>
        static object Copy(object v, Dictionary<object, object> map, bool engine)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object) { object m; return map.TryGetValue(v, out m) ? m : v; }
            if (v is System.Array)
            {
                var a = (System.Array)((System.Array)v).Clone();
                if (a.Rank == 1) for (int i = 0; i < a.Length; i++) { var e = Copy(a.GetValue(i), map, engine); if (e != Skip) a.SetValue(e, i); }
                // A multidimensional array is kept as a shallow copy, though Unity does not
                // serialize such arrays and would not carry the field over.
                return a;
            }
            var type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v) { var c = Copy(e, map, engine); list.Add(c == Skip ? null : c); }
                return list;
            }
            if (type.IsSerializable && !(v is Delegate) && !(v is IDictionary) && !(v is IEnumerator))
            {
                var copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                for (var t = type; t != null; t = t.BaseType)
                    foreach (var f in t.GetFields(Fields)) { var c = Copy(f.GetValue(v), map, engine); f.SetValue(copy, c == Skip ? null : c); }
                return copy;
            }
            return engine ? v : Skip;
        }

        static Object CloneAsset(Object original)
        {
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<object, object>());
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }
}
