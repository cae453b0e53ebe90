/*
 * A debug toggle, visible only with the debug panel, that calls
 * SceneObjectManager.Get().Debug_Activate when switched on and Debug_Deactivate when switched off.
 * Awake wires the panel events and the toggle listener before hiding itself, and OnDestroy removes
 * them.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugSceneObjectsToggle : MonoBehaviour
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
        if (value)
        {
            SceneObjectManager.Get().Debug_Activate();
        }
        else
        {
            SceneObjectManager.Get().Debug_Deactivate();
        }
    }
}
