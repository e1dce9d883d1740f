// Stand-in for Unity's Object, Component, Behaviour and MonoBehaviour (with coroutines, Invoke and
// the yield instructions), written for this project. The world they live in is Engine.cs.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal bool destroyed;
        internal int instanceId = ++lastId;
        string objName = "";

        public virtual string name { get => objName; set => objName = value ?? ""; }
        internal Object CloneShallow() { var o = (Object)MemberwiseClone(); o.instanceId = ++lastId; o.destroyed = false; return o; }
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        /// <summary>Unity's null: a destroyed object is false and == null.</summary>
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other) || (other == null && destroyed);
        public override int GetHashCode() => instanceId;

        public static Object Instantiate(Object original) => Engine.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Instantiate(original, null, false, position, rotation);

        /// <summary>Takes effect at the end of the frame, or t seconds (scaled time) later.</summary>
        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        [System.Obsolete("use Object.Destroy")] public static void DestroyObject(Object obj, float t = 0f) => Engine.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);

        public static Object FindObjectOfType(System.Type type) { foreach (Object o in Engine.FindAll(type)) return o; return null; }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object { var l = new List<T>(); foreach (Object o in Engine.FindAll(typeof(T))) l.Add((T)o); return l.ToArray(); }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled
        {
            get => enabledFlag;
            set { if (enabledFlag == value) return; enabledFlag = value; if (this is MonoBehaviour mb) Engine.EnabledChanged(mb); }
        }
        public bool isActiveAndEnabled => enabledFlag && go != null && go.activeInHierarchy && !go.isAsset;
    }

    public class MonoBehaviour : Behaviour
    {
        // Lifecycle flags, kept by Engine.
        internal bool awoken, onEnabled, started;


        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        /// <summary>Finds a method (private too) returning IEnumerator with 0 or 1 parameter.</summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMessage(GetType(), methodName, value != null, true);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object[] args = m.GetParameters().Length == 1 ? new[] { Engine.ConvertArg(value, m.GetParameters()[0]) } : null;
            return Engine.StartCoroutine(this, (IEnumerator)Engine.Invoke(m, this, args), methodName);
        }
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.name == methodName);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.root == routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
    }

    // ---- yield instructions ----
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string name;
        internal bool done;
        internal object wait;
        internal int frame;
        internal double until;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        /// <summary>Counts scaled time: with Time.timeScale 0 it never elapses.</summary>
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    // ---- attributes: SerializeField and RequireComponent are honoured, Tooltip is a marker ----
    [System.AttributeUsage(System.AttributeTargets.Field)] public sealed class SerializeField : System.Attribute { }
    /// <summary>
    /// The tooltip text is dropped in this stub, unlike Unity's TooltipAttribute, which keeps it in
    /// its tooltip field.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field)] public sealed class TooltipAttribute : System.Attribute { public TooltipAttribute(string tooltip) { } }
    /// <summary>AddComponent adds the named components first when they are missing.</summary>
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : System.Attribute
    {
        /// <summary>
        /// This stub takes only one type per attribute, while Unity's RequireComponent also has
        /// constructors for two or three types, kept in m_Type1 and m_Type2.
        /// </summary>
        public System.Type m_Type0;
        public RequireComponent(System.Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
