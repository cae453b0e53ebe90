using UnityEngine;

/// <summary>
/// Render resolution picked in the settings menu: a third, two thirds or all of the screen's full
/// resolution (the one the game started with), keeping its aspect and full-screen mode.
/// </summary>
public static class QualitySelector
{
    private static bool ms_HasFullResolution;
    private static int ms_FullWidth;
    private static int ms_FullHeight;

    public static void ChangeOneThirdResolution()
    {
        ChangeResolution(1f / 3f);
    }

    public static void ChangeTwoThirdsResolution()
    {
        ChangeResolution(2f / 3f);
    }

    public static void ChangeThreeThirdsResolution()
    {
        ChangeResolution(1f);
    }

    private static void ChangeResolution(float ratio)
    {
        if (!ms_HasFullResolution)
        {
            ms_FullWidth = Screen.width;
            ms_FullHeight = Screen.height;
            ms_HasFullResolution = true;
        }

        int width = Mathf.Max(1, Mathf.RoundToInt(ms_FullWidth * ratio));
        int height = Mathf.Max(1, Mathf.RoundToInt(ms_FullHeight * ratio));
        Screen.SetResolution(width, height, Screen.fullScreen);
    }
}
