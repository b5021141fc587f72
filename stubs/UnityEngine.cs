// Stand-in for the Unity engine core (namespace UnityEngine): the objects, components, values and
// services the scripts in src/ call. The frame loop, lifecycle and the host's API are in UnityEngine.Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    // ---------- Objects ----------
    public class Object
    {
        internal bool destroyed;
        string objName;
        public virtual string name { get => objName; set => objName = value; }
        internal virtual bool IsNull => destroyed;
        static bool Dead(Object o) => ReferenceEquals(o, null) || o.IsNull;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o is null && Dead(this));   // lists find by reference
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";
        // Destroy takes effect at the end of the frame.
        public static void Destroy(Object obj) { if (!Dead(obj)) Engine.destroyQueue.Add(obj); }
        /// <summary>
        /// This does nothing here, while Unity keeps the target object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
        public static Object Instantiate(Object original) => Engine.Clone(original, null);
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);
        // Copy made directly under parent, so its Awake already sees its parent (NGUITools.AddChild uses it).
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent);
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, onEnabled;
        public GameObject gameObject { get { go.Use(); return go; } }
        public Transform transform => gameObject.transform;
        public override string name { get => go.name; set => gameObject.name = value; }
        internal override bool IsNull => destroyed || go == null || go.IsNull;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour mb && !destroyed) { if (value) Engine.Enable(mb); else Engine.Disable(mb); }
            }
        }
        internal bool enabledRaw { set => on = value; }
        public bool isActiveAndEnabled => on && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == this);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        public bool IsInvoking(string methodName) => Engine.invokes.Exists(i => i.owner == this && i.method == methodName);
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such coroutine on " + GetType().Name);
                return null;
            }
            var args = m.GetParameters().Length == 1 ? new[] { value } : null;
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName);
        }
        public void StopCoroutine(string methodName) { foreach (var c in Engine.coroutines) if (c.owner == this && c.method == methodName) c.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in Engine.coroutines) if (c.owner == this && c.routine == routine) c.Stop(); }
        public void StopCoroutine(Coroutine routine) => routine?.Stop();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal Transform tr;
        internal List<Component> comps = new List<Component>();
        internal bool activeSelfFlag = true, prefab;
        internal Transform pendingRoot; internal string pendingPath;   // set while this is a "pending" Transform.Find result
        public int layer { get { Use(); return layerValue; } set { Use(); layerValue = value; } }
        internal int layerValue;
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool register)
        {
            base.name = name;
            tr = new Transform { go = this };
            comps.Add(tr);
            if (register) Engine.roots.Add(this);
        }

        public override string name { get => base.name; set { Use(); base.name = value; } }
        internal override bool IsNull => destroyed || pendingRoot != null;
        // A pending Transform.Find result joins the tree under its path once code uses it.
        internal void Use() { if (pendingRoot != null) Engine.Materialize(this); }

        public GameObject gameObject { get { Use(); return this; } }
        public Transform transform { get { Use(); return tr; } }
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy
        {
            get
            {
                for (var g = this; g != null; g = g.tr.parentTr?.go)
                    if (!g.activeSelfFlag || g.prefab || g.pendingRoot != null || g.destroyed) return false;
                return true;
            }
        }
        public void SetActive(bool value) { Use(); Engine.SetActive(this, value); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) { Use(); return Engine.AddComponent(this, type); }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        /// <summary>
        /// When no live component of the type is found, Unity returns null. This stub instead adds
        /// a component of any non-abstract Component type from its own assembly, so such lookups
        /// never come back empty.
        /// </summary>
        public Component GetComponent(Type type)
        {
            Use();
            foreach (var c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            // An engine or NGUI component (Stubs assembly) is added when missing; a project script never is.
            if (type.Assembly == typeof(Object).Assembly && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                return AddComponent(type);
            return null;
        }
        public T[] GetComponents<T>() { Use(); return comps.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public T GetComponentInParent<T>()
        {
            Use();
            for (var t = tr; t != null; t = t.parentTr)
                foreach (var c in t.go.comps) if (c is T r && !c.destroyed && t.go.activeInHierarchy) return r;
            return default;
        }
        public T GetComponentInChildren<T>() { var a = GetComponentsInChildren<T>(false); return a.Length > 0 ? a[0] : default; }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            Use();
            var list = new List<T>();
            void Walk(GameObject g)
            {
                if (!includeInactive && !g.activeInHierarchy && !g.prefab) return;
                foreach (var c in g.comps) if (c is T r && !c.destroyed) list.Add(r);
                foreach (var ch in g.tr.children) Walk(ch.go);
            }
            Walk(this);
            return list.ToArray();
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Use();
            Engine.SendMessage(this, methodName, value, options == SendMessageOptions.RequireReceiver);
        }

        // Searches live, active scene objects; a name with '/' is a path from a root.
        public static GameObject Find(string name) => Engine.FindObject(name);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTr;
        internal List<Transform> children = new List<Transform>();
        Vector3 pos, scale = Vector3.one, euler;

        /// <summary>
        /// Unity's parent setter and SetParent(p) keep the world position and change the local
        /// values to match. Here the local values always stay as they are, so the world position
        /// can move on reparenting.
        /// </summary>
        public Transform parent
        {
            get { go.Use(); return parentTr; }
            set { go.Use(); Engine.SetParent(this, value); }
        }
        public void SetParent(Transform p) => parent = p;
        public void SetParent(Transform p, bool worldPositionStays) => parent = p;   // local values are kept either way
        public Transform root { get { var t = this; while (t.parentTr != null) t = t.parentTr; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentTr) if (t == p) return true; return false; }
        public int GetSiblingIndex() => parentTr == null ? 0 : parentTr.children.IndexOf(this);
        public void SetAsLastSibling() { if (parentTr != null) { parentTr.children.Remove(this); parentTr.children.Add(this); } }

        // The child at path; where there is none, a pending object that equals null until used.
        public Transform Find(string n)
        {
            if (go.pendingRoot != null) return go.pendingRoot.Find(go.pendingPath + "/" + n);
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.children.FirstOrDefault(c => c.go.name == part && !c.destroyed);
                // Unity's Transform.Find returns null for a missing child. This stub returns an
                // unregistered placeholder instead, which compares equal to null until some member
                // calls Use() on it.
                if (t == null) return new GameObject(n.Substring(n.LastIndexOf('/') + 1), false) { pendingRoot = this, pendingPath = n }.tr;
            }
            return t;
        }

        public Vector3 localPosition { get => pos; set { go.Use(); pos = value; } }
        public Vector3 localScale { get => scale; set { go.Use(); scale = value; } }
        public Vector3 localEulerAngles { get => euler; set { go.Use(); euler = value; } }
        public Quaternion localRotation { get => Quaternion.Euler(euler); set => localEulerAngles = value.eulerAngles; }
        public Vector3 eulerAngles
        {
            get => parentTr == null ? euler : parentTr.eulerAngles + euler;
            set => localEulerAngles = parentTr == null ? value : value - parentTr.eulerAngles;
        }
        public Quaternion rotation { get => Quaternion.Euler(eulerAngles); set => eulerAngles = value.eulerAngles; }
        // World transform kept plain: positions scale and add up the tree (no rotation).
        public Vector3 position
        {
            get => parentTr == null ? pos : parentTr.TransformPoint(pos);
            set => localPosition = parentTr == null ? value : parentTr.InverseTransformPoint(value);
        }
        public Vector3 lossyScale => parentTr == null ? scale : Vector3.Scale(parentTr.lossyScale, scale);
        public Vector3 TransformPoint(Vector3 p)
        {
            var q = pos + Vector3.Scale(scale, p);
            return parentTr == null ? q : parentTr.TransformPoint(q);
        }
        public Vector3 InverseTransformPoint(Vector3 w)
        {
            if (parentTr != null) w = parentTr.InverseTransformPoint(w);
            w -= pos;
            return new Vector3(Div(w.x, scale.x), Div(w.y, scale.y), Div(w.z, scale.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        internal void CopyLocal(Transform src) { pos = src.pos; scale = src.scale; euler = src.euler; }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner; internal IEnumerator routine; internal string method;
        internal bool done; internal int frame; internal float waitUntil; internal object waitFor;
        internal Coroutine child;
        internal void Stop() { done = true; child?.Stop(); }
    }

    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }

    // ---------- Values ----------
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:F1}, {y:F1})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y) : this(x, y, 0) { }
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => SqrMagnitude(a - b) < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static float SqrMagnitude(Vector3 v) => v.x * v.x + v.y * v.y + v.z * v.z;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public float magnitude => (float)Math.Sqrt(SqrMagnitude(this));
        public float sqrMagnitude => SqrMagnitude(this);
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Vector4 zero => new Vector4(0, 0, 0, 0);
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1}, {w:F1})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        public static Quaternion Euler(float x, float y, float z) => Euler(new Vector3(x, y, z));
        // Unity's order: Z, then X, then Y.
        public static Quaternion Euler(Vector3 e)
        {
            double r = Math.PI / 360;
            double cx = Math.Cos(e.x * r), sx = Math.Sin(e.x * r), cy = Math.Cos(e.y * r), sy = Math.Sin(e.y * r), cz = Math.Cos(e.z * r), sz = Math.Sin(e.z * r);
            return new Quaternion((float)(sx * cy * cz + cx * sy * sz), (float)(cx * sy * cz - sx * cy * sz),
                (float)(cx * cy * sz - sx * sy * cz), (float)(cx * cy * cz + sx * sy * sz));
        }
        public Vector3 eulerAngles
        {
            get
            {
                double d = 180 / Math.PI;
                double sx = 2 * (w * x - y * z);
                double ex = Math.Abs(sx) >= 1 ? Math.CopySign(Math.PI / 2, sx) : Math.Asin(sx);
                double ey = Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
                double ez = Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
                float N(double a) => (float)((a * d % 360 + 360) % 360);
                return new Vector3(N(ex), N(ey), N(ez));
            }
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color(0, 0, 0);
        public static Color white => new Color(1, 1, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public static Color clear => new Color(0, 0, 0, 0);
        public static Color Lerp(Color x, Color y, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }
        public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public override bool Equals(object o) => o is Color c && this == c;
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public static class ColorUtility
    {
        // "#RGB", "#RRGGBB" or "#RRGGBBAA".
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0, 0, 0, 1);
            var s = htmlString?.TrimStart('#') ?? "";
            if (s.Length == 3) s = string.Concat(s.Select(ch => new string(ch, 2)));
            if ((s.Length != 6 && s.Length != 8) || !uint.TryParse(s, System.Globalization.NumberStyles.HexNumber, null, out uint v)) return false;
            if (s.Length == 6) v = (v << 8) | 0xff;
            color = new Color((v >> 24) / 255f, ((v >> 16) & 0xff) / 255f, ((v >> 8) & 0xff) / 255f, (v & 0xff) / 255f);
            return true;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    // Curve kept plain: straight lines between keys.
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
        /// <summary>
        /// Unity builds a smooth curve here, with flat tangents at both ends. In this stub the
        /// result is the same straight line as Linear.
        /// </summary>
        public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) => Linear(t0, v0, t1, v1);
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                {
                    var a = keys[i - 1]; var b = keys[i];
                    return b.time == a.time ? b.value : a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            return keys[keys.Length - 1].value;
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static float Abs(float f) => Math.Abs(f);
        public static float Ceil(float f) => (float)Math.Ceiling(f);
        public static float Floor(float f) => (float)Math.Floor(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static float Round(float f) => (float)Math.Round(f, MidpointRounding.ToEven);
        public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => Clamp(v, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        public static float value => (float)rng.NextDouble();
    }

    // ---------- Services ----------
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }   // simulated unscaled time
        public static float fixedDeltaTime { get; set; } = 1f / 60f;
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Print(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Host.Print("Warning: " + message);
        public static void LogError(object message) => Host.Print("Error: " + message);
        public static void LogException(Exception e) => Host.Print("Error: " + e);
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class Application
    {
        public static string persistentDataPath { get { Directory.CreateDirectory(Host.PersistentDataPath); return Host.PersistentDataPath; } }
        /// <summary>
        /// This value is fixed in the stub. Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string version => "1.0";
        public static bool isEditor => false;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// In Unity this opens the URL in the system's handler. Here only the URL is printed.
        /// </summary>
        public static void OpenURL(string url) => Host.Print("OpenURL: " + url);
        /// <summary>
        /// Unity closes the player here. This stub only prints a line and keeps running.
        /// </summary>
        public static void Quit() => Host.Print("Application.Quit");
    }

    public static class SystemInfo
    {
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
        /// <summary>
        /// Unity gives an identifier derived from the device. This stub returns the machine name.
        /// </summary>
        public static string deviceUniqueIdentifier => Environment.MachineName;
        public static string deviceModel => "PC";
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1280 by 800 here. Unity reports the real resolution of the
        /// display or window.
        /// </summary>
        public static int width => 1280;
        public static int height => 800;
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; }
    }

    public enum KeyCode { None, Backspace = 8, Return = 13, Escape = 27, Space = 32 }
    public static class Input
    {
        internal static bool backPressed;   // true during the frame after Host.PressBack()
        public static bool GetKeyDown(KeyCode key) => key == KeyCode.Escape && backPressed;
        /// <summary>
        /// Unity's GetKey is true on every frame a key is held. Here it is the same as GetKeyDown,
        /// so only Escape answers, and only in the frame after a back press.
        /// </summary>
        public static bool GetKey(KeyCode key) => GetKeyDown(key);
        /// <summary>
        /// Mouse input never fires in this stub: button queries are always false and the position
        /// is always zero.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButton(int button) => false;
        public static Vector3 mousePosition => Vector3.zero;
    }

    /// <summary>
    /// Vibrate is a no-op here, while Unity vibrates a handheld device.
    /// </summary>
    public class Handheld { public static void Vibrate() { } }

    // PlayerPrefs in a JSON file under Application.persistentDataPath, written on each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;   // values tagged "s:", "i:" or "f:"
        static string FilePath => Path.Combine(Host.PersistentDataPath, "PlayerPrefs.json");
        internal static void Reload()
        {
            try { prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : null; }
            catch (Exception e) { Debug.LogError("PlayerPrefs: " + e.Message); prefs = null; }
            prefs ??= new Dictionary<string, string>();
        }
        static Dictionary<string, string> P { get { if (prefs == null) Reload(); return prefs; } }
        static string Get(string key, char kind) => P.TryGetValue(key, out var v) && v.Length > 1 && v[0] == kind ? v.Substring(2) : null;
        static void Set(string key, char kind, string value) { P[key] = kind + ":" + value; Save(); }
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, 's') ?? defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => int.TryParse(Get(key, 'i'), out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) =>
            float.TryParse(Get(key, 'f'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
        public static void SetString(string key, string value) => Set(key, 's', value ?? "");
        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString());
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static bool HasKey(string key) => P.ContainsKey(key);
        public static void DeleteKey(string key) { if (P.Remove(key)) Save(); }
        public static void DeleteAll() { P.Clear(); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Host.PersistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(P, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    /// <summary>
    /// Unity returns null when no asset exists at the path. This stub never does, so code that
    /// checks Load for null always takes the found branch.
    /// </summary>
    public static class Resources
    {
        // Art is not here: every path gives a blank texture named after it.
        public static Object Load(string path) => new Texture2D(64, 64) { name = path };
    }

    // ---------- Assets and engine components (plain values) ----------
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum ThreadPriority { Low, BelowNormal, Normal, High }
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public TextureFormat format { get; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height; format = textureFormat; name = "";
        }
        /// <summary>
        /// Both methods are empty in this stub. Unity's ReadPixels copies pixels from the active
        /// render target into the texture, and Apply uploads them to the GPU.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        // Takes the size from PNG data; the pixels stay blank.
        public bool LoadImage(byte[] data)
        {
            // Unity's LoadImage also decodes JPG data and fills in the pixels. Here anything
            // without the PNG signature bytes gives false, and a PNG only sets the size.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
        // A blank (black, opaque) RGB PNG of this texture's size.
        public byte[] EncodeToPNG()
        {
            int w = Math.Max(width, 1), h = Math.Max(height, 1);
            var raw = new byte[(w * 3 + 1) * h];
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BE(ihdr, 0, w); BE(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 2;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void BE(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[data.Length + 12];
            BE(b, 0, data.Length);
            Encoding.ASCII.GetBytes(type).CopyTo(b, 4);
            data.CopyTo(b, 8);
            uint crc = 0xffffffff;
            for (int i = 4; i < data.Length + 8; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
            }
            BE(b, data.Length + 8, (int)~crc);
            s.Write(b, 0, b.Length);
        }
    }

    public sealed class RenderTexture : Texture
    {
        public int depth;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public static RenderTexture active { get; set; }
    }

    public sealed class AudioClip : Object { public float length { get; set; } }
    public class Material : Object
    {
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 1f;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        public Color backgroundColor { get; set; }
        /// <summary>
        /// Render draws nothing in this stub. In Unity it renders the camera's view, into
        /// targetTexture when that is set.
        /// </summary>
        public void Render() { }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        /// <summary>
        /// No sound plays in this stub. Unlike in Unity, isPlaying stays true after a non-looping
        /// clip would have ended, until Pause or Stop clears it.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
    }

    public sealed class ParticleSystem : Component
    {
        public float startLifetime { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// No particles are emitted here. isPlaying only follows calls to Play and Stop, with no
        /// end of lifetime.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Renderer : Component
    {
        Material mat;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get => mat ??= new Material { name = "Default-Material" }; set => mat = value; }
        public Material material { get => sharedMaterial; set => mat = value; }
        public int sortingOrder { get; set; }
    }
    public sealed class SpriteRenderer : Renderer { public Color color { get; set; } = Color.white; }

    public class Collider : Component { public bool enabled { get; set; } = true; }
    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    // No Android here: every caller catches.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) => throw new UnityException("AndroidJavaObject: no Android here (" + className + ")");
        protected AndroidJavaObject() { }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) => throw new UnityException("no Android here");
        public void Call(string methodName, params object[] args) => throw new UnityException("no Android here");
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => throw new UnityException("no Android here");
        public FieldType GetStatic<FieldType>(string fieldName) => throw new UnityException("no Android here");
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) => throw new UnityException("AndroidJavaClass: no Android here (" + className + ")");
    }

    // ---------- WWW: real HTTP ----------
    sealed class EnvProxy : System.Net.IWebProxy
    {
        internal static Uri Current { get { var p = Environment.GetEnvironmentVariable("http_proxy"); return string.IsNullOrEmpty(p) ? null : new Uri(p); } }
        public System.Net.ICredentials Credentials { get; set; }
        public Uri GetProxy(Uri destination) => Current;
        public bool IsBypassed(Uri host) => Current == null;
    }

    public sealed class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { Proxy = new EnvProxy(), UseProxy = true }) { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool done;
        byte[] body = new byte[0];
        string err;
        Texture2D tex;
        public string url { get; }
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();

        // Requests not yet answered: Host.RunUntil holds simulated time while there are any.
        internal static int InFlight;

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        // GET, or POST when there is data.
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            System.Threading.Interlocked.Increment(ref InFlight);
            Task.Run(() => Fetch(url, postData, headers));
        }

        async Task Fetch(string u, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var target = new Uri(u);
                // The proxy (env http_proxy) is read per request (EnvProxy). There is no TLS on this machine, so with a
                // proxy every request, https:// ones included, goes to it as plain HTTP with the absolute URL.
                if (EnvProxy.Current != null) target = new UriBuilder(target) { Scheme = "http", Port = target.IsDefaultPort ? 80 : target.Port }.Uri;
                else if (!target.IsLoopback) throw new HttpRequestException("cannot reach " + target.Host + ": no proxy set (http_proxy)");
                var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, target);
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null)
                    foreach (var h in headers)
                        if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && req.Content != null)
                        { req.Content.Headers.Remove("Content-Type"); req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
                        else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using var resp = await client.SendAsync(req);
                body = await resp.Content.ReadAsByteArrayAsync();
                foreach (var h in resp.Headers.Concat(resp.Content.Headers)) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (Exception e) { err = e.InnerException?.Message ?? e.Message; }
            done = true;
            System.Threading.Interlocked.Decrement(ref InFlight);
        }

        public bool isDone => done;
        /// <summary>
        /// Unity reports fractional download progress. Here progress jumps from 0 to 1 only when
        /// the whole response has arrived.
        /// </summary>
        public float progress => done ? 1f : 0f;
        public string error => done ? err : null;
        public byte[] bytes => done ? body : new byte[0];
        public string text => done ? Encoding.UTF8.GetString(body) : "";
        public Texture2D texture
        {
            get
            {
                if (!done) return new Texture2D(2, 2);
                if (tex == null) { tex = new Texture2D(8, 8) { name = url }; tex.LoadImage(body); }
                return tex;
            }
        }
        public void Dispose() { }
        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "").Replace("%20", "+");
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString((s ?? "").Replace('+', ' '));
    }
}
