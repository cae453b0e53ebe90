/*
 * Debug label whose width, background color and tooltip text are set through chainable setters.
 * Clicking it shows the tooltip at the mouse position plus an offset, and the tooltip hides after
 * a delay. While DebugTimeLinePanel.ENABLE_FEATURE is false, the click handler does nothing and
 * the setters return the static Dummy instead of this.
 */
using Ellerel.Utility.CustomStructure;
using UnityEngine;
using UnityEngine.UI;

public class DebugCustomLabel : MonoBehaviour {
    [SerializeField]
    private RectTransform _rectTransform = null;
    [SerializeField]
    private RectTransform _bgRT = null;
    [SerializeField]
    private RectTransform _labelRT = null;
    [SerializeField]
    private Image _stretchBG = null;
    [SerializeField]
    private Text _label = null;
    [SerializeField]
    private Vector3 _tooltipOffset = Vector3.zero;
    [SerializeField]
    private eAnchor _tooltipAnchor;
    [SerializeField]
    private float _tooltipAutoHideLatency = 2f;

    private string _tooltipMsg = string.Empty;

    /// <summary>
    /// Starts as null, and setters return it while the feature is disabled.
    /// </summary>
    public static DebugCustomLabel Dummy = null;

    public void ClickHandler() {
        if (!DebugTimeLinePanel.ENABLE_FEATURE) { return; }

        DebugToolTip.Get().ShowToolTip(_tooltipMsg, Input.mousePosition + _tooltipOffset, _tooltipAnchor)
            .SetAutoHide(_tooltipAutoHideLatency);
    }

    public DebugCustomLabel SetWidth(float width) {
        if (!DebugTimeLinePanel.ENABLE_FEATURE) { return Dummy; }

        // Only the width changes, and each rect keeps its current height.
        _bgRT.sizeDelta = new Vector2(width, _bgRT.sizeDelta.y);
        _labelRT.sizeDelta = new Vector2(width, _labelRT.sizeDelta.y);

        return this;
    }

    public DebugCustomLabel SetBGColor(Color color) {
        if (!DebugTimeLinePanel.ENABLE_FEATURE) { return Dummy; }

        _stretchBG.color = color;

        return this;
    }

    public DebugCustomLabel SetTooltipMsg(string msg) {
        if (!DebugTimeLinePanel.ENABLE_FEATURE) { return Dummy; }

        _tooltipMsg = msg;

        return this;
    }

    public RectTransform RectTransform => _rectTransform;

    public Image StretchBG => _stretchBG;

    public Text Label => _label;
}
