using UnityEngine;

/// <summary>
/// What kind of machine the game runs on.
/// </summary>
public static class MusePlatform
{
    public static bool IsDesktop
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.LinuxPlayer:
                case RuntimePlatform.LinuxEditor:
                    return true;
                default:
                    return false;
            }
        }
    }

    public static bool IsIOS
    {
        get { return Application.platform == RuntimePlatform.IPhonePlayer; }
    }

    public static bool IsAndroid
    {
        get { return Application.platform == RuntimePlatform.Android; }
    }

    /// <summary>
    /// The chip of the iOS device. The model is not reported to this build, so it is Unknown.
    /// </summary>
    public static iProcessor iProcessor
    {
        get { return iProcessor.Unknown; }
    }
}
