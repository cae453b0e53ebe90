using Ellerel.Utility.CustomStructure;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Debug tooltip shown next to a clicked timeline label. The anchor names the corner (or edge, or
/// centre) of the tooltip placed at the given screen position.
/// </summary>
public class DebugToolTip : MonoBehaviour
{
    private static DebugToolTip Instance;

    [SerializeField]
    private RectTransform _rectTransform;
    [SerializeField]
    private Text _label;

    private void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        this.RemoveDelayCall(Hide);
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// The tooltip of the debug panel, or null when the scene has none.
    /// </summary>
    public static DebugToolTip Get()
    {
        return Instance;
    }

    public DebugToolTip ShowToolTip(string msg, Vector3 screenPosition, eAnchor anchor)
    {
        this.RemoveDelayCall(Hide);
        _label.text = msg;
        _rectTransform.pivot = PivotOf(anchor);
        _rectTransform.position = screenPosition;
        gameObject.SetActive(true);
        return this;
    }

    /// <summary>
    /// Hides the tooltip after latency seconds of real time.
    /// </summary>
    public DebugToolTip SetAutoHide(float latency)
    {
        this.SetDelayCall(latency, Hide, 0, true);
        return this;
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }

    private static Vector2 PivotOf(eAnchor anchor)
    {
        switch (anchor)
        {
            case eAnchor.BOTTOM_LEFT: return new Vector2(0f, 0f);
            case eAnchor.LEFT: return new Vector2(0f, 0.5f);
            case eAnchor.TOP_LEFT: return new Vector2(0f, 1f);
            case eAnchor.TOP: return new Vector2(0.5f, 1f);
            case eAnchor.TOP_RIGHT: return new Vector2(1f, 1f);
            case eAnchor.RIGHT: return new Vector2(1f, 0.5f);
            case eAnchor.BOTTOM_RIGHT: return new Vector2(1f, 0f);
            case eAnchor.BOTTOM: return new Vector2(0.5f, 0f);
            default: return new Vector2(0.5f, 0.5f);
        }
    }
}
