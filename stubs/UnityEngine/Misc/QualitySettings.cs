// Stand-in for UnityEngine.QualitySettings: the quality levels and render settings as plain stored values.
using System;

namespace UnityEngine
{
    public enum AnisotropicFiltering
    {
        Disable = 0,
        Enable = 1,
        ForceEnable = 2
    }

    public static class QualitySettings
    {
        // The level names: high, medium and low first (the settings menu picks 0, 1, 2), then the
        // per-platform levels that VideoOptions looks up by name.
        private static readonly string[] s_Names =
        {
            "High", "Medium", "Low", "Desktop", "AndroidMid", "iPhoneA5X", "iPhoneA5", "iPhoneA4", "iPhoneA3"
        };

        // The standalone player keeps the level last set in its prefs and starts with it.
        private const string s_PrefsKey = "UnityGraphicsQuality";

        public static string[] names
        {
            get { return (string[])s_Names.Clone(); }
        }

        public static int GetQualityLevel()
        {
            return PlayerPrefs.GetInt(s_PrefsKey, 0);
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            if (index < 0 || index >= s_Names.Length)
            {
                Debug.LogError("SetQualityLevel: index " + index + " is out of range (0.." + (s_Names.Length - 1) + ")");
                return;
            }
            PlayerPrefs.SetInt(s_PrefsKey, index);
        }

        public static float shadowDistance = 150f;
        public static int shadowCascades = 4;
        public static int masterTextureLimit = 0;
        public static int antiAliasing = 0;
        public static AnisotropicFiltering anisotropicFiltering = AnisotropicFiltering.Enable;
        public static int vSyncCount = 1;
    }
}
