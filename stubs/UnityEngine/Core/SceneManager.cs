// Stand-in for UnityEngine.SceneManagement: a scene load destroys the objects not kept with DontDestroyOnLoad and runs
// the builder that the host registered for that name (Engine.RegisterScene), at the start of the next frame.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name { get { return sceneName ?? ""; } }
        public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
        public int buildIndex { get { return Engine.SceneIndex(name); } }
        public bool isLoaded { get { return sceneName != null && sceneName == Engine.ActiveScene; } }
        public bool IsValid() { return buildIndex >= 0; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        /// <summary>
        /// This is always 1 here, while Unity counts every scene that is currently loaded.
        /// </summary>
        public static int sceneCount { get { return 1; } }
        public static int sceneCountInBuildSettings { get { return System.Linq.Enumerable.Count(Engine.SceneNames); } }

        public static Scene GetActiveScene() { return new Scene(Engine.ActiveScene); }
        public static Scene GetSceneByName(string name) { return new Scene(name); }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        /// <summary>
        /// The mode argument is ignored and every load replaces the scene, while Unity's Additive
        /// mode keeps the loaded scenes.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.RequestScene(sceneName, null); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(Engine.SceneName(sceneBuildIndex)); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            Engine.RequestScene(sceneName, op);
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(Engine.SceneName(sceneBuildIndex)); }

        /// <summary>
        /// Subscribers are always told Single, even for a call that asked for Additive.
        /// </summary>
        internal static void RaiseLoaded(string name) { sceneLoaded?.Invoke(new Scene(name), LoadSceneMode.Single); }
    }
}
