// Stands in for Unity's player loop: messages found by name, Invoke, coroutines, deferred
// Destroy and the frame order. EngineLoop is the stand-in's own host-facing class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal const float Step = 0.02f;
        internal static int frame;
        internal static double time;
        internal static List<GameObject> roots = new List<GameObject>();
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<Action> posted = new List<Action>();
        class Timed { public MonoBehaviour owner; public string method; public double due; }
        class Routine { public MonoBehaviour owner; public IEnumerator it; public int kind, frame; public double due; } // kind 0 next frame, 1 seconds, 2 end of frame
        static List<Timed> invokes = new List<Timed>();
        static List<Routine> routines = new List<Routine>();
        static List<(Object obj, double due)> destroys = new List<(Object, double)>();

        // Runs a at the start of the next frame.
        internal static void Post(Action a) { posted.Add(a); }

        // One frame of 0.02 s: posted work, Start, FixedUpdate, physics, Update, due Invokes and
        // coroutines, end-of-frame coroutines, then due destroys.
        public static void Frame()
        {
            frame++;
            time = frame * 0.02;
            Input.NextFrame();
            behaviours.RemoveAll(b => b.destroyed);
            var p = posted; posted = new List<Action>();
            foreach (var a in p)
                try { a(); } catch (Exception e) { Console.Error.WriteLine("Exception: " + e); }
            foreach (var mb in behaviours.ToArray()) StartOnce(mb);
            // FixedUpdate runs exactly once per frame on a fixed 0.02 s step, whereas Unity runs
            // it zero or more times per frame, as the real frame time requires.
            Pass("FixedUpdate");
            Physics2D.Simulate();
            Pass("Update");
            foreach (var inv in invokes.Where(i => i.due <= time + 1e-5).OrderBy(i => i.due).ToList())
            {
                invokes.Remove(inv);
                if (!inv.owner.destroyed) Send(inv.owner, inv.method);
            }
            foreach (var r in routines.Where(r => r.frame < frame && (r.kind == 0 || r.kind == 1 && r.due <= time + 1e-5)).ToList()) Resume(r);
            foreach (var r in routines.Where(r => r.kind == 2).ToList()) Resume(r);
            foreach (var d in destroys.Where(d => d.due <= time + 1e-5).ToList()) { destroys.Remove(d); Kill(d.obj); }
        }

        // Runs frames for that much game time.
        public static void Run(float seconds) { for (int i = (int)Math.Round(seconds / Step); i > 0; i--) Frame(); }

        // Forgets every object and all scheduled work, and sets the clock back to 0.
        public static void Reset()
        {
            foreach (var g in roots) foreach (var c in g.GetComponentsInChildren<Component>(true)) { c.destroyed = true; c.go.destroyed = true; }
            roots.Clear(); behaviours.Clear(); posted.Clear(); invokes.Clear(); routines.Clear(); destroys.Clear();
            Physics2D.Reset(); Input.Reset();
            frame = 0; time = 0;
        }

        static void StartOnce(MonoBehaviour mb)
        {
            if (mb.live && !mb.started) { mb.started = true; Send(mb, "Start"); }
        }

        static void Pass(string message)
        {
            foreach (var mb in behaviours.ToArray())
            {
                StartOnce(mb);
                if (mb.live) Send(mb, message);
            }
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            Physics2D.Register(c);
        }

        // Brings every MonoBehaviour of g and its descendants in line with its active state.
        internal static void Refresh(GameObject g)
        {
            foreach (var mb in g.GetComponentsInChildren<MonoBehaviour>(true)) Refresh(mb);
        }

        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken && mb.go.activeInHierarchy) { mb.awoken = true; Send(mb, "Awake"); }
            bool active = mb.go.activeInHierarchy, want = active && mb.on && !mb.destroyed;
            if (want && !mb.live) { mb.live = true; Send(mb, "OnEnable"); }
            else if (!want && mb.live) { mb.live = false; Send(mb, "OnDisable"); }
            if (!active) routines.RemoveAll(r => r.owner == mb);
        }

        static Dictionary<(Type, string), (MethodInfo m, bool arg)> methods = new Dictionary<(Type, string), (MethodInfo, bool)>();

        // Calls the named message on mb, whatever its access; an exception is logged, as Unity does.
        internal static void Send(MonoBehaviour mb, string name, object arg = null)
        {
            var type = mb.GetType();
            if (!methods.TryGetValue((type, name), out var found))
            {
                for (var t = type; found.m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    found.m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[(type, name)] = found = (found.m, found.m != null && found.m.GetParameters().Length == 1);
            }
            if (found.m == null) return;
            // The method's return value is dropped, so a Start or other message declared as an
            // IEnumerator never runs as a coroutine here, unlike Unity, which starts it as one.
            try { found.m.Invoke(mb, found.arg ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Console.Error.WriteLine("Exception in " + type.Name + "." + name + ": " + e.InnerException); }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new Timed { owner = owner, method = method, due = time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method) { invokes.RemoveAll(i => i.owner == owner && i.method == method); }
        internal static bool IsInvoking(MonoBehaviour owner, string method) => invokes.Exists(i => i.owner == owner && i.method == method);

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator it)
        {
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var r = new Routine { owner = owner, it = it };
            routines.Add(r);
            Advance(r);
            return new Coroutine();
        }

        static void Resume(Routine r)
        {
            if (!routines.Contains(r)) return;
            if (r.owner.destroyed || !r.owner.go.activeInHierarchy) { routines.Remove(r); return; }
            Advance(r);
        }

        static void Advance(Routine r)
        {
            bool more;
            try { more = r.it.MoveNext(); }
            catch (Exception e) { Console.Error.WriteLine("Exception in coroutine of " + r.owner.GetType().Name + ": " + e); more = false; }
            if (!more) { routines.Remove(r); return; }
            r.frame = frame;
            var cur = r.it.Current;
            // Anything else that is yielded, a Coroutine or a nested IEnumerator included, waits
            // only one frame, whereas Unity waits for a yielded Coroutine to finish.
            if (cur is WaitForSeconds w) { r.kind = 1; r.due = time + w.seconds; }
            else r.kind = cur is WaitForEndOfFrame ? 2 : 0;
        }

        internal static void Destroy(Object obj, float delay) { destroys.Add((obj, time + delay)); }

        // OnDisable and OnDestroy run, then the object is detached and counts as destroyed.
        static void Kill(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                var mbs = g.GetComponentsInChildren<MonoBehaviour>(true);
                foreach (var mb in mbs) if (mb.live) { mb.live = false; Send(mb, "OnDisable"); }
                foreach (var mb in mbs) if (mb.awoken) Send(mb, "OnDestroy");
                if (g.tr.parentT != null) g.tr.parentT.children.Remove(g.tr); else roots.Remove(g);
                foreach (var c in g.GetComponentsInChildren<Component>(true)) { c.destroyed = true; c.go.destroyed = true; }
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is silently ignored in this stub; Unity refuses it and
                // logs an error.
                if (c is Transform) return;
                if (c is MonoBehaviour mb)
                {
                    if (mb.live) { mb.live = false; Send(mb, "OnDisable"); }
                    if (mb.awoken) Send(mb, "OnDestroy");
                }
                c.go.comps.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
            invokes.RemoveAll(i => i.owner.destroyed);
            routines.RemoveAll(r => r.owner.destroyed);
        }
    }

    // Object.Instantiate: clones the whole tree of a GameObject with its components. Every field is
    // copied; references to objects of the original tree (also inside arrays, lists and
    // [Serializable] classes, and delegate targets) point at their clones.
    static class Cloner
    {
        static Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        internal static T Clone<T>(T original, Transform parent, (Vector3 pos, Quaternion rot)? place) where T : Object
        {
            var src = original as GameObject ?? (original as Component)?.go;
            if (src == null) throw new ArgumentException("The Object you want to instantiate is null or not a GameObject or component.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = Shell(src, map);
            foreach (var kv in map.ToList()) Copy(kv.Key, kv.Value, map);
            foreach (var o in map.Values.OfType<Object>().ToList())
            {
                o.NewId();
                if (o is MonoBehaviour mb) mb.awoken = mb.started = mb.live = false;
            }
            root.name = src.name + "(Clone)";
            var rt = root.tr;
            rt.parentT = parent;
            if (parent != null) parent.children.Add(rt); else EngineLoop.roots.Add(root);
            if (place != null) { rt.position = place.Value.pos; rt.rotation = place.Value.rot; }
            foreach (var c in root.GetComponentsInChildren<Component>(true)) EngineLoop.Register(c);
            if (root.activeInHierarchy) EngineLoop.Refresh(root);
            return (T)map[original];
        }

        static GameObject Shell(GameObject g, Dictionary<object, object> map)
        {
            var c = (GameObject)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(GameObject));
            map[g] = c;
            foreach (var comp in g.comps) map[comp] = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(comp.GetType());
            foreach (var ch in g.tr.children) Shell(ch.go, map);
            return c;
        }

        static void Copy(object from, object to, Dictionary<object, object> map)
        {
            var type = from.GetType();
            if (!fields.TryGetValue(type, out var fs))
            {
                var l = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    l.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                fields[type] = fs = l.ToArray();
            }
            // Every instance field is copied, private and non-serialized ones included, whereas
            // Unity's Instantiate copies only serialized fields and leaves the others as a fresh
            // instance has them.
            foreach (var f in fs) f.SetValue(to, Map(f.GetValue(from), map));
        }

        static object Map(object v, Dictionary<object, object> map)
        {
            if (v == null || v.GetType().IsValueType || v is string) return v;
            if (map.TryGetValue(v, out var m)) return m;
            if (v is Object) return v;
            if (v is Delegate d)
                return d.Target != null && map.TryGetValue(d.Target, out var target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
            if (v is Array a)
            {
                var b = (Array)a.Clone();
                if (!a.GetType().GetElementType().IsValueType) for (int i = 0; i < a.Length; i++) b.SetValue(Map(a.GetValue(i), map), i);
                return b;
            }
            var type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v) l.Add(Map(e, map));
                return l;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System"))
            {
                var c = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                map[v] = c;
                Copy(v, c, map);
                return c;
            }
            return v;
        }
    }
}
