/*
 * A debug toggle, visible only with the debug panel, that enables or disables the FxPro component
 * on the main camera. Awake wires the panel events and the toggle listener before hiding the
 * object, and OnDestroy removes all three.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugImageEffectsToggle : MonoBehaviour
{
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
        var fxPro = Camera.main.GetComponent<FxPro>();
        // Without FxPro on the main camera, the change is ignored and the toggle's state no longer
        // matches any component.
        if (fxPro == null)
        {
            return;
        }

        if (value)
        {
            fxPro.enabled = true;
        }
        else
        {
            fxPro.enabled = false;
        }
    }
}
