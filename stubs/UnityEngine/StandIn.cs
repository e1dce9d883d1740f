// The host-facing side of the engine stand-in, written for this project (it is not Unity's API):
// what Unity itself would do around the scripts. Reset the world, step frames, register scenes and
// assets, give input, deliver contacts, click buttons, and read what was recorded.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class StandIn
    {
        /// <summary>Raised at the end of Reset; other stand-ins clear their static state on it.</summary>
        public static event System.Action Resetting;
        /// <summary>TMPro's stand-in prints each text a TextMeshPro shows when true.</summary>
        public static bool EchoTexts;
        /// <summary>The real time of one frame step.</summary>
        public static float FrameTime = 1f / 60f;
        /// <summary>Rigidbodies move their transform by velocity at each fixed step (no gravity).</summary>
        public static bool MoveBodies = true;

        public static readonly string DefaultPersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
        public static string PersistentDataPath = DefaultPersistentDataPath;
        public static string ResourcesPath = Path.Combine(System.AppContext.BaseDirectory, "Resources");
        public static SystemLanguage Language = SystemLanguage.English;
        public static RuntimePlatform Platform = RuntimePlatform.Android;
        public static DeviceType DeviceType = DeviceType.Handheld;
        public static string BundleIdentifier = "com.example.game";
        /// <summary>Input.acceleration (the tilt).</summary>
        public static Vector3 Acceleration;
        /// <summary>Input.touches: the host keeps this list as the fingers are.</summary>
        public static readonly List<Touch> Touches = new List<Touch>();
        /// <summary>Finger ids that EventSystem.IsPointerOverGameObject(id) reports over UI.</summary>
        public static readonly HashSet<int> PointersOverUI = new HashSet<int>();

        /// <summary>Exceptions thrown by scripts' methods that the engine called (logged and carried on).</summary>
        public static readonly List<System.Exception> Errors = new List<System.Exception>();
        /// <summary>Every Debug.LogError message.</summary>
        public static readonly List<string> LoggedErrors = new List<string>();
        /// <summary>Every clip any AudioSource played (AudioSource.Played has them per source).</summary>
        public static readonly List<AudioClip> PlayedSounds = new List<AudioClip>();
        /// <summary>The global shader keywords switched on by Shader.EnableKeyword.</summary>
        public static HashSet<string> EnabledShaderKeywords => Shader.globalKeywords;

        /// <summary>A fresh world: every object gone (no callbacks), nothing pending or registered,
        /// defaults back, then Resetting.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Resources.Reset();
            Shader.Reset();
            Input.Reset();
            Time.Reset();
            Application.ClearHandlers();
            Touches.Clear(); PointersOverUI.Clear(); Errors.Clear(); LoggedErrors.Clear(); PlayedSounds.Clear();
            Acceleration = Vector3.zero;
            Screen.w = 1080; Screen.h = 1920;
            Language = SystemLanguage.English; Platform = RuntimePlatform.Android; DeviceType = DeviceType.Handheld;
            BundleIdentifier = "com.example.game"; PersistentDataPath = DefaultPersistentDataPath;
            FrameTime = 1f / 60f; MoveBodies = true; EchoTexts = false;
            Resetting?.Invoke();
        }

        /// <summary>One frame: input, Start, FixedUpdate steps (bodies move), Update, coroutines,
        /// LateUpdate, end of frame (WaitForEndOfFrame, destroys, a pending scene load).</summary>
        public static void Step() => Engine.Step(FrameTime);
        /// <summary>Steps frames until that much real time has passed.</summary>
        public static void Run(float seconds) { double end = Time.realtime + seconds - 1e-6; while (Time.realtime < end) Step(); }
        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Step(); }

        public static void SetScreen(int width, int height) { Screen.w = width; Screen.h = height; }

        /// <summary>A scene SceneManager.LoadScene can load: build makes its objects (Awake/OnEnable after it).</summary>
        public static void RegisterScene(string name, System.Action build)
        {
            if (!Engine.scenes.ContainsKey(name)) Engine.sceneOrder.Add(name);
            Engine.scenes[name] = build;
        }
        /// <summary>What Resources.Load(path) gives. A GameObject becomes an asset (out of the world).</summary>
        public static void RegisterAsset(string path, Object asset)
        {
            string key = Resources.Norm(path);
            if (asset != null && string.IsNullOrEmpty(asset.name)) asset.name = Path.GetFileName(key);
            if (asset is GameObject g && !g.isAsset) { g.transform.SetParent(null, true); Engine.SetAsset(g, true); }
            Resources.assets[key] = asset;
        }
        /// <summary>A GameObject that is an asset: no lifecycle, not found, kept over scene loads. Children
        /// parented under it and components added to it are assets too; Instantiate makes live clones.</summary>
        public static GameObject NewPrefab(string name) => new GameObject(name, false, true);
        /// <summary>Runs build with Awake/OnEnable held back (as in a scene load), then runs them in creation
        /// order for the active objects it made.</summary>
        public static void Build(System.Action build) => Engine.Build(build);
        /// <summary>Loads a registered scene now (SceneManager.LoadScene waits for the end of the frame).</summary>
        public static void LoadScene(string name) { Engine.pendingScene = null; Engine.LoadSceneNow(name); }

        /// <summary>Input.GetButtonDown(button) is true in the next frame only (GetButtonUp the one after).</summary>
        public static void Press(string button) => Input.Tap("button:" + button);
        /// <summary>GetKey is true from the next frame while held; GetKeyDown/Up on the frames it changes.</summary>
        public static void HoldKey(KeyCode key, bool down) => Input.Hold("key:" + key, down);
        /// <summary>Down for the next frame only.</summary>
        public static void PressKey(KeyCode key) => Input.Tap("key:" + key);

        static Collider2D ColliderOf(GameObject g)
        {
            if (!Engine.ActiveLive(g)) return null;
            foreach (var c in g.GetComponents<Collider2D>()) if (c.enabled) return c;
            return null;
        }

        static void Deliver(GameObject g, string message, object arg)
        {
            var targets = new List<GameObject> { g };
            var rb = g.GetComponentInParent<Rigidbody2D>();
            if (rb != null && rb.gameObject != g) targets.Add(rb.gameObject);
            foreach (var t in targets)
                foreach (var c in t.GetComponents<MonoBehaviour>()) if (!c.destroyed && Engine.ActiveLive(t)) Engine.Call(c, message, arg, true);
        }

        static Collision2D CollisionFor(Collider2D otherCol, Vector2 point) =>
            new Collision2D { collider = otherCol, contacts = new[] { new ContactPoint2D { point = point } } };

        /// <summary>A contact, as physics would report it: OnCollisionEnter2D to the scripts of both objects
        /// (and of a parent holding the Rigidbody2D), each told about the other. Needs an enabled Collider2D on
        /// each active object; otherwise there is no contact and it returns false.</summary>
        public static bool Collide(GameObject a, GameObject b, Vector2 point)
        {
            Collider2D ca = ColliderOf(a), cb = ColliderOf(b);
            if (ca == null || cb == null) return false;
            Collision2D forA = CollisionFor(cb, point), forB = CollisionFor(ca, point);
            Deliver(a, "OnCollisionEnter2D", forA);
            Deliver(b, "OnCollisionEnter2D", forB);
            return true;
        }

        /// <summary>OnTriggerEnter2D(other's collider) to both objects; same conditions as Collide.</summary>
        public static bool Trigger(GameObject a, GameObject b)
        {
            Collider2D ca = ColliderOf(a), cb = ColliderOf(b);
            if (ca == null || cb == null) return false;
            Deliver(a, "OnTriggerEnter2D", cb);
            Deliver(b, "OnTriggerEnter2D", ca);
            return true;
        }

        static bool Guard(System.Action act)
        {
            try { act(); } catch (System.Exception e) { Engine.Record(e); }
            return true;
        }

        /// <summary>Invokes onClick when the button is active, enabled and interactable.</summary>
        public static bool Click(UI.Button b) => b != null && b.isActiveAndEnabled && b.IsInteractable() && Guard(() => b.onClick.Invoke());
        /// <summary>Flips isOn (which invokes onValueChanged) when the toggle is active, enabled and interactable.</summary>
        public static bool Click(UI.Toggle t) => t != null && t.isActiveAndEnabled && t.IsInteractable() && Guard(() => t.isOn = !t.isOn);

        static void Handlers<T>(GameObject g, System.Action<T> act)
        {
            if (!Engine.ActiveLive(g)) return;
            foreach (var c in g.GetComponents<T>())
                if (!(c is Behaviour b) || b.isActiveAndEnabled) Guard(() => act(c));
        }
        /// <summary>A whole drag by delta (screen units): OnBeginDrag, OnDrag, OnEndDrag on the object's handlers
        /// (a ScrollRect moves its content by it).</summary>
        public static void Drag(GameObject g, Vector2 delta)
        {
            var e = new EventSystems.PointerEventData(EventSystems.EventSystem.current) { delta = delta };
            Handlers<EventSystems.IBeginDragHandler>(g, h => h.OnBeginDrag(e));
            Handlers<EventSystems.IDragHandler>(g, h => h.OnDrag(e));
            Handlers<EventSystems.IEndDragHandler>(g, h => h.OnEndDrag(e));
        }

        /// <summary>OnApplicationFocus(focus) to every live script.</summary>
        public static void Focus(bool focus) => Engine.Broadcast("OnApplicationFocus", focus, true);
        /// <summary>OnApplicationPause(paused) to every live script.</summary>
        public static void AppPause(bool paused) => Engine.Broadcast("OnApplicationPause", paused, true);
    }
}
