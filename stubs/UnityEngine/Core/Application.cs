// Stand-in for UnityEngine.Application: the running player's facts, scene names and Quit.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string version { get; set; } = "1.0";
        public static string productName { get; set; } = "Game";
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        /// <summary>
        /// The same folder as dataPath here; Unity gives a separate, per-user writable folder.
        /// </summary>
        public static string persistentDataPath { get { return AppContext.BaseDirectory; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static event Action quitting;

        public static string loadedLevelName { get { return Engine.ActiveScene; } }
        public static int loadedLevel { get { return Engine.SceneIndex(Engine.ActiveScene); } }
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
        public static AsyncOperation LoadLevelAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name); }

        /// <summary>Links are not opened; the address is logged.</summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        /// <summary>
        /// The process is not ended here: Quit only sets Engine.QuitRequested, calls
        /// OnApplicationQuit and quitting, and saves PlayerPrefs, whereas a Unity player exits.
        /// </summary>
        public static void Quit()
        {
            if (Engine.QuitRequested) return;
            Engine.QuitRequested = true;
            foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>(true)) Engine.CallScript(mb, "OnApplicationQuit");
            quitting?.Invoke();
            PlayerPrefs.Save();
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, PS4 = 25, XboxOne = 27, Switch = 32
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
        Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }
}
