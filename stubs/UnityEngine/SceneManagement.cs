// Stand-in for Unity's UnityEngine.SceneManagement, written for this project. A scene is what the
// host registered with StandIn.RegisterScene; LoadScene swaps it in at the end of the current frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        /// <summary>The order in which the host registered the scenes.</summary>
    }

    public static class SceneManager
    {
        /// <summary>At the end of this frame: every object not kept by DontDestroyOnLoad is destroyed and the
        /// registered scene is built.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
