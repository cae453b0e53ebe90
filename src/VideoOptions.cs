/*
 * Chooses graphics quality for the running platform and exposes video settings whose setters push
 * changes to Unity's QualitySettings and Screen. The static constructor calls Init, which branches
 * once by platform. The mobile paths select a named quality level and a shader LOD. The desktop
 * path also rates VRAM and fill rate, then either derives first-run defaults and saves them or
 * loads saved values, and applies everything. Each setter applies only when the value actually
 * changes, and SaveData persists four of the settings.
 */
using UnityEngine;
using System;

/// <summary>
/// VideoOptions class.
/// </summary>
public static class VideoOptions
{
    #region Settings
    public enum EnvironmentRenderDistance
    {
        Close,
        Medium,
        Far
    }

    /// <summary>
    /// Mapped to cascade count and shadow distance in ApplyShadowSettings.
    /// </summary>
    public enum ShadowQuality
    {
        Disabled,
        Low,
        Medium,
        High
    }

    /// <summary>
    /// Mapped to QualitySettings.antiAliasing sample counts of 0, 2 and 4.
    /// </summary>
    public enum AAQuality
    {
        None,
        X2,
        X4
    }

    /// <summary>
    /// Mapped to masterTextureLimit values of 0, 1 and 2, which skip that many mip levels and so
    /// give full, half and quarter resolution.
    /// </summary>
    public enum TextureQuality
    {
        Full,
        Half,
        Quarter
    }

    /// <summary>
    /// PersistentData keys. On desktop, whether SettingKeyTexture exists decides between generating
    /// defaults and loading saved values.
    /// </summary>
    private const string SettingKeyAnisotropic = "VideoOptions_Aniso";
    private const string SettingKeyAntialiasing = "VideoOptions_Antialiasing";
    private const string SettingKeyTexture = "VideoOptions_TexRez";
    private const string SettingKeyVSync = "VideoOptions_VSync";

    private static HardwareSpec vRAMSpec = HardwareSpec.MinSpec;
    private const float LOW_VRAM = 127;
    private const float MEDIUM_VRAM = 255;
    private const float HIGH_VRAM = 511;
    private const float MOBILE_LOW_RAM = 127;
    private const float MOBILE_MED_RAM = 255;
    private const float MOBILE_HIGH_RAM = 511;


    /// <summary>
    /// Compared with SystemInfo.graphicsPixelFillrate in DesktopInit. For example, 4000 is at least
    /// 3000 but below 5000, so it rates MidSpec.
    /// </summary>
    private const float LOW_FILLRATE = 2000;
    private const float MEDIUM_FILLRATE = 3000;
    private const float HIGH_FILLRATE = 5000;
    private static HardwareSpec fillRateSpec = HardwareSpec.MinSpec;

    /// <summary>
    /// Backing fields. They affect rendering only when the matching Apply method runs.
    /// </summary>
    private static bool anisotropicFilteringSetting = true;
    private static TextureQuality textureQualitySetting;
    private static bool vSync = true;
    private static ShadowQuality shadowQualitySetting;
    private static AAQuality aAQualitySetting;
    private static int resolutionWidth;
    private static int resolutionHeight;
    private static bool fullScreen = true;

    /// <summary>
    /// Runs Init the first time any member is touched, so platform detection happens before any
    /// setting is read.
    /// </summary>
    static VideoOptions()
    {
        Init();
    }

    public static HardwareSpec VRAMSpec { get { return vRAMSpec; } }

    public static bool ShowCursor { get { return Cursor.visible; } set { Cursor.visible = value; } }

    public static HardwareSpec FillRateSpec { get { return fillRateSpec; } }
    #endregion

    #region Initialization, Saving/Loading

    private static bool initialized = false;

