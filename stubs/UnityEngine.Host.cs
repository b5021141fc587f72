// Stand-in for the Unity engine core, part 2: the frame loop and object lifecycle (Engine), and the host's API
// (Host) that the example and the tests use to run the scripts in simulated or real time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    // The host's part (not Unity API).
    public static class Host
    {
        public static Action<string> Output = Console.WriteLine;   // every printed line goes here
        public static string PersistentDataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") is string p && p.Length > 0
            ? p : Path.Combine(Environment.CurrentDirectory, "persistent");
        static bool backPending;
        static float fixedAcc;
        internal static void Print(string line) => Output?.Invoke(line);

        // Ends the scene: everything destroyed (OnDestroy called), invokes and coroutines dropped, time and input reset,
        // PlayerPrefs reloaded from their file.
        public static void Reset()
        {
            foreach (var g in Engine.roots.ToList()) Engine.DestroyNow(g);
            Engine.roots.Clear(); Engine.behaviours.Clear(); Engine.invokes.Clear(); Engine.coroutines.Clear(); Engine.destroyQueue.Clear();
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = 0; Time.timeScale = 1; Time.frameCount = 0;
            fixedAcc = 0; backPending = false; Input.backPressed = false; RenderTexture.active = null;
            PlayerPrefs.Reload();
            Unibiller.Reset();   // billing's static handlers belong to the scene that ended
            GoogleMobileAds.Api.RewardBasedVideoAd.Reset();   // so do the ads'
        }

        // One frame: Start, FixedUpdate (60 Hz, as many as fit), Update, invokes and coroutines, LateUpdate, then Destroy.
        public static void Step(float deltaTime = 1f / 60f)
        {
            Input.backPressed = backPending; backPending = false;
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.realtimeSinceStartup += deltaTime;
            float dt = deltaTime * Time.timeScale;
            Time.deltaTime = dt;
            Engine.AwakeAll();
            foreach (var b in Engine.Live()) if (!b.started && b.enabled) { b.started = true; Engine.Call(b, "Start"); }
            fixedAcc += dt;
            float t0 = Time.time;
            // FixedUpdate runs as many times as fixedAcc holds, with no cap. Unity differs: it
            // limits a long frame's catch-up with Time.maximumDeltaTime. Host.Run caps each step
            // at 0.1 s, but Step called directly with a large deltaTime runs every fixed step it
            // covers.
            while (fixedAcc >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                fixedAcc -= Time.fixedDeltaTime;
                Time.time += Time.fixedDeltaTime; Time.deltaTime = Time.fixedDeltaTime;
                foreach (var b in Engine.Live()) if (b.started && b.enabled) Engine.Call(b, "FixedUpdate");
            }
            Time.time = t0 + dt; Time.deltaTime = dt;
            foreach (var b in Engine.Live()) if (b.started && b.enabled) Engine.Call(b, "Update");
            Engine.RunInvokes();
            Engine.RunCoroutines();
            foreach (var b in Engine.Live()) if (b.started && b.enabled) Engine.Call(b, "LateUpdate");
            Engine.EndOfFrame();
            Input.backPressed = false;
        }

        // Steps frames (sleeping ~1 ms of real time each) until condition() holds; false when a bound is hit.
        public static bool RunUntil(Func<bool> condition, float maxSimSeconds = 60f, double maxRealSeconds = 30)
        {
            var sw = Stopwatch.StartNew();
            float sim = 0;
            while (true)
            {
                if (condition()) return true;
                if (sim >= maxSimSeconds || sw.Elapsed.TotalSeconds >= maxRealSeconds) return false;
                // Simulated time runs faster than the wall clock: it waits for HTTP answers, as if they came at once.
                if (WWW.InFlight > 0) { Thread.Sleep(1); continue; }
                Step();
                sim += 1f / 60f;
                Thread.Sleep(1);
            }
        }

        // Real-time loop at 60 fps until stop() is true.
        public static void Run(Func<bool> stop)
        {
            var sw = Stopwatch.StartNew();
            double last = 0;
            while (!stop())
            {
                double now = sw.Elapsed.TotalSeconds;
                Step((float)Math.Min(now - last, 0.1));
                last = now;
                double wait = 1.0 / 60 - (sw.Elapsed.TotalSeconds - now);
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        public static void PressBack() => backPending = true;

        // Takes go and its children out of the scene: nothing runs on it and GameObject.Find doesn't see it.
        public static void MakePrefab(GameObject go)
        {
            if (go.tr.parentTr != null) Engine.SetParent(go.tr, null);
            if (go.activeInHierarchy) Engine.Deactivate(go);
            go.prefab = true;
        }

        public static string PathOf(GameObject go)
        {
            if (go.pendingRoot != null) return PathOf(go.pendingRoot.go) + "/" + go.pendingPath;
            var names = new List<string>();
            for (var t = go.tr; t != null; t = t.parentTr) names.Insert(0, t.go.name);
            return string.Join("/", names);
        }
    }

    // Scene state and lifecycle.
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal sealed class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

        // Behaviours that run this frame (awake, on an active object).
        internal static IEnumerable<MonoBehaviour> Live() =>
            behaviours.ToList().Where(b => !b.destroyed && b.awoken && b.go.activeInHierarchy);

        // ----- messages by reflection (private methods too) -----
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        // Calls a message if the behaviour has it; an exception is logged and the frame goes on.
        internal static void Call(MonoBehaviour b, string name)
        {
            var m = FindMethod(b.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return;
            var r = Invoke(b, m, null);
            if (r is IEnumerator e) StartCoroutine(b, e, null);
        }

        internal static object Invoke(MonoBehaviour b, MethodInfo m, object arg)
        {
            try { return m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e, b, m.Name); }
            catch (Exception e) { LogException(e, b, m.Name); }
            return null;
        }
        internal static void LogException(Exception e, Object where, string method) =>
            Debug.LogError("Exception in " + where?.GetType().Name + "." + method + " on " + PathOrName(where) + ": " + e);
        static string PathOrName(Object o) => o is Component c && c.go != null ? Host.PathOf(c.go) : o?.name;

        internal static void SendMessage(GameObject g, string name, object value, bool require)
        {
            bool found = false;
            if (g.activeInHierarchy)
                foreach (var b in g.comps.OfType<MonoBehaviour>().ToList())
                {
                    var m = FindMethod(b.GetType(), name);
                    if (m == null || b.destroyed) continue;
                    found = true;
                    Invoke(b, m, value);
                }
            if (!found && require) Debug.LogError("SendMessage " + name + " has no receiver! (" + Host.PathOf(g) + ")");
        }

        // ----- lifecycle -----
        internal static Component AddComponent(GameObject g, Type type)
        {
            if (type == typeof(Transform)) return g.tr;
            var c = New(type);
            c.go = g;
            g.comps.Add(c);
            if (c is MonoBehaviour b) { behaviours.Add(b); if (g.activeInHierarchy) Wake(b); }
            return c;
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.onEnabled && !b.destroyed && b.go.activeInHierarchy) { b.onEnabled = true; Call(b, "OnEnable"); }
        }

        // Awake/OnEnable for every behaviour under g that is now active in hierarchy (parents first).
        internal static void Activate(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (var b in g.comps.OfType<MonoBehaviour>().ToList()) if (!b.destroyed) Wake(b);
            foreach (var ch in g.tr.children.ToList()) if (ch.go.activeSelfFlag) Activate(ch.go);
        }

        // OnDisable for the subtree and its coroutines stop (invokes go on, as in Unity).
        internal static void Deactivate(GameObject g)
        {
            foreach (var b in g.comps.OfType<MonoBehaviour>().ToList())
            {
                StopCoroutines(b);
                if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
            }
            foreach (var ch in g.tr.children.ToList()) if (ch.go.activeSelfFlag) Deactivate(ch.go);
        }

        internal static void AwakeAll() { foreach (var r in roots.ToList()) if (!r.destroyed) Activate(r); }

        internal static void SetActive(GameObject g, bool value)
        {
            if (g.activeSelfFlag == value) return;
            bool was = g.activeInHierarchy;
            g.activeSelfFlag = value;
            if (g.activeInHierarchy && !was) Activate(g);
            else if (!value && was) Deactivate(g);
        }

        internal static void Enable(MonoBehaviour b) { if (b.awoken && b.go.activeInHierarchy) Wake(b); }
        internal static void Disable(MonoBehaviour b) { if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); } }

        internal static void SetParent(Transform t, Transform p)
        {
            p?.go.Use();
            if (t.parentTr == p) return;
            bool was = t.go.activeInHierarchy;
            if (t.parentTr != null) t.parentTr.children.Remove(t); else roots.Remove(t.go);
            t.parentTr = p;
            if (p != null) p.children.Add(t); else roots.Add(t.go);
            bool now = t.go.activeInHierarchy;
            if (now && !was) Activate(t.go);
            else if (!now && was) Deactivate(t.go);
        }

        // A pending Transform.Find result joins the tree under its path (creating the objects between).
        internal static void Materialize(GameObject g)
        {
            var t = g.pendingRoot; var parts = g.pendingPath.Split('/', StringSplitOptions.RemoveEmptyEntries);
            g.pendingRoot = null; g.pendingPath = null;
            if (t.go.pendingRoot != null) t.go.Use();
            for (int i = 0; i < parts.Length - 1; i++)
            {
                var next = t.children.FirstOrDefault(c => c.go.name == parts[i] && !c.destroyed);
                if (next == null) { var n = new GameObject(parts[i], false); n.tr.parentTr = t; t.children.Add(n.tr); next = n.tr; }
                t = next;
            }
            g.tr.parentTr = t;
            t.children.Add(g.tr);
        }

        // ----- destroy -----
        internal static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToList(); destroyQueue.Clear();
                foreach (var o in list) if (!o.destroyed) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) Deactivate(g);
                DestroyTree(g);
                if (g.tr.parentTr != null) g.tr.parentTr.children.Remove(g.tr); else roots.Remove(g);
            }
            else if (o is Transform t) DestroyNow(t.go);
            else if (o is Component c)
            {
                if (c is MonoBehaviour b) { Disable(b); Gone(b); }
                c.destroyed = true;
                c.go?.comps.Remove(c);
            }
            else o.destroyed = true;
        }

        // A script's constructor may take only optional parameters (SharingManager's does): they get their defaults.
        static Component New(Type t)
        {
            var k = t.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).OrderBy(x => x.GetParameters().Length).First();
            return (Component)k.Invoke(k.GetParameters().Select(x => x.DefaultValue).ToArray());
        }

        static void DestroyTree(GameObject g)
        {
            // The object's own OnDestroy runs first, while its children can still be found.
            foreach (var c in g.comps.ToList()) { if (c is MonoBehaviour b) Gone(b); c.destroyed = true; }
            foreach (var ch in g.tr.children.ToList()) DestroyTree(ch.go);
            g.destroyed = true;
        }

        static void Gone(MonoBehaviour b)
        {
            StopCoroutines(b);
            invokes.RemoveAll(i => i.owner == b);
            if (b.awoken && !b.destroyed) { b.destroyed = true; Call(b, "OnDestroy"); }
            b.destroyed = true;
            behaviours.Remove(b);
        }

        // ----- invokes -----
        internal static void AddInvoke(MonoBehaviour b, string name, float time, float repeat)
        {
            var m = FindMethod(b.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) { Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + name + " couldn't be called."); return; }
            invokes.Add(new Invocation { owner = b, method = name, at = Time.time + Math.Max(time, 0), repeat = repeat });
        }

        internal static void RunInvokes()
        {
            foreach (var i in invokes.ToList())
            {
                if (!invokes.Contains(i) || i.at > Time.time) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
                Invoke(i.owner, FindMethod(i.owner.GetType(), i.method), null);
            }
        }

        // ----- coroutines -----
        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (b.destroyed || !b.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + b.go.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = b, routine = routine, method = name };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour b) { foreach (var c in coroutines) if (c.owner == b) c.done = true; }

        // Runs the routine to its next yield and records what it waits for.
        static void Advance(Coroutine c)
        {
            c.waitFor = null; c.child = null; c.frame = Time.frameCount;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { LogException(e, c.owner, c.method ?? "coroutine"); more = false; }
            if (!more) { c.done = true; return; }
            switch (c.routine.Current)
            {
                case WaitForSeconds w: c.waitUntil = Time.time + w.seconds; break;
                case WWW www: c.waitFor = www; break;
                case Coroutine sub: c.waitFor = sub; break;
                case IEnumerator e: c.waitFor = c.child = StartCoroutine(c.owner, e, null); break;
                // Any yield instruction not matched above also waits exactly one frame here. Unity
                // differs: WaitForEndOfFrame resumes later in the same frame, and
                // WaitForFixedUpdate resumes after the next physics step.
                default: c.waitUntil = Time.time; c.waitFor = "frame"; break;   // null and anything else: next frame
            }
        }

        internal static void RunCoroutines()
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                if (c.frame >= Time.frameCount) continue;   // at least one frame passes between resumes
                bool ready = c.waitFor switch
                {
                    WWW w => w.isDone,
                    Coroutine sub => sub.done,
                    "frame" => true,
                    _ => Time.time >= c.waitUntil,
                };
                if (ready) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ----- finding -----
        // By name, or by path ("A/B" ends with A/B; "/A/B" from a root).
        internal static GameObject FindObject(string name)
        {
            var parts = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
            bool rooted = name.StartsWith("/");
            bool Match(GameObject g)
            {
                var t = g.tr;
                for (int i = parts.Length - 1; i >= 0; i--, t = t.parentTr)
                    if (t == null || t.go.name != parts[i]) return false;
                return !rooted || t == null;
            }
            GameObject Search(GameObject g)
            {
                if (g.destroyed || !g.activeInHierarchy) return null;
                if (Match(g)) return g;
                foreach (var ch in g.tr.children) { var r = Search(ch.go); if (r != null) return r; }
                return null;
            }
            foreach (var r in roots.ToList()) { var f = Search(r); if (f != null) return f; }
            return null;
        }

        // ----- copies (Instantiate, NGUITools.AddChild) -----
        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        internal static Object Clone(Object original, Transform parent)
        {
            if (original is Component comp) { var gc = (GameObject)Clone(comp.gameObject, parent); return gc.comps[comp.go.comps.IndexOf(comp)]; }
            // Only GameObjects and components can be copied here; any other Object throws. Unity's
            // Instantiate copies any UnityEngine.Object, such as a ScriptableObject.
            if (original is not GameObject src) throw new ArgumentException("Instantiate: cannot copy " + original?.GetType().Name);
            src.Use();
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(src, map);
            copy.name = src.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            parent?.go.Use();
            copy.tr.parentTr = parent;
            if (parent != null) parent.children.Add(copy.tr); else roots.Add(copy);
            Activate(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, false) { activeSelfFlag = src.activeSelfFlag, layerValue = src.layerValue, tag = src.tag };
            g.tr.CopyLocal(src.tr);
            map[src] = g; map[src.tr] = g.tr;
            foreach (var c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var n = New(c.GetType());
                n.go = g; g.comps.Add(n); map[c] = n;
                if (n is MonoBehaviour b) behaviours.Add(b);
            }
            foreach (var ch in src.tr.children)
            {
                if (ch.destroyed) continue;
                var cc = CopyTree(ch.go, map);
                cc.tr.parentTr = g.tr; g.tr.children.Add(cc.tr);
            }
            return g;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && !engineBases.Contains(t); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => !typeof(Delegate).IsAssignableFrom(x.FieldType)));
            return fieldCache[type] = list.ToArray();
        }

        // Field values copied; references into the copied hierarchy point at the copies.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).enabledRaw = fb.enabled;
            // Every instance field that is not a delegate is copied, private and non-serialized
            // ones included, up to the engine base classes. Unity copies only serialized fields.
            // Arrays and List<T> get new containers with their Objects remapped, but any other
            // reference value is shared between the original and the copy. Examples are a nested
            // class instance or a dictionary, which Unity would deep-copy when serializable or
            // leave at its default otherwise.
            foreach (var f in Fields(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var na = (Array)a.Clone();
                    for (int i = 0; i < na.Length; i++) if (na.GetValue(i) is Object) na.SetValue(Remap(na.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) nl.Add(Remap(x, map));
                    return nl;
                default: return v;
            }
        }
    }
}
