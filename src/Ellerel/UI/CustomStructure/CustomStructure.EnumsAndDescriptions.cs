/*
 * UI enums for follow targets, hit messages, runner distance bar modes and swipe kinds, plus
 * serializable descriptions pairing an ID or name with a material or prefab.
 */
using UnityEngine;

namespace Ellerel.UI.CustomStructure
{
    public enum eFollowTargetType
    {
        NONE,
        PLAYER,
        TARGET_ENEMY
    }

    public enum eHitMessage
    {
        NONE,
        PERFECT,
    }

    internal enum eUIRunnerDistanceBarMode
    {
        WORLD_TRANSFORM,
        TIME_ELAPSED,
    }

    public enum ePreciseSwipeType
    {
        /// <summary>
        /// Explicit values fix the order right, up, left, down at 0 to 3, with NONE last at 6.
        /// </summary>
        SWIPE_RIGHT = 0,
        SWIPE_UP = 1, 
        SWIPE_LEFT = 2,
        SWIPE_DOWN = 3,
        SWIPE_HORIZONTAL = 4,
        BIG = 5,
        NONE = 6,
    }

    [System.Serializable]
    public struct CustomSkyboxDescription
    {
        public string ID;
        public Material mat;
    }

    [System.Serializable]
    public struct CustomBackgroundDescription
    {
        public string ID;
        public GameObject prefab;
    }

    [System.Serializable]
    public struct CustomPatternDescription
    {
        public string name;
        public GameObject prefab;
    }
}
