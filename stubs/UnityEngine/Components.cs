// Stand-in for the Unity engine's built-in components and assets (Unity itself is not rebuilt):
// rendering state is kept as plain data, nothing is drawn; physics is a simple bounds check.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material() { }
        public Material(Material source)
        {
            name = source.name; color = source.color; mainTexture = source.mainTexture;
            colors = new Dictionary<string, Color>(source.colors);
        }
        public void SetColor(string property, Color value) { colors[property] = value; }
        public Color GetColor(string property) { Color c; return colors.TryGetValue(property, out c) ? c : Color.clear; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] bool instanced;
        /// <summary>The renderer's own copy of its material, made on first use, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!instanced && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" }; }
                instanced = true;
                return sharedMaterial;
            }
            set { sharedMaterial = value; instanced = true; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer
    {
        public float time = 1f;
        [NonSerialized] bool auto;
        /// <summary>Once set, the trail's object goes when the trail has faded.</summary>
        public bool autodestruct { get { return auto; } set { if (value && !auto) Destroy(gameObject, time); auto = value; } }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public Color[] colors = new Color[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Bounds bounds;
        public Mesh() { }
        internal Mesh(Mesh m)
        {
            name = m.name + " Instance"; verts = (Vector3[])m.verts.Clone(); colors = (Color[])m.colors.Clone();
            triangles = (int[])m.triangles.Clone(); uv = (Vector2[])m.uv.Clone(); bounds = m.bounds;
        }
        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); RecalculateBounds(); } }
        public int vertexCount { get { return verts.Length; } }
        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(); return; }
            var min = new Vector3(verts.Min(v => v.x), verts.Min(v => v.y), verts.Min(v => v.z));
            var max = new Vector3(verts.Max(v => v.x), verts.Max(v => v.y), verts.Max(v => v.z));
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        [NonSerialized] bool owned;
        /// <summary>The filter's own copy of its mesh, made on first use, as in Unity.</summary>
        public Mesh mesh
        {
            get { if (!owned && sharedMesh != null) sharedMesh = new Mesh(sharedMesh); owned = true; return sharedMesh; }
            set { sharedMesh = value; owned = false; }
        }
    }

    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;
        public int width, height;
    }

    /// <summary>A texture that keeps its pixels, row by row from the bottom left, and encodes a real PNG.</summary>
    public class Texture2D : Texture
    {
        public TextureFormat format;
        Color[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width; this.height = height; this.format = format;
            pixels = Enumerable.Repeat(new Color(0.804f, 0.804f, 0.804f, 1f), width * height).ToArray();
        }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public Color GetPixel(int x, int y) { return pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)]; }
        public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        /// <summary>
        /// Apply does nothing here, unlike Unity, which uploads the pixels to the graphics card;
        /// SetPixel results are already read by GetPixels and EncodeToPNG.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            int bpp = alpha ? 4 : 3;
            var raw = new System.IO.MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    raw.WriteByte(Byte(c.r)); raw.WriteByte(Byte(c.g)); raw.WriteByte(Byte(c.b));
                    if (alpha) raw.WriteByte(Byte(c.a));
                }
            }
            var z = new System.IO.MemoryStream();
            using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            var png = new System.IO.MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var head = new System.IO.MemoryStream();
            head.Write(BigEndian(width), 0, 4); head.Write(BigEndian(height), 0, 4);
            head.Write(new byte[] { 8, (byte)(alpha ? 6 : 2), 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", head.ToArray()); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static byte Byte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }
        static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
        static void Chunk(System.IO.Stream s, string type, byte[] data)
        {
            var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(BigEndian(data.Length), 0, 4); s.Write(body, 0, body.Length);
            uint crc = 0xffffffff;
            foreach (byte b in body) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1; }
            s.Write(BigEndian((int)~crc), 0, 4);
        }
    }

    public class Font : Object { internal static readonly Font arial = new Font { name = "Arial" }; }
    public class AudioClip : Object { }

    /// <summary>Plays nothing; keeps what would be playing.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        [NonSerialized] public bool isPlaying, paused;
        [NonSerialized] public List<AudioClip> oneShots = new List<AudioClip>();
        /// <summary>
        /// No sound is made and isPlaying stays true until Stop, whereas Unity clears it when the
        /// clip ends; one-shot clips only pile up in oneShots.
        /// </summary>
        public void Play() { isPlaying = true; paused = false; }
        public void Stop() { isPlaying = false; paused = false; }
        public void Pause() { if (isPlaying) paused = true; }
        public void PlayOneShot(AudioClip c) { oneShots.Add(c); }
    }

    public class AnimationState { public string name; public float speed = 1f; }
    /// <summary>Keeps which clip plays, and each clip's state.</summary>
    public class Animation : Behaviour
    {
        [NonSerialized] Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        [NonSerialized] public string playing;
        public AnimationState this[string clip]
        {
            // Any clip name gets a new state here, where Unity gives null for a clip the component
            // lacks.
            get { AnimationState s; if (!states.TryGetValue(clip, out s)) states[clip] = s = new AnimationState { name = clip }; return s; }
        }
        /// <summary>
        /// Play always answers true here, even for an unknown clip, where Unity answers false when
        /// there is no such clip.
        /// </summary>
        public bool Play(string clip) { playing = clip; return true; }
        public void Stop() { playing = null; }
        public void Stop(string clip) { if (playing == clip) playing = null; }
    }

    public struct AnimatorStateInfo { public int nameHash; }
    public class Animator : Behaviour
    {
        public int layerCount = 1;
        [NonSerialized] Dictionary<int, float> weights = new Dictionary<int, float>();
        [NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetLayerWeight(int layer, float w) { weights[layer] = w; }
        public float GetLayerWeight(int layer) { float w; return weights.TryGetValue(layer, out w) ? w : (layer == 0 ? 1f : 0f); }
        /// <summary>
        /// Always the default state here, so nameHash is 0 whatever plays, unlike Unity, which
        /// reports the layer's current state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo(); }
        public void SetFloat(string name, float value) { floats[name] = value; }
        /// <summary>Moves the value toward its target, a step of deltaTime / dampTime.</summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            float now = GetFloat(name);
            floats[name] = dampTime <= 0 ? value : now + (value - now) * Mathf.Clamp01(deltaTime / dampTime);
        }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
    }

    public struct Keyframe { public float time, value; public Keyframe(float time, float value) { this.time = time; this.value = value; } }
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }
        /// <summary>Linear between keys, held past the ends.</summary>
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (t - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }

    public class GUIElement : Behaviour { }
    /// <summary>Like Unity, a new text has the built-in Arial font and its material.</summary>
    public class GUIText : GUIElement { public string text = ""; public Font font = Font.arial; public Material material = new Material { name = "Font Material" }; }
    public class GUITexture : GUIElement { public Texture texture; public Color color = Color.gray; public Rect pixelInset; }
    public class TextMesh : Component { public string text = ""; public Font font = Font.arial; }
    public class GUIContent { public string text; public GUIContent(string text) { this.text = text; } }

    /// <summary>Immediate-mode GUI: what is drawn is kept for the host; a button answers a mouse click inside it.</summary>
    public static class GUI
    {
        public static List<string> drawn = new List<string>();
        public static bool Button(Rect r, GUIContent c)
        {
            drawn.Add("Button:" + c.text);
            var m = Input.mousePosition;
            // This button fires on the frame the left button goes down inside it, whereas Unity's
            // fires when the press is released over it.
            return Input.GetMouseButtonDown(0) && r.Contains(new Vector2(m.x, Screen.height - m.y));
        }
        public static void Box(Rect r, string text) { drawn.Add("Box:" + text); }
        public static void Label(Rect r, string text) { drawn.Add("Label:" + text); }
        public static void DrawTexture(Rect r, Texture t) { drawn.Add("Texture:" + (t == null ? "" : t.name)); }
    }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f, fieldOfView = 60f;
        public static Camera main
        {
            get { return (Camera)Engine.SceneObjects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent(typeof(Camera))).FirstOrDefault(c => c != null); }
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float scale = orthographic ? Screen.height / 2f / orthographicSize
                : Screen.height / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f) / Math.Max(v.z, 1e-4f);
            return new Vector3(Screen.width / 2f + v.x * scale, Screen.height / 2f + v.y * scale, v.z);
        }
    }

    public class Light : Behaviour { public float intensity = 1f; public Color color = Color.white; }
    public class ParticleEmitter : Component { public float minEnergy, maxEnergy; }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class RenderSettings
    {
        public static Material skybox;
        public static Color fogColor, ambientLight;
        internal static void Reset() { skybox = new Material { name = "Default-Skybox" }; fogColor = ambientLight = Color.black; }
        static RenderSettings() { Reset(); }
    }

    /// <summary>
    /// A fixed text here, where Unity reports the real graphics device.
    /// </summary>
    public static class SystemInfo { public static string graphicsDeviceVersion { get { return "OpenGL 2.1 (stand-in)"; } } }

    /// <summary>An axis-aligned box: size scaled by the transform, around its position plus center.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 size = Vector3.one;
        public Vector3 center;
        /// <summary>
        /// Every collider is this box, never rotated, unlike Unity's colliders, whose shapes turn
        /// with the transform.
        /// </summary>
        public Bounds bounds
        {
            get { var s = transform.lossyScale; return new Bounds(transform.position + center, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z))); }
        }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    /// <summary>Moves its transform; the ground is the plane y = 0.</summary>
    public class CharacterController : Collider
    {
        public bool isGrounded;
        /// <summary>
        /// No other collider stops the move here; only the plane y = 0 does, unlike Unity, which
        /// slides against scene colliders and keeps slope and step limits.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 p = transform.position + motion;
            isGrounded = p.y <= 0f && motion.y <= 0f;
            if (isGrounded) p.y = 0f;
            transform.position = p;
            return isGrounded ? CollisionFlags.CollidedBelow : CollisionFlags.None;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f, drag, angularDrag = 0.05f;
        public bool useGravity, isKinematic;
        [NonSerialized] Vector3 force, torque;
        public void AddForce(Vector3 f) { force += f; }
        public void AddTorque(float x, float y, float z) { torque += new Vector3(x, y, z); }

        internal void Integrate(float dt)
        {
            if (isKinematic) { force = torque = Vector3.zero; return; }
            velocity += force * (dt / mass) + (useGravity ? new Vector3(0, -9.81f, 0) * dt : Vector3.zero);
            // Torque is divided by mass here, not by an inertia tensor as in Unity.
            angularVelocity += torque * (dt / mass);
            force = torque = Vector3.zero;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            transform.position += velocity * dt;
            transform.rotation = Quaternion.Euler(angularVelocity * (Mathf.Rad2Deg * dt)) * transform.rotation;
        }
    }

    /// <summary>Each fixed step moves the rigidbodies, then sends trigger and collision messages for overlapping bounds.</summary>
    public static class Physics
    {
        static HashSet<Tuple<Collider, Collider>> ignored = new HashSet<Tuple<Collider, Collider>>();
        static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

        public static void IgnoreCollision(Collider a, Collider b)
        {
            if (a == null || b == null) return;
            ignored.Add(Tuple.Create(a, b)); ignored.Add(Tuple.Create(b, a));
        }
        internal static void Clear() { ignored.Clear(); touching.Clear(); }

        internal static void Step(float dt)
        {
            var live = Engine.SceneObjects().Where(g => g.activeInHierarchy).ToList();
            foreach (var rb in live.SelectMany(g => g.components.OfType<Rigidbody>()).ToList()) if (!rb.destroyed) rb.Integrate(dt);
            var cols = live.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToList();
            var now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    // Unlike Unity, pairs overlap here without needing a Rigidbody, solid bodies
                    // are never pushed apart, and only OnCollisionEnter is sent, with no
                    // OnCollisionStay or OnCollisionExit.
                    if (a.gameObject == b.gameObject || ignored.Contains(Tuple.Create(a, b)) || !a.bounds.Intersects(b.bounds)) continue;
                    var key = Tuple.Create(a, b);
                    now.Add(key);
                    bool trigger = a.isTrigger || b.isTrigger, was = touching.Contains(key);
                    if (trigger) Both(a, b, was ? "OnTriggerStay" : "OnTriggerEnter", false);
                    else if (!was) Both(a, b, "OnCollisionEnter", true);
                }
            foreach (var gone in touching.Where(k => !now.Contains(k)).ToList())
                if ((gone.Item1.isTrigger || gone.Item2.isTrigger) && gone.Item1 && gone.Item2 && gone.Item1.enabled && gone.Item2.enabled)
                    Both(gone.Item1, gone.Item2, "OnTriggerExit", false);
            touching = now;
        }

        static void Both(Collider a, Collider b, string message, bool collision)
        {
            foreach (var pair in new[] { Tuple.Create(a, b), Tuple.Create(b, a) })
            {
                if (!pair.Item1 || !pair.Item2) continue;
                object arg = collision ? new Collision { collider = pair.Item2 } : (object)pair.Item2;
                try { Messages.Deliver(pair.Item1.gameObject, message, arg, true); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
