// Stand-in for Unity's GameObject, written for this project: components, tags, activity,
// SendMessage and the Find helpers over the stand-in's world (Engine.cs).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the object's components in a list headed by the transform built in the constructor,
    /// adds every non-asset object to Engine.objects, and answers component, tag and name lookups
    /// by walking those lists and the transform children, passing over destroyed entries.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeSelfFlag = true, isAsset, keep;
        string tagValue = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false) { }
        /// <summary>typeof(RectTransform) among the types gives the object a RectTransform.</summary>
        public GameObject(string name, params System.Type[] components) : this(name, System.Array.IndexOf(components, typeof(RectTransform)) >= 0, false)
        {
            foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, bool rect, bool asset)
        {
            this.name = name;
            isAsset = asset;
            tr = rect ? new RectTransform() : new Transform();
            tr.go = this;
            components.Add(tr);
            if (!asset) Engine.objects.Add(this);
        }

        public Transform transform => tr;
        /// <summary>
        /// Any string is kept as the tag here, and null becomes "Untagged"; Unity throws a
        /// UnityException for a tag not defined in the tag manager.
        /// </summary>
        public string tag { get => tagValue; set => tagValue = value ?? "Untagged"; }
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => activeSelfFlag && !destroyed && (tr.parentT == null || tr.parentT.go.activeInHierarchy);
        public void SetActive(bool value) => Engine.SetActive(this, value);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(System.Type componentType) => Engine.AddComponent(this, componentType);

        public T GetComponent<T>() { foreach (var c in components) if (!c.destroyed && c is T t) return t; return default; }
        public Component GetComponent(System.Type type) { foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in components) if (!c.destroyed && c is T t) l.Add(t); return l.ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { var l = new List<T>(); Collect(this, includeInactive, l, true); return l.Count > 0 ? l[0] : default; }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var l = new List<T>(); Collect(this, includeInactive, l, false); return l.ToArray(); }
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parentT)
                if (t.go.activeInHierarchy) { T c = t.go.GetComponent<T>(); if (c != null) return c; }
            return default;
        }
        static void Collect<T>(GameObject g, bool inactive, List<T> into, bool first)
        {
            if (inactive || g.activeInHierarchy) into.AddRange(g.GetComponents<T>());
            foreach (var ch in g.tr.children.ToArray()) { if (first && into.Count > 0) return; Collect(ch.go, inactive, into, first); }
        }

        /// <summary>Calls the method on every script of this (active) object that has it, private
        /// methods included; logs "SendMessage X has no receiver!" when none has it and one is required.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            if (activeInHierarchy)
                foreach (var c in components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && Engine.FindMessage(mb.GetType(), methodName, value != null, false) != null)
                    { found = true; Engine.Call(mb, methodName, value, value != null); }
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>An active object by name, or by path "Parent/Child".</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var g in Engine.objects.ToArray())
                    if (!g.destroyed && g.tr.parentT == null && g.name == parts[0]) { var t = g.tr.Find(parts[1]); if (t != null && t.go.activeInHierarchy) return t.go; }
                return null;
            }
            foreach (var g in Engine.objects.ToArray()) if (!g.destroyed && g.activeInHierarchy && g.name == name) return g;
            return null;
        }
        public static GameObject FindWithTag(string tag) { var a = FindGameObjectsWithTag(tag); return a.Length > 0 ? a[0] : null; }
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        /// <summary>
        /// An undefined tag simply gives an empty array in this stub, whereas Unity throws a
        /// UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var l = new List<GameObject>();
            foreach (var g in Engine.objects.ToArray()) if (!g.destroyed && g.activeInHierarchy && g.tagValue == tag) l.Add(g);
            return l.ToArray();
        }
    }
}
