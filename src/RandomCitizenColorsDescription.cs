/*
 * ScriptableObject holding citizen colour presets. It is loaded once from Resources and cached in
 * a static field. It can return a random preset and write a preset's two colours into a material's
 * _RedTint and _GreenTint.
 */
using UnityEngine;

public class RandomCitizenColorsDescription : ScriptableObject
{
    private static RandomCitizenColorsDescription ms_Instance;

    private static readonly string DESC_RESOURCE_PATH = "Descriptions/RandomCitizenColors";

    [Header("System will random pick one preset for every citizen spawned in game.")]
    [Header("Each preset will change this two variables in material:")]
    [Header("\"A\" is for Red Tint, \"B\" is for Green Tint")]
    [Space(5)]
    [SerializeField] private ColorTwoValueAtttribute[] _colorPresets;

    #region Getter Methods

    public ColorTwoValueAtttribute[] ColorPresets
    {
        get { return _colorPresets; }
    }

    #endregion
    
    public ColorTwoValueAtttribute GetRandomPreset()
    {
        // An empty preset list yields null, so callers must handle that case.
        if (_colorPresets.Length == 0)
        {
            return null;
        }

        // Shuffle is called on the stored array itself and element 0 is returned, so the array's
        // order changes on every call.
        _colorPresets.Shuffle();
        
        return _colorPresets[0];
    }

    public void SetCitizenMaterial(Material material, ColorTwoValueAtttribute preset)
    {
        material.SetColor("_RedTint", preset.First);
        material.SetColor("_GreenTint", preset.Second);
    }

    #region Static Methods

    public static RandomCitizenColorsDescription Get()
    {
        if (ms_Instance == null)
        {
            // Only a non-null load is cached; if the asset is missing, each call tries
            // Resources.Load again.
            ms_Instance = Resources.Load<RandomCitizenColorsDescription>(DESC_RESOURCE_PATH);
        }
        
        return ms_Instance;
    }
    
    #endregion
}
