/*
 * A debug toggle, visible only with the debug panel, that sets enabled on every MaterialEffects
 * component found at the moment it changes. Awake wires the panel events and the toggle listener
 * before hiding the object, and OnDestroy removes them.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugMaterialEffectsToggle : MonoBehaviour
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
        // FindObjectsOfType skips inactive objects by default, so effects on inactive objects or
        // on objects created later keep their current state.
        var allMaterialEffects = GameObject.FindObjectsOfType<MaterialEffects>();

        if (value)
        {
            foreach (var DUVarMaterialEffects in allMaterialEffects) 
            {
                DUVarMaterialEffects.enabled = true;
            }
        }
        else
        {
            foreach (var DUVarMaterialEffects in allMaterialEffects) 
            {
                DUVarMaterialEffects.enabled = false;
            }
        }
    }
}
