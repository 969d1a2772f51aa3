// Stand-in for the Unity engine: scene loading. Loading a scene destroys every object that is not
// kept with DontDestroyOnLoad and raises sceneLoaded, where the game's start builds the new scene.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(string name) => this.name = name;
        public string name { get; }
    }

    public static class SceneManager
    {
        private static string active = "", pending;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Loads at the end of the current frame, or at once between frames.</summary>
        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
            if (!Player.inFrame) Apply();
        }

        public static Scene GetActiveScene() => new Scene(active);

        internal static void Reset() { active = ""; pending = null; sceneLoaded = null; }

        internal static void Apply()
        {
            if (pending == null) return;
            foreach (var go in World.Objects.ToArray())
                if (go.transform.parent == null && !go.keepOnLoad) Object.DestroyImmediate(go);
            active = pending;
            pending = null;
            try { sceneLoaded?.Invoke(new Scene(active), LoadSceneMode.Single); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
