/*
 * ScriptableObject asset holding serialized tips, each with text and an image path, read through a
 * count and an index lookup.
 */
using UnityEngine;

[System.Serializable]
public class GameTipsPreset
{
    [SerializeField]
    private string _tip = string.Empty;

    [SerializeField]
    private string _path = string.Empty;

    [SerializeField]
    private Sprite _refImage;

    public string TipText
    {
        get
        {
            return _tip;
        }
    }

    public string TipImagePath
    {
        get
        {
            return _path;
        }
    }
}

public class GameTipsDescription : ScriptableObject
{
    [SerializeField]
    private GameTipsPreset[] _gameTips;

    public int GameTipsCount
    {
        get
        {
            return _gameTips.Length;
        }
    }

    public GameTipsPreset GetData(int idx)
    {
        // An index at or past the end gives null; a negative index throws
        // IndexOutOfRangeException.
        if(idx >= _gameTips.Length)
        {
            return null;
        }

        return _gameTips[idx];
    }
}
