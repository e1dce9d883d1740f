// Stand-in for the Unity engine's player loop and object world, written for this project: the live
// objects, script lifecycle (Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable,
// OnDestroy), coroutines, Instantiate's cloning, destroys and scene loads. The host drives it
// through StandIn.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
#pragma warning disable SYSLIB0050 // [Serializable] / [NonSerialized] are read the way Unity reads them

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();      // live objects, creation order
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>(); // every script, creation order
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        internal static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
        internal static readonly List<string> sceneOrder = new List<string>();
        internal static string activeScene = "", pendingScene;
        internal static int deferDepth;
        internal static bool inFixed;
        static double fixedAcc;
        static readonly Assembly engineAsm = typeof(Engine).Assembly;
        static readonly Dictionary<(System.Type, string, bool, bool), MethodInfo> methods = new Dictionary<(System.Type, string, bool, bool), MethodInfo>();
        static readonly Dictionary<(System.Type, bool), FieldInfo[]> fieldCache = new Dictionary<(System.Type, bool), FieldInfo[]>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static bool Live(GameObject g) => !ReferenceEquals(g, null) && !g.destroyed && !g.isAsset;
        internal static bool ActiveLive(GameObject g) => Live(g) && g.activeInHierarchy;
        static List<GameObject> Subtree(GameObject g, List<GameObject> into = null)
        {
            into = into ?? new List<GameObject>();
            into.Add(g);
            foreach (var c in g.tr.children.ToArray()) Subtree(c.go, into);
            return into;
        }

        // ---------------------------------------------------------------- messages
        /// <summary>A method named name (private and inherited too) with 0 or 1 parameter; with an argument
        /// the 1-parameter one is preferred, without it the 0-parameter one.</summary>
        internal static MethodInfo FindMessage(System.Type type, string name, bool withArg, bool coroutine)
        {
            var key = (type, name, withArg, coroutine);
            if (methods.TryGetValue(key, out var found)) return found;
            MethodInfo best = null, other = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && best == null; t = t.BaseType)
                foreach (var m in t.GetMethods(All))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || (coroutine && !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))) continue;
                    int n = m.GetParameters().Length;
                    if (n == (withArg ? 1 : 0)) { best = m; break; }
                    if (n <= 1 && other == null) other = m;
                }
            return methods[key] = best ?? other;
        }

        internal static object ConvertArg(object value, ParameterInfo p)
        {
            var t = p.ParameterType;
            if (value == null) return p.HasDefaultValue && !(p.DefaultValue is System.DBNull) ? p.DefaultValue : t.IsValueType ? System.Activator.CreateInstance(t) : null;
            if (t.IsInstanceOfType(value)) return value;
            if (value is System.IConvertible && typeof(System.IConvertible).IsAssignableFrom(t))
                try { return System.Convert.ChangeType(value, t, CultureInfo.InvariantCulture); } catch (System.Exception) { }
            return value;
        }

        internal static object Invoke(MethodInfo m, object target, object[] args) => m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);

        /// <summary>Runs a script's method; an exception is logged and kept in StandIn.Errors.</summary>
        internal static object SafeInvoke(MethodInfo m, object target, object[] args)
        {
            try { return Invoke(m, target, args); }
            catch (System.Exception e) { Record(e); return null; }
        }

        internal static void Record(System.Exception e) { StandIn.Errors.Add(e); Debug.LogException(e); }

        /// <summary>Calls a message on one script; an IEnumerator result runs as a coroutine (Start may be one).</summary>
        internal static object Call(MonoBehaviour mb, string name, object arg = null, bool withArg = false)
        {
            var m = FindMessage(mb.GetType(), name, withArg, false);
            if (m == null) return null;
            var ps = m.GetParameters();
            object r = SafeInvoke(m, mb, ps.Length == 1 ? new[] { ConvertArg(arg, ps[0]) } : null);
            if (r is IEnumerator e && name != "Awake") StartCoroutine(mb, e, null);
            return r;
        }

        /// <summary>Sends a message to every awake script on active objects (enabled ones only unless all).</summary>
        internal static void Broadcast(string name, object arg, bool withArg)
        {
            foreach (var mb in scripts.ToArray())
                if (!mb.destroyed && mb.awoken && ActiveLive(mb.go) && mb.enabledFlag) Call(mb, name, arg, withArg);
        }

        // ---------------------------------------------------------------- lifecycle
        internal static Component AddComponent(GameObject g, System.Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            { Debug.LogError("AddComponent asking for invalid type " + type); return null; }
            if (typeof(Transform).IsAssignableFrom(type)) return type.IsInstanceOfType(g.tr) ? g.tr : null;
            // Only the first type a RequireComponent names (m_Type0) is added when it is missing.
            // Unity adds each of the up to three types the attribute can name.
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && g.GetComponent(r.m_Type0) == null) AddComponent(g, r.m_Type0);
            var c = (Component)System.Activator.CreateInstance(type, true);
            Attach(g, c);
            if (c is MonoBehaviour mb) Wake(mb);
            return c;
        }

        static void Attach(GameObject g, Component c)
        {
            c.go = g;
            g.components.Add(c);
            if (c is MonoBehaviour mb) scripts.Add(mb);
            if (c is Rigidbody2D rb) bodies.Add(rb);
        }

        /// <summary>Awake (once) then OnEnable, for a script on an active live object; held back while building.</summary>
        static void Wake(MonoBehaviour mb)
        {
            if (deferDepth > 0 || mb.destroyed || !ActiveLive(mb.go)) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabledFlag && !mb.onEnabled && !mb.destroyed && ActiveLive(mb.go)) { mb.onEnabled = true; Call(mb, "OnEnable"); }
        }

        static void Activate(GameObject g)
        {
            if (deferDepth > 0) return;
            // An AudioSource is passed to a.Awake, which plays its clip only the first time.
            // Unity's playOnAwake plays the clip again each time the source is enabled or its
            // object is reactivated.
            foreach (var c in g.components.ToArray()) { if (!ActiveLive(g)) return; if (c is MonoBehaviour mb) Wake(mb); else if (c is AudioSource a) a.Awake(); }
            foreach (var ch in g.tr.children.ToArray()) { if (!ActiveLive(g)) return; if (ch.go.activeSelfFlag) Activate(ch.go); }
        }

        static void Deactivate(GameObject g)
        {
            foreach (var o in Subtree(g))
                foreach (var c in o.components.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
                        StopCoroutines(mb, x => true);
                    }
        }

        internal static void SetActive(GameObject g, bool value)
        {
            if (g.activeSelfFlag == value) return;
            bool was = ActiveLive(g);
            g.activeSelfFlag = value;
            bool now = ActiveLive(g);
            if (!was && now) Activate(g); else if (was && !now) Deactivate(g);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.enabledFlag) { if (deferDepth == 0 && mb.awoken && !mb.onEnabled && ActiveLive(mb.go)) { mb.onEnabled = true; Call(mb, "OnEnable"); } }
            else if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
        }

        internal static void SetParent(Transform child, Transform p, bool worldStays)
        {
            if (p != null && p.IsChildOf(child)) { Debug.LogError("Cannot parent " + child.name + " under its own child."); return; }
            GameObject g = child.go;
            Vector3 wp = child.position; Quaternion wr = child.rotation;
            bool was = ActiveLive(g), wasAsset = g.isAsset;
            child.parentT?.children.Remove(child);
            child.parentT = p;
            p?.children.Add(child);
            if (worldStays) { child.position = wp; child.rotation = wr; }
            bool asset = p != null ? p.go.isAsset : wasAsset;
            if (asset != wasAsset) { SetAsset(g, asset); was = false; }
            bool now = ActiveLive(g);
            if (!was && now) Activate(g); else if (was && !now) Deactivate(g);
        }

        /// <summary>Moves a hierarchy out of the world (an asset) or into it; leaving it disables its scripts.</summary>
        internal static void SetAsset(GameObject g, bool asset)
        {
            if (asset && ActiveLive(g)) Deactivate(g);
            foreach (var o in Subtree(g)) { if (o.isAsset == asset) continue; o.isAsset = asset; if (asset) objects.Remove(o); else objects.Add(o); }
        }

        /// <summary>Runs build with Awake/OnEnable held back, then wakes every active object in creation order.</summary>
        internal static void Build(System.Action build)
        {
            deferDepth++;
            try { build?.Invoke(); }
            catch (System.Exception e) { Record(e); }
            finally { deferDepth--; }
            if (deferDepth == 0)
                foreach (var g in objects.ToArray())
                    foreach (var c in g.components.ToArray())
                        if (!ActiveLive(g)) break; else if (c is MonoBehaviour mb) Wake(mb); else if (c is AudioSource a) a.Awake();
        }

        // ---------------------------------------------------------------- frame
        internal static void Step(float frameTime)
        {
            Time.BeginFrame(frameTime);
            Input.Poll();
            RunStarts();
            float fdt = Time.fixedDeltaTime;
            fixedAcc += Time.deltaTime;
            while (fdt > 0f && fixedAcc >= fdt - 1e-7)
            {
                fixedAcc -= fdt;
                inFixed = true;
                try
                {
                    ForEachScript("FixedUpdate");
                    if (StandIn.MoveBodies) foreach (var rb in bodies.ToArray()) if (!rb.destroyed && ActiveLive(rb.go)) rb.Integrate(fdt);
                    foreach (var c in coroutines.ToArray()) if (!c.done && c.wait is WaitForFixedUpdate) Advance(c);
                }
                finally { inFixed = false; }
            }
            ForEachScript("Update");
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !ActiveLive(c.owner.go)) { c.done = true; continue; }
                if (Ready(c)) Advance(c);
            }
            ForEachScript("LateUpdate");
            foreach (var c in coroutines.ToArray()) if (!c.done && c.wait is WaitForEndOfFrame) Advance(c);
            double now = Time.timeD + 1e-6;
            foreach (var d in destroys.ToArray()) if (d.Value <= now) { destroys.Remove(d); DestroyNow(d.Key); }
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadSceneNow(s); }
            coroutines.RemoveAll(c => c.done);
            scripts.RemoveAll(s => s.destroyed);
            bodies.RemoveAll(b => b.destroyed);
            objects.RemoveAll(o => o.destroyed);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                var due = scripts.FindAll(s => !s.started && s.onEnabled && !s.destroyed);
                if (due.Count == 0) return;
                foreach (var s in due) if (!s.started && s.onEnabled && !s.destroyed) { s.started = true; Call(s, "Start"); }
            }
        }

        static void ForEachScript(string name)
        {
            foreach (var s in scripts.ToArray())
                if (s.started && s.onEnabled && !s.destroyed)
                {
                    var m = FindMessage(s.GetType(), name, false, false);
                    if (m != null && m.GetParameters().Length == 0) SafeInvoke(m, s, null);
                }
        }

        // ---------------------------------------------------------------- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.destroyed || !ActiveLive(owner.go))
            { Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!"); return null; }
            var c = new Coroutine { owner = owner, root = routine, name = name };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        /// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
        static void Advance(Coroutine c)
        {
            while (true)
            {
                if (c.done) return;
                if (c.owner.destroyed || !ActiveLive(c.owner.go)) { c.done = true; return; }
                bool more;
                try { more = c.root.MoveNext(); }
                catch (System.Exception e) { Record(e); more = false; }
                if (!more || c.done) { Finish(c); return; }
                object y = c.root.Current;
                c.frame = Time.frameCount;
                if (y is IEnumerator e2) y = StartCoroutine(c.owner, e2, null);
                c.wait = y;
                if (y is WaitForSeconds w) c.until = Time.timeD + w.seconds;
                if (y is Coroutine other)
                {
                    if (!other.done) { other.waiters.Add(c); return; }
                    continue;
                }
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            foreach (var w in c.waiters.ToArray()) if (!w.done && w.wait == c) Advance(w);
        }

        static bool Ready(Coroutine c)
        {
            if (Time.frameCount <= c.frame) return false;
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.timeD >= c.until - 1e-6;
                case WWW www: www.WaitDone(); return true;
                case Coroutine _: case WaitForEndOfFrame _: case WaitForFixedUpdate _: return false;
                default: return true;
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, System.Predicate<Coroutine> which)
        {
            foreach (var c in coroutines) if (c.owner == (object)owner && !c.done && which(c)) c.done = true;
        }

        // ---------------------------------------------------------------- destroy
        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            GameObject g = obj as GameObject ?? (obj as Component)?.go;
            if (g != null && g.isAsset) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
            destroys.Add(new KeyValuePair<Object, double>(obj, Time.timeD + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject g)
            {
                if (ActiveLive(g)) Deactivate(g);
                var all = Subtree(g);
                foreach (var o in all)
                    foreach (var c in o.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !o.isAsset && !mb.destroyed) Call(mb, "OnDestroy");
                g.tr.parentT?.children.Remove(g.tr);
                g.tr.parentT = null;
                foreach (var o in all)
                {
                    o.destroyed = true;
                    foreach (var c in o.components) { c.destroyed = true; if (c is MonoBehaviour mb) StopCoroutines(mb, x => true); }
                }
                objects.RemoveAll(o => o.destroyed);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
                    if (mb.awoken) Call(mb, "OnDestroy");
                    StopCoroutines(mb, x => true);
                }
                c.go?.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.go;
            if (g == null) return;
            if (g.tr.parentT != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            g.keep = true;
        }

        internal static IEnumerable<Object> FindAll(System.Type type)
        {
            foreach (var g in objects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---------------------------------------------------------------- scenes
        internal static void LoadSceneNow(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded."); return; }
            foreach (var g in objects.ToArray()) if (!g.destroyed && g.tr.parentT == null && !g.keep) DestroyNow(g);
            activeScene = name;
            Build(build);
        }

        // ---------------------------------------------------------------- instantiate
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new System.ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (src == null)
            {
                Object copy = original is Material mat ? new Material(mat) : original.CloneShallow();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(src, map);
            foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
            {
                if (pair.Key is GameObject sg) { var dg = (GameObject)pair.Value; dg.tag = sg.tag; dg.layer = sg.layer; dg.activeSelfFlag = sg.activeSelfFlag; }
                else if (pair.Key is Transform st) ((Transform)pair.Value).CopyFrom(st);
                else CopyFields(pair.Key, pair.Value, map, 0);
            }
            root.name = src.name + "(Clone)";
            Transform rt = root.tr, s = src.tr;
            if (parent != null)
            {
                rt.parentT = parent; parent.children.Add(rt);
                if (worldStays) { rt.position = s.position; rt.rotation = s.rotation; }
                if (parent.go.isAsset) SetAsset(root, true);
            }
            else { rt.localPosition = s.position; rt.localRot = s.rotation; }
            if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot ?? Quaternion.identity; }
            if (ActiveLive(root)) Activate(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, src.tr is RectTransform, false);
            map[src] = g; map[src.tr] = g.tr;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)System.Activator.CreateInstance(c.GetType(), true);
                Attach(g, n);
                map[c] = n;
            }
            foreach (var ch in src.tr.children)
            {
                var cg = CloneTree(ch.go, map);
                cg.tr.parentT = g.tr; g.tr.children.Add(cg.tr);
            }
            return g;
        }

        /// <summary>The fields Instantiate copies: for the stand-in's own types all of them but readonly and
        /// [NonSerialized] ones (run-time state and records); for the game's types Unity's serialized ones.</summary>
        static FieldInfo[] Fields(System.Type t, bool builtin)
        {
            if (fieldCache.TryGetValue((t, builtin), out var fs)) return fs;
            var l = new List<FieldInfo>();
            foreach (var f in t.GetFields(All))
            {
                if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                if (builtin || (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))) l.Add(f);
            }
            return fieldCache[(t, builtin)] = l.ToArray();
        }

        static bool Serializable(System.Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t)) return true;
            if (typeof(System.Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            // Any other struct counts as serializable here, and its whole value is copied. Unity
            // copies a field of a custom struct type only when the struct is marked
            // [Serializable], and does not copy fields of types such as decimal or DateTime at
            // all.
            if (t.IsValueType) return true;
            return !t.IsAbstract && !t.IsInterface && t.IsSerializable && t.Assembly != typeof(object).Assembly;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (var t = src.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                if (t == typeof(Behaviour)) { ((Behaviour)dst).enabledFlag = ((Behaviour)src).enabledFlag; continue; }
                bool builtin = t.Assembly == engineAsm && src is Component;
                foreach (var f in Fields(t, builtin)) f.SetValue(dst, CloneValue(f.GetValue(src), map, builtin, depth));
            }
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, bool builtin, int depth)
        {
            // A null value stays null in the clone, so a null string, array, List or
            // serializable-class field of a game script is copied as null. Unity's serializer
            // instead gives the clone an empty string, an empty array or list, or a new instance
            // of the class.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is System.Array a)
            {
                var n = System.Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CloneValue(a.GetValue(i), map, builtin, depth), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)System.Activator.CreateInstance(t);
                foreach (var e in (IList)v) n.Add(CloneValue(e, map, builtin, depth));
                return n;
            }
            if (builtin && v is IDictionary dict)
            {
                var n = (IDictionary)System.Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) n[e.Key] = CloneValue(e.Value, map, true, depth);
                return n;
            }
            if (v is Events.UnityEventBase ev) return ev.CloneWith(d => Remap(d, map));
            if (v is System.Delegate d) return builtin ? Remap(d, map) : null;
            if (builtin) return v;
            if (depth >= 10) return null;
            object copy = t.GetConstructor(All & ~BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null) != null
                ? System.Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        /// <summary>A listener on an object of the cloned hierarchy is pointed at its clone.</summary>
        internal static System.Delegate Remap(System.Delegate d, Dictionary<Object, Object> map)
        {
            System.Delegate result = null;
            foreach (var x in d.GetInvocationList())
                result = System.Delegate.Combine(result, x.Target is Object o && map.TryGetValue(o, out var m)
                    ? System.Delegate.CreateDelegate(x.GetType(), m, x.Method) : x);
            return result;
        }

        // ---------------------------------------------------------------- reset
        internal static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            foreach (var a in Resources.assets.Values)
                if (a is GameObject g) foreach (var o in Subtree(g)) { o.destroyed = true; foreach (var c in o.components) c.destroyed = true; }
            objects.Clear(); scripts.Clear(); bodies.Clear(); coroutines.Clear(); destroys.Clear();
            scenes.Clear(); sceneOrder.Clear();
            activeScene = ""; pendingScene = null; deferDepth = 0; fixedAcc = 0; inFixed = false;
        }
    }
}
