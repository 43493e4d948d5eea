// Stand-in for the Unity engine's player loop (Unity itself is not rebuilt). The host builds the
// scene's GameObjects, then runs frames: Awake and OnEnable on activation, Start before the first
// Update, FixedUpdate on fixed steps with the trigger check, Update, coroutines, LateUpdate, OnGUI,
// then the frame's Destroy calls and a pending LoadLevel.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives MonoBehaviours through a frame loop the host calls by hand. Scene holds back Awake
    /// and OnEnable until the whole build has run. Each Frame then starts new behaviours, runs
    /// fixed steps with physics, Update, coroutines, LateUpdate and OnGUI, and finally applies due
    /// destroys and any requested level load. Coroutines are stacks of enumerators that resume on a
    /// later frame, after a time, or when a coroutine they wait on finishes. Time, Input, Debug,
    /// PlayerPrefs and Resources are static stores that the host sets and reads, and Reset clears
    /// them between runs.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, live, started;
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Methods(GetType(), methodName).First(x => x.GetParameters().Length == (value == null ? 0 : 1));
            return StartCoroutine((IEnumerator)m.Invoke(this, value == null ? null : new[] { value }));
        }
        public void StopAllCoroutines() { Engine.routines.RemoveAll(r => r.owner == this); }
        public static void print(object message) { Debug.Log(message); }
    }

    public sealed class Coroutine { internal bool done; }
    public sealed class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }

    /// <summary>The host's side of the engine: scene building, the frame loop, and a reset between runs.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static List<MonoBehaviour> queued = new List<MonoBehaviour>();
        internal static bool deferring;
        static string pendingLevel;
        /// <summary>Unscaled seconds per frame.</summary>
        public static float frameTime = 0.02f;
        public static int frameCount;

        internal class Routine { public MonoBehaviour owner; public Stack<IEnumerator> stack = new Stack<IEnumerator>(); public Coroutine handle = new Coroutine(); public float resumeAt; public int readyFrame; public Coroutine waitFor; }

        /// <summary>Forgets every object, routine, input, pref and asset, and sets the clock to zero.</summary>
        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear(); routines.Clear(); doomed.Clear(); queued.Clear();
            deferring = false; pendingLevel = null; frameCount = 0; frameTime = 0.02f;
            Time.Reset(); Input.Clear(); PlayerPrefs.DeleteAll(); Resources.assets.Clear(); Debug.Clear(); Physics.Clear();
            Application.Clear(); RenderSettings.Reset(); Screen.width = 800; Screen.height = 600;
        }

        /// <summary>Builds a scene as the editor would: every field is set before any Awake runs.</summary>
        public static void Scene(Action build)
        {
            bool outer = deferring;
            deferring = true;
            try { build(); }
            finally { deferring = outer; }
            if (outer) return;
            var list = queued.ToList(); queued.Clear();
            foreach (var mb in list) Activate(mb);
            // An object destroyed in its Awake is gone before any Start.
            DestroyDue();
        }

        /// <summary>A prefab: a GameObject outside the scene, which gets no calls until instantiated.</summary>
        public static GameObject Prefab(string name)
        {
            var g = new GameObject(name);
            g.prefab = true;
            return g;
        }

        public static void Run(int frames) { for (int i = 0; i < frames; i++) Frame(); }
        public static void RunSeconds(float seconds) { float end = Time.time + seconds; while (Time.time < end - 1e-5f) Frame(); }

        public static void Frame()
        {
            RunStarts();
            Time.deltaTime = frameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                float dt = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                RunStarts();
                CallAll("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.deltaTime = dt;
            }
            RunStarts();
            CallAll("Update");
            TickRoutines();
            CallAll("LateUpdate");
            CallAll("OnGUI");
            DestroyDue();
            if (pendingLevel != null) { var l = pendingLevel; pendingLevel = null; LoadNow(l); }
            Input.EndFrame();
            frameCount++;
        }

        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => g.inScene).ToList(); }
        static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.live).ToList();
        }

        internal static void Register(GameObject g) { objects.Add(g); }

        static readonly Dictionary<Tuple<Type, string>, MethodInfo> methodCache = new Dictionary<Tuple<Type, string>, MethodInfo>();
        /// <summary>Calls an engine message (Start, Update, ...) if the behaviour has it; a fault is logged, as Unity does.</summary>
        internal static void Call(MonoBehaviour mb, string name)
        {
            var key = Tuple.Create(mb.GetType(), name);
            MethodInfo m;
            if (!methodCache.TryGetValue(key, out m))
                methodCache[key] = m = Messages.Methods(mb.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null) return;
            try
            {
                var result = m.Invoke(mb, null);
                if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static void CallAll(string name)
        {
            foreach (var mb in LiveBehaviours())
                if (mb.live && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, name);
        }

        static void RunStarts()
        {
            foreach (var mb in LiveBehaviours())
                if (!mb.started && mb.live && !mb.destroyed) { mb.started = true; Call(mb, "Start"); }
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (deferring) { if (!queued.Contains(mb)) queued.Add(mb); return; }
            if (mb.destroyed || !mb.gameObject.inScene || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.live && !mb.destroyed) { mb.live = true; Call(mb, "OnEnable"); }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            if (!mb.live) return;
            mb.live = false;
            Call(mb, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.enabled) { if (mb.awoken) Activate(mb); }
            else Deactivate(mb);
        }

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            foreach (var t in g.transform.Walk().ToList())
                foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (nowActive) Activate(mb);
                    else
                    {
                        Deactivate(mb);
                        routines.RemoveAll(r => r.owner == mb);
                    }
                }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e)
        {
            var r = new Routine { owner = owner };
            r.stack.Push(e);
            if (Step(r)) routines.Add(r);
            return r.handle;
        }

        /// <summary>Runs a routine to its next yield; false when it has finished.</summary>
        static bool Step(Routine r)
        {
            while (r.stack.Count > 0)
            {
                var top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); r.stack.Clear(); break; }
                if (!more) { r.stack.Pop(); continue; }
                object y = top.Current;
                r.readyFrame = frameCount + 1;
                r.resumeAt = 0; r.waitFor = null;
                if (y is IEnumerator) { r.stack.Push((IEnumerator)y); continue; }
                if (y is Coroutine) r.waitFor = (Coroutine)y;
                else if (y is WaitForSeconds) r.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
                return true;
            }
            r.handle.done = true;
            return false;
        }

        static void TickRoutines()
        {
            foreach (var r in routines.ToList())
            {
                if (!routines.Contains(r)) continue;
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
                if (frameCount < r.readyFrame || Time.time < r.resumeAt - 1e-5f || (r.waitFor != null && !r.waitFor.done)) continue;
                if (!Step(r)) routines.Remove(r);
            }
        }

        internal static void ScheduleDestroy(Object o, float at) { doomed.Add(new KeyValuePair<Object, float>(o, at)); }

        static void DestroyDue()
        {
            var due = doomed.Where(d => d.Value <= Time.time + 1e-5f).ToList();
            doomed.RemoveAll(due.Contains);
            foreach (var d in due) DestroyNow(d.Key);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            var g = o as GameObject;
            if (g != null)
            {
                foreach (var t in g.transform.Walk().ToList())
                {
                    foreach (var c in t.gameObject.components.ToList()) DestroyNow(c);
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                }
                if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
                return;
            }
            var mb = o as MonoBehaviour;
            if (mb != null)
            {
                Deactivate(mb);
                if (mb.awoken) Call(mb, "OnDestroy");
                routines.RemoveAll(r => r.owner == mb);
            }
            o.destroyed = true;
            var comp = o as Component;
            if (comp != null && !(comp is Transform) && comp.go != null) comp.go.components.Remove(comp);
        }

        internal static void RequestLoad(string level) { pendingLevel = level; }

        static void LoadNow(string level)
        {
            foreach (var g in SceneObjects().Where(g => g.transform.parentT == null && !g.keep).ToList()) DestroyNow(g);
            Application.loadedLevelName = level;
            Time.levelLoadTime = Time.time;
            if (Application.onLoadLevel != null) Scene(() => Application.onLoadLevel(level));
        }
    }

    public static class Time
    {
        public static float time, deltaTime, fixedTime;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        internal static float levelLoadTime;
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        internal static void Reset() { time = deltaTime = fixedTime = levelLoadTime = 0f; fixedDeltaTime = 0.02f; timeScale = 1f; }
    }

    public static class Application
    {
        /// <summary>
        /// Always false, where Unity gives true when playing inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isWebPlayer { get { return false; } }
        public static string loadedLevelName = "";
        /// <summary>The scenes of the build, by index, for LoadLevel(int).</summary>
        public static string[] levels = new string[0];
        /// <summary>Raised with the level's name once the old scene is cleared; the host builds the new scene in it.</summary>
        public static Action<string> onLoadLevel;
        public static bool quitRequested;
        public static void LoadLevel(string name) { Engine.RequestLoad(name); }
        public static void LoadLevel(int index) { Engine.RequestLoad(index < levels.Length ? levels[index] : index.ToString()); }
        /// <summary>
        /// Only sets quitRequested for the host to read, where the Unity player would close the
        /// application.
        /// </summary>
        public static void Quit() { quitRequested = true; }
        public static void DontDestroyOnLoad(Object target) { Object.DontDestroyOnLoad(target); }
        internal static void Clear() { loadedLevelName = ""; levels = new string[0]; onLoadLevel = null; quitRequested = false; }
    }

    /// <summary>Input that the host sets before each frame: a button's down and up hold for one frame.</summary>
    public static class Input
    {
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        public static Vector3 mousePosition;

        /// <summary>
        /// Gives exactly the value the host set, or 0 for a name never set, with no smoothing.
        /// Unity smooths keyboard axes and throws an ArgumentException for an axis that is not set
        /// up in its input manager.
        /// </summary>
        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
        public static bool GetButton(string name) { return held.Contains(name); }
        public static bool GetButtonDown(string name) { return down.Contains(name); }
        public static bool GetButtonUp(string name) { return up.Contains(name); }
        public static bool GetKeyDown(KeyCode k) { return GetButtonDown("key:" + k); }
        public static bool GetMouseButtonDown(int b) { return GetButtonDown("mouse:" + b); }
        public static bool GetMouseButtonUp(int b) { return GetButtonUp("mouse:" + b); }

        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetButton(string name, bool pressed)
        {
            if (pressed && held.Add(name)) down.Add(name);
            if (!pressed && held.Remove(name)) up.Add(name);
        }
        public static void SetKey(KeyCode k, bool pressed) { SetButton("key:" + k, pressed); }
        public static void SetMouseButton(int b, bool pressed) { SetButton("mouse:" + b, pressed); }
        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void Clear() { axes.Clear(); held.Clear(); EndFrame(); mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        public static int width = 800, height = 600;
        public static bool showCursor = true;
    }

    /// <summary>The console: every message is kept for the host.</summary>
    public static class Debug
    {
        public static List<string> log = new List<string>();
        public static List<string> errors = new List<string>();
        public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { errors.Add("" + message); Write("ERROR " + message); }
        public static void LogException(Exception e) { errors.Add(e.ToString()); Write("EXCEPTION " + e); }
        static void Write(string s) { log.Add(s); }
        internal static void Clear() { log.Clear(); errors.Clear(); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Prefs live only in this dictionary, so nothing outlasts the process and Engine.Reset
        /// wipes them, where Unity saves them to disk.
        /// </summary>
        static Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int fallback) { object v; return prefs.TryGetValue(key, out v) && v is int ? (int)v : fallback; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static string GetString(string key) { object v; return prefs.TryGetValue(key, out v) && v is string ? (string)v : ""; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { prefs.Remove(key); }
        public static void DeleteAll() { prefs.Clear(); }
    }

    /// <summary>The editor's asset database: what the host registers, else a text file under the Resources folder.</summary>
    public static class Resources
    {
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static string folder = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

        public static void Register(string path, Object asset)
        {
            var g = asset as GameObject;
            if (g != null) g.prefab = true;
            assets[path] = asset;
        }

        /// <summary>
        /// Returns a registered asset of any kind. Otherwise it can only return a TextAsset, read
        /// from a file under folder whose name is the path's last part plus exactly one extension;
        /// for example, "levels/intro" finds levels/intro.txt. Unity loads any asset type from
        /// Resources.
        /// </summary>
        public static Object Load(string path)
        {
            Object a;
            if (assets.TryGetValue(path, out a)) return a;
            string dir = System.IO.Path.Combine(folder, System.IO.Path.GetDirectoryName(path) ?? "");
            string file = System.IO.Path.GetFileName(path) + ".";
            if (!System.IO.Directory.Exists(dir)) return null;
            string found = System.IO.Directory.GetFiles(dir).FirstOrDefault(f =>
            {
                string n = System.IO.Path.GetFileName(f);
                return n.StartsWith(file, StringComparison.Ordinal) && !n.Substring(file.Length).Contains(".");
            });
            return found == null ? null : new TextAsset(System.IO.File.ReadAllText(found)) { name = System.IO.Path.GetFileName(path) };
        }
    }

    public class TextAsset : Object
    {
        public string text;
        public TextAsset(string text) { this.text = text; }
    }
}
