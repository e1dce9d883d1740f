// Stand-in for Unity's rendering and animation components (Camera, Renderer, SpriteRenderer,
// MeshRenderer, Material, Shader, Sprite, Mesh, GUITexture, ParticleSystem, Animation,
// Animator, Canvas, CanvasRenderer), written for this project. Nothing is drawn: they hold their
// values and record what was played or switched on.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var g in GameObject.FindGameObjectsWithTag("MainCamera"))
                    foreach (var c in g.GetComponents<Camera>()) if (c.enabled) return c;
                return null;
            }
        }
        public float aspect => Screen.height == 0 ? 1f : (float)Screen.width / Screen.height;

        /// <summary>Viewport (0..1) to world for the orthographic view around the camera's position
        /// (half height orthographicSize, half width that times aspect); z is added to the camera's.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - 0.5f) * 2f * orthographicSize * aspect, c.y + (p.y - 0.5f) * 2f * orthographicSize, c.z + p.z);
        }
    }

    public class Sprite : Object
    {
        public Sprite() { }
        public Sprite(string name) { this.name = name; }
    }

    public class Mesh : Object { }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        /// <summary>The global keywords switched on by Shader.EnableKeyword (StandIn.EnabledShaderKeywords).</summary>
        internal static readonly HashSet<string> globalKeywords = new HashSet<string>();
        public Shader(string name) { this.name = name; }
        public static Shader Find(string name) { if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader(name); return s; }
        public static void EnableKeyword(string keyword) => globalKeywords.Add(keyword);
        internal static void Reset() { globalKeywords.Clear(); shaders.Clear(); }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { shader = source.shader; color = source.color; name = source.name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        Material shared;
        [System.NonSerialized] Material instance;
        protected virtual string DefaultShader => "Standard";
        public Material sharedMaterial { get => shared ?? (shared = new Material(Shader.Find(DefaultShader))); set { shared = value; instance = null; } }
        /// <summary>This renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get { if (instance == null) shared = instance = new Material(sharedMaterial); return instance; }
            set { shared = instance = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        protected override string DefaultShader => "Sprites/Default";
    }

    public class MeshRenderer : Renderer { }

    public class GUITexture : Behaviour
    {
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        /// <summary>How often Play was called.</summary>
        [System.NonSerialized] public int PlayCount;

        /// <summary>Plays this system and (withChildren) those below it.</summary>
        public void Play(bool withChildren = true) { PlayCount++; ForChildren(withChildren, p => p.Play(false)); }
        void ForChildren(bool yes, System.Action<ParticleSystem> act)
        {
            if (yes) foreach (var p in gameObject.GetComponentsInChildren<ParticleSystem>(true)) if (p != this) act(p);
        }
    }

    public class ParticleSystemRenderer : Renderer { public Mesh mesh; }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    /// <summary>The legacy Animation component: holds clips by name and records what it played.</summary>
    public class Animation : Behaviour
    {
        public readonly List<string> Played = new List<string>();
        Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

        public void AddClip(AnimationClip c, string newName) => clips[newName] = c;
        public AnimationClip GetClip(string name) => clips.TryGetValue(name, out var c) ? c : null;
        /// <summary>Plays the named clip when it has one (true), recorded in Played.</summary>
        public bool Play(string animation)
        {
            var c = GetClip(animation);
            if (c == null) return false;
            Played.Add(animation);
            return true;
        }
    }

    /// <summary>The scripts only switch it on and off (Behaviour.enabled).</summary>
    public class Animator : Behaviour { }

    public class Canvas : Behaviour { }

    public class CanvasRenderer : Component
    {
        float alpha = 1f;
        public float GetAlpha() => alpha;
        public void SetAlpha(float value) => alpha = value;
    }
}
