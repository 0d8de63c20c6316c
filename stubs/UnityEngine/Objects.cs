// Stands in for UnityEngine's object model: Object (with Unity's null semantics for destroyed
// objects, Instantiate, Destroy, FindObjectsOfType), GameObject, Component, Behaviour,
// MonoBehaviour and the coroutine yield types.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
#pragma warning disable 660, 661 // == follows Unity (a destroyed object equals null); Equals stays by reference
    public class Object
    {
        static int lastId;
        internal int id = ++lastId;
        internal bool destroyed;
        string objName;
        internal void NewId() { id = ++lastId; destroyed = false; }
        public virtual string name { get => objName; set => objName = value; }

        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (Alive(obj)) EngineLoop.Destroy(obj, t); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Clone(original, parent, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Cloner.Clone(original, parent, (position, rotation));

        // Components of type T on active objects, in hierarchy order (roots in creation order).
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var g in EngineLoop.roots.ToArray()) GameObject.Walk(g, list, false, false);
            return list.ToArray();
        }
    }
#pragma warning restore 660, 661

    public sealed class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool self = true;
        /// <summary>
        /// Any string is accepted as a tag in this stub; Unity throws when a tag is set that is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tr = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            tr.go = this;
            comps.Add(tr);
            EngineLoop.roots.Add(this);
            if (components != null)
                foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => self;
        public bool activeInHierarchy => !destroyed && self && (tr.parentT == null || tr.parentT.go.activeInHierarchy);
        public void SetActive(bool value) { if (self == value) return; self = value; EngineLoop.Refresh(this); }
        public bool CompareTag(string tag) => this.tag == tag;

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            EngineLoop.Register(c);
            if (c is MonoBehaviour mb) EngineLoop.Refresh(mb);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in comps) if (c is T t) l.Add(t); return l.ToArray(); }
        // The object itself and its descendants, depth first; descendants whose object is not
        // active (activeSelf) are skipped unless includeInactive.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>(); Walk(this, l, includeInactive, true); return l.Count > 0 ? l[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>(); Walk(this, l, includeInactive, true); return l.ToArray();
        }
        internal static void Walk<T>(GameObject g, List<T> found, bool inactive, bool root)
        {
            if (!root && !inactive && !g.self) return;
            foreach (var c in g.comps) if (c is T t) found.Add(t);
            foreach (var ch in g.tr.children.ToArray()) Walk(ch.go, found, inactive, false);
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            var l = new List<Transform>();
            foreach (var g in EngineLoop.roots.ToArray()) Walk(g, l, false, false);
            foreach (var t in l) if (t.go.tag == tag) return t.go;
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.tr;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string tag) => go.CompareTag(tag);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool on = true;
        public bool enabled
        {
            get => on;
            set { if (on == value) return; on = value; if (this is MonoBehaviour mb) EngineLoop.Refresh(mb); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live; // live: OnEnable has run and OnDisable not since
        public void Invoke(string methodName, float time) { EngineLoop.Invoke(this, methodName, time); }
        public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) => EngineLoop.IsInvoking(this, methodName);
        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { internal Coroutine() { } }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