    /// <summary>
    /// On a platform that is neither desktop, iOS nor Android, no branch runs, but initialized is
    /// still set, so Init never retries.
    /// </summary>
    public static void Init()
    {
        if (!initialized)
        {
            if (MusePlatform.IsDesktop)
                DesktopInit();
            else if (MusePlatform.IsIOS)
                iOSInit();
            else if (MusePlatform.IsAndroid)
                AndroidInit();
            initialized = true;
        }
    }

    /// <summary>
    /// Shadow quality, resolution and full-screen are not written, so only these four survive a
    /// restart.
    /// </summary>
    public static void SaveData()
    {
        PersistentData.SetBool(SettingKeyAnisotropic, anisotropicFilteringSetting);
        PersistentData.SetInt(SettingKeyTexture, (int)textureQualitySetting);
        PersistentData.SetBool(SettingKeyVSync, vSync);
        PersistentData.SetInt(SettingKeyAntialiasing, (int)aAQualitySetting);
    }

    /// <summary>
    /// Missing keys fall back to false for anisotropic filtering and vsync, and to 0, meaning Full
    /// and None, for the two enums. A stored integer outside the enum range is cast unchanged and
    /// makes ApplyTextureQuality throw.
    /// </summary>
    private static void LoadData()
    {
        anisotropicFilteringSetting = PersistentData.GetBool(SettingKeyAnisotropic, false);
        textureQualitySetting = (TextureQuality)PersistentData.GetInt(SettingKeyTexture, 0);
        vSync = PersistentData.GetBool(SettingKeyVSync, false);
        aAQualitySetting = (AAQuality)PersistentData.GetInt(SettingKeyAntialiasing, 0);
    }

    #endregion

    public static bool VerticalSync
    {
        get
        {
            // The getter reports the stored value, while the setter also
            // applies the change.
            return vSync;
        }
        set
        {
            if (vSync != value)
            {
                vSync = value;
                ApplyVSync();
            }
        }
    }

    public static ShadowQuality ShadowQualitySetting
    {
        get { return shadowQualitySetting; }
        set
        {
            if (shadowQualitySetting != value)
            {
                shadowQualitySetting = value;
                ApplyShadowSettings();
            }
        }
    }

    public static AAQuality AAQualitySetting
    {
        get { return aAQualitySetting; }
        set
        {
            if (aAQualitySetting != value)
            {
                aAQualitySetting = value;
                ApplyAntialiasing();
            }
        }
    }

    public static TextureQuality TextureQualitySetting
    {
        get { return textureQualitySetting; }
        set
        {
            if (textureQualitySetting != value)
            {
                textureQualitySetting = value;
                ApplyTextureQuality();
            }
        }
    }

    public static bool AnisotropicFilteringSetting
    {
        get { return anisotropicFilteringSetting; }
        set
        {
            if (anisotropicFilteringSetting != value)
            {
                anisotropicFilteringSetting = value;
                ApplyAnisitropicFiltering();
            }
        }
    }

    /// <summary>
    /// The getter returns Screen.currentResolution, not the resolutionWidth and resolutionHeight
    /// fields that the setter writes and compares against.
    /// </summary>
    public static Resolution CurrentResolution
    {
        get
        {
            return Screen.currentResolution;
        }
        set
        {
            // Resolution changes with a zero width or height are ignored.
            if (value.width != 0 && value.height != 0)
            {
                // The stored pair starts at 0, so the first valid value always reaches
                // SetResolution.
                if (resolutionWidth != value.width || resolutionHeight != value.height)
                {
                    resolutionWidth = value.width;
                    resolutionHeight = value.height;
                    SetResolution();
                }

            }
        }
    }

    /// <summary>
    /// Toggling re-applies the stored width and height, which stay 0 until CurrentResolution has
    /// been set.
    /// </summary>
    public static bool FullScreen
    {
        get { return fullScreen; }
        set
        {
            if (fullScreen != value)
            {
                fullScreen = value;
                SetResolution();
            }
        }
    }

    private static void SetResolution()
    {
        Screen.SetResolution(resolutionWidth, resolutionHeight, fullScreen);
    }

    #region Private Methods

