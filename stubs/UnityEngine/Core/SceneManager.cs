// Stand-in for Unity's UnityEngine.SceneManagement: the active scene's name; LoadScene clears the scene and asks the host to build the next one.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string activeScene = "";

        // Set by the host: builds the objects of the named scene.
        public static Action<string> SceneBuilder { get; set; }

        public static Scene GetActiveScene() => new Scene { name = activeScene };

        // At the end of the current (or next) frame: objects not kept by DontDestroyOnLoad are destroyed, then the scene is built.
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
    }
}
