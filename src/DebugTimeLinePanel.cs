using UnityEngine;

/// <summary>
/// Debug timeline of the fight: each call to CreateLabel puts a label at the moment it happened
/// (plus an offset in seconds) on a horizontal strip, so the order and spacing of enemy attacks
/// can be read. The feature is off unless ENABLE_FEATURE is set; then every call gets the same
/// unused Dummy label, whose setters do nothing.
/// </summary>
public class DebugTimeLinePanel : MonoBehaviour
{
    public static bool ENABLE_FEATURE = false;

    private static DebugTimeLinePanel Instance;

    [SerializeField]
    private DebugCustomLabel _labelPrefab;
    [SerializeField]
    private RectTransform _content;
    [SerializeField]
    private float _pixelsPerSecond = 50f;

    private float _startTime;

    private void Awake()
    {
        Instance = this;
        _startTime = Time.time;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// The panel of the scene; when there is none, an empty one (no strip) is made.
    /// </summary>
    public static DebugTimeLinePanel Get()
    {
        if (Instance == null)
        {
            new GameObject("DebugTimeLinePanel").AddComponent<DebugTimeLinePanel>();
        }
        return Instance;
    }

    public DebugCustomLabel CreateLabel(string msg, float offsetSeconds)
    {
        if (!ENABLE_FEATURE || _labelPrefab == null || _content == null)
        {
            return GetDummy();
        }

        DebugCustomLabel label = Instantiate(_labelPrefab, _content);
        label.Label.text = msg;
        label.SetTooltipMsg(msg);
        float x = (Time.time - _startTime + offsetSeconds) * _pixelsPerSecond;
        label.RectTransform.anchoredPosition = new Vector2(x, 0f);
        return label;
    }

    private static DebugCustomLabel GetDummy()
    {
        if (DebugCustomLabel.Dummy == null)
        {
            GameObject go = new GameObject("DebugCustomLabel (Dummy)");
            DontDestroyOnLoad(go);
            go.SetActive(false);
            DebugCustomLabel.Dummy = go.AddComponent<DebugCustomLabel>();
        }
        return DebugCustomLabel.Dummy;
    }
}
