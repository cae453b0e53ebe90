/*
 * Mirrors a debug toggle into the static flag Enable. DebugFPSInfo reads that flag to stay visible
 * after the panel closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugShowFPSToggle : MonoBehaviour
{
    /// <summary>
    /// Being static, the flag is shared by all instances and starts false whatever the toggle's
    /// initial isOn is, until the toggle changes.
    /// </summary>
    public static bool Enable = false;
    [SerializeField]
    private Toggle _toggle;
	
	// Use this for initialization
	void Awake () 
    {
        ToggleDebugPanelButton.DebugPanelActivatedEvent += this.Activate;
        ToggleDebugPanelButton.DebugPanelDeactivatedEvent += this.Deactivate;
        this._toggle.onValueChanged.AddListener(this.OnValueChanged);
        this.Deactivate();
	}

    void OnDestroy()
    {
        ToggleDebugPanelButton.DebugPanelActivatedEvent -= this.Activate;
        ToggleDebugPanelButton.DebugPanelDeactivatedEvent -= this.Deactivate;
        this._toggle.onValueChanged.RemoveListener(this.OnValueChanged);
    }

    void Activate()
    {
        this.gameObject.SetActive(true);
    }

    void Deactivate()
    {
        this.gameObject.SetActive(false);
    }


    void OnValueChanged(bool value)
    {
        Enable = value;
    }
}
