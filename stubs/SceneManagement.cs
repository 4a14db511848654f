// Stand-in for the engine's scene management (UnityEngine.SceneManagement): one active scene, the
// DontDestroyOnLoad scene, and a level load that the host fills with the level's objects.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }

        public static bool operator ==(Scene a, Scene b) => a.name == b.name;

        public static bool operator !=(Scene a, Scene b) => a.name != b.name;

        public override bool Equals(object other) => other is Scene scene && scene == this;

        public override int GetHashCode() => name?.GetHashCode() ?? 0;
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        internal static readonly Scene dontDestroyOnLoad = new Scene("DontDestroyOnLoad");
        private static Scene activeScene = new Scene("Init");

        /// <summary>Stub-only: the host builds the named level's objects here, as the scene file does.</summary>
        public static Action<string> buildLevel;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => activeScene;

        /// <summary>Stub-only: unloads the active scene, builds the new one, then raises sceneLoaded before any Start.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject gameObject in Resources.FindObjectsOfTypeAll<GameObject>().Where(g => g.scene == activeScene))
            {
                Engine.Destroy(gameObject);
            }
            activeScene = new Scene(sceneName);
            buildLevel?.Invoke(sceneName);
            sceneLoaded?.Invoke(activeScene, LoadSceneMode.Single);
        }
    }
}