    /// <summary>
    /// DesktopInit is the only caller in this class, so on iOS and Android the named quality
    /// level's own values stay in effect. Resolution is not part of this pass.
    /// </summary>
    private static void ApplyAllSettings()
    {
        ApplyAntialiasing();
        ApplyVSync();
        ApplyShadowSettings();
        ApplyTextureQuality();
        ApplyAnisitropicFiltering();
    }

    /// <summary>
    /// Throws InvalidOperationException for any value outside the three enum members.
    /// </summary>
    private static void ApplyTextureQuality()
    {
        switch (textureQualitySetting)
        {
            case TextureQuality.Full:
                QualitySettings.masterTextureLimit = 0;
                break;
            case TextureQuality.Half:
                QualitySettings.masterTextureLimit = 1;
                break;
            case TextureQuality.Quarter:
                QualitySettings.masterTextureLimit = 2;
                break;
            default:
                throw new System.InvalidOperationException();
        }
    }

    private static void ApplyAnisitropicFiltering()
    {
        if (anisotropicFilteringSetting)
        {
            QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
        }
        else
        {
            QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
        }
    }

    /// <summary>
    /// Unknown values fall through to no antialiasing.
    /// </summary>
    private static void ApplyAntialiasing()
    {
        switch (aAQualitySetting)
        {
            case AAQuality.X2:
                QualitySettings.antiAliasing = 2;
                break;
            case AAQuality.X4:
                QualitySettings.antiAliasing = 4;
                break;
            case AAQuality.None:
            default:
                QualitySettings.antiAliasing = 0;
                break;
        }
    }

    private static void ApplyVSync()
    {
        QualitySettings.vSyncCount = vSync ? 1 : 0;
    }

    /// <summary>
    /// Example: Medium gives 2 cascades and a shadow distance of 200. Unknown values are treated as
    /// Disabled.
    /// </summary>
    private static void ApplyShadowSettings()
    {
        switch (shadowQualitySetting)
        {
            case ShadowQuality.Disabled:
            default:
                QualitySettings.shadowCascades = 0;
                QualitySettings.shadowDistance = 0;
                break;
            case ShadowQuality.Low:
                QualitySettings.shadowCascades = 1;
                QualitySettings.shadowDistance = 100;
                break;
            case ShadowQuality.Medium:
                QualitySettings.shadowCascades = 2;
                QualitySettings.shadowDistance = 200;
                break;
            case ShadowQuality.High:
                QualitySettings.shadowCascades = 4;
                QualitySettings.shadowDistance = 300;
                break;
        }
    }
    #endregion

    /// <summary>
    /// Maps the processor to a named quality level. Both A4 variants share one level, and unknown
    /// processors fall back to the A5 level. Caps frame rate at 60 and shader LOD at 150, and
    /// neither loads nor applies the stored settings.
    /// </summary>
    private static void iOSInit()
    {
        bool success = false;
        switch (MusePlatform.iProcessor)
        {
            case iProcessor.A3:
                success = SetQualityLevelWithName("iPhoneA3", true);
                break;
            case iProcessor.A4LowMem:
            case iProcessor.A4HighMem:
                success = SetQualityLevelWithName("iPhoneA4", true);
                break;
            case iProcessor.A5X:
                success = SetQualityLevelWithName("iPhoneA5X", true);
                break;
            case iProcessor.A5:
            default:
                success = SetQualityLevelWithName("iPhoneA5", true);
                break;
        }
        if (!success)
            Debug.LogWarning("Could not set iPhone quality for " + MusePlatform.iProcessor);

        Shader.globalMaximumLOD = 150;
        Application.targetFrameRate = 60;
    }

    private static void AndroidInit()
    {
        // The success result is ignored here. SetQualityLevelWithName has already logged a warning
        // if the level is missing.
        SetQualityLevelWithName("AndroidMid", true);
        Shader.globalMaximumLOD = 200;
    }

