using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Debug toggle that makes the input widgets' hit boxes visible: while it is on, a widget such as
/// PreciseSwipeArea tints its touch area half-transparent green when it is set up. Without the
/// debug panel in the scene the option is off.
/// </summary>
public class DebugButtonColliderBoxAlphaToggle : MonoBehaviour
{
    private static DebugButtonColliderBoxAlphaToggle Instance;

    [SerializeField]
    private Toggle _toggle;

    private void Awake()
    {
        Instance = this;
        ToggleDebugPanelButton.DebugPanelActivatedEvent += this.Activate;
        ToggleDebugPanelButton.DebugPanelDeactivatedEvent += this.Deactivate;
        this.Deactivate();
    }

    private void OnDestroy()
    {
        ToggleDebugPanelButton.DebugPanelActivatedEvent -= this.Activate;
        ToggleDebugPanelButton.DebugPanelDeactivatedEvent -= this.Deactivate;
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void Activate()
    {
        this.gameObject.SetActive(true);
    }

    private void Deactivate()
    {
        this.gameObject.SetActive(false);
    }

    public bool ToggleValue
    {
        get { return _toggle != null && _toggle.isOn; }
    }

    /// <summary>
    /// The toggle of the debug panel; when the scene has none, a hidden one without a toggle
    /// (always off) is made.
    /// </summary>
    public static DebugButtonColliderBoxAlphaToggle Get()
    {
        if (Instance == null)
        {
            new GameObject("DebugButtonColliderBoxAlphaToggle").AddComponent<DebugButtonColliderBoxAlphaToggle>();
        }
        return Instance;
    }
}
