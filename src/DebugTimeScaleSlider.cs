using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Debug slider for the game speed. While its toggle is on, the slider value replaces the whole
/// time scale (see Timer.UpdateTimeScale); turning the toggle off gives the game's own scale back.
/// </summary>
public class DebugTimeScaleSlider : MonoBehaviour
{
    private static DebugTimeScaleSlider Instance;

    [SerializeField]
    private Toggle _toggle;
    [SerializeField]
    private Slider _valueSlider;
    [SerializeField]
    private Text _label;

    private void Awake()
    {
        Instance = this;
        ToggleDebugPanelButton.DebugPanelActivatedEvent += this.Activate;
        ToggleDebugPanelButton.DebugPanelDeactivatedEvent += this.Deactivate;
        this.Deactivate();
        this._label.text = "Time Scale: " + this._valueSlider.value;
        this._valueSlider.onValueChanged.AddListener(this.OnValueChangeHandler);
        this._toggle.onValueChanged.AddListener(this.OnToggleChangeHandler);
    }

    private void OnDestroy()
    {
        this._valueSlider.onValueChanged.RemoveListener(this.OnValueChangeHandler);
        this._toggle.onValueChanged.RemoveListener(this.OnToggleChangeHandler);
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

    public bool OnToggled
    {
        get { return _toggle.isOn; }
    }

    private void OnValueChangeHandler(float value)
    {
        this._label.text = "Time Scale: " + value;
        Timer.SetDebugTimeScale(value);
    }

    private void OnToggleChangeHandler(bool isOn)
    {
        // Setting the debug scale makes Timer recompute Time.timeScale with the new toggle state.
        Timer.SetDebugTimeScale(this._valueSlider.value);
    }

    /// <summary>
    /// The slider of the debug panel, or null when the scene has none.
    /// </summary>
    public static DebugTimeScaleSlider Get()
    {
        return Instance;
    }
}