    /// <summary>
    /// Rates the hardware and then applies settings. For example, 1024 MB of graphics memory
    /// (graphicsMemorySize is in megabytes) is at least 511, so it rates HighSpec. Between 255 and
    /// 510 it rates MidSpec, and below 127 it rates BelowMinSpec.
    /// </summary>
    private static void DesktopInit()
    {
        bool success = SetQualityLevelWithName("Desktop", true);
        if (!success)
            Debug.LogWarning("Could not find quality level with name 'Desktop'; attempting to use whatever defaults we find in there!");
        int vram = SystemInfo.graphicsMemorySize;
        if (vram >= 511)
        {
            vRAMSpec = HardwareSpec.HighSpec;
        }
        else if (vram >= 255)
        {
            vRAMSpec = HardwareSpec.MidSpec;
        }
        else if (vram >= 127)
        {
            fillRateSpec = HardwareSpec.MinSpec;
        }
        else
        {
            vRAMSpec = HardwareSpec.BelowMinSpec;
        }

        int fillrate = SystemInfo.graphicsPixelFillrate;
        if (fillrate >= HIGH_FILLRATE)
        {
            fillRateSpec = HardwareSpec.HighSpec;
        }
        else if (fillrate >= MEDIUM_FILLRATE)
        {
            fillRateSpec = HardwareSpec.MidSpec;
        }
        else if (fillrate >= LOW_FILLRATE)
        {
            fillRateSpec = HardwareSpec.MinSpec;
        }
        else
        {
            fillRateSpec = HardwareSpec.BelowMinSpec;
        }

        // A missing texture key counts as a first run: defaults are derived from the hardware
        // ratings and saved, so later launches take the LoadData path.
        if (!PersistentData.HasKey(SettingKeyTexture))
        {
            vSync = true;

            if (!SystemInfo.supportsShadows)
            {
                shadowQualitySetting = ShadowQuality.Disabled;
            }

            // Goes through the property setter, which stores the width and height and calls
            // Screen.SetResolution with fullScreen, which is true unless changed.
            CurrentResolution = Screen.currentResolution;

            // HighSpec and MidSpec get full textures, BelowMinSpec gets quarter, and MinSpec falls
            // to the default, half.
            switch (vRAMSpec)
            {
                case HardwareSpec.HighSpec:
                    textureQualitySetting = TextureQuality.Full;
                    break;
                case HardwareSpec.MidSpec:
                    textureQualitySetting = TextureQuality.Full;
                    break;
                case HardwareSpec.BelowMinSpec:
                    textureQualitySetting = TextureQuality.Quarter;
                    break;
                default:
                    textureQualitySetting = TextureQuality.Half;
                    break;
            }

            switch (fillRateSpec)
            {
                case HardwareSpec.BelowMinSpec:
                case HardwareSpec.MinSpec:
                default:
                    aAQualitySetting = AAQuality.None;
                    break;
                case HardwareSpec.MidSpec:
                    aAQualitySetting = AAQuality.X2;
                    break;
                case HardwareSpec.HighSpec:
                    aAQualitySetting = AAQuality.X4;
                    break;
            }

            SaveData();
        }
        else
        {
            LoadData();
        }

        // The LOD is set before ApplyAllSettings pushes the derived or loaded values to
        // QualitySettings.
        Shader.globalMaximumLOD = 1000;
        ApplyAllSettings();
    }

    /// <summary>
    /// Finds the name's index among QualitySettings.names and passes setExpensive through to
    /// SetQualityLevel. If the name is absent it logs a warning and returns false, so callers that
    /// also log produce two warnings.
    /// </summary>
    private static bool SetQualityLevelWithName(string name, bool setExpensive = true)
    {
        var idx = QualitySettings.names.AsIList().IndexOf(name);
        var retVal = idx != -1;
        if (retVal)
        {
            QualitySettings.SetQualityLevel(idx, setExpensive);
        }
        else
            Debug.LogWarning("Quality lookup failed for " + name);
        return retVal;
    }

}
