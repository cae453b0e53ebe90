using UnityEngine;

/// <summary>
/// The overlay shown when the last enemy of a fight falls, while the exit camera plays: UIOpen
/// shows it, and it closes by itself after _showDuration seconds (real time, since the last hit
/// slows the game down). A scene without the panel gets an empty one.
/// </summary>
public class UIFighterExitPanel : MonoBehaviour
{
    private static UIFighterExitPanel ms_Instance;

    [SerializeField]
    private GameObject _root;

    [SerializeField]
    private float _showDuration = 1.5f;

    public static UIFighterExitPanel Get()
    {
        if (ms_Instance == null)
        {
            ms_Instance = FindObjectOfType<UIFighterExitPanel>();
        }
        if (ms_Instance == null)
        {
            ms_Instance = new GameObject("UIFighterExitPanel").AddComponent<UIFighterExitPanel>();
        }
        return ms_Instance;
    }

    public bool IsOpen
    {
        get { return _root != null && _root.activeSelf; }
    }

    private void Awake()
    {
        ms_Instance = this;
        if (_root != null)
        {
            _root.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        this.RemoveDelayCall(UIClose);
        if (ms_Instance == this)
        {
            ms_Instance = null;
        }
    }

    public void UIOpen()
    {
        if (_root != null)
        {
            _root.SetActive(true);
        }
        this.SetDelayCall(_showDuration, UIClose, 0, true);
    }

    public void UIClose()
    {
        if (_root != null)
        {
            _root.SetActive(false);
        }
    }
}
