/*
 * Exposes a debug toggle's state to other code through the static Get().IsEnable. Awake records
 * this component as the instance, subscribes to the panel events and hides the object. Before any
 * Awake has run, Get returns null.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugInfinityTimeInRunnerToggle : MonoBehaviour 
{
    /// <summary>
    /// Set on each Awake, so the last instance to wake is the one returned.
    /// </summary>
    private static DebugInfinityTimeInRunnerToggle Instance;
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
    }

    private void Activate()
    {
        this.gameObject.SetActive(true);
    }

    private void Deactivate()
    {
        this.gameObject.SetActive(false);
    }

    public bool IsEnable
    {
        // Reads the toggle directly, so it reports the state even while the panel is hidden.
        get { return _toggle.isOn; }
    }

    public static DebugInfinityTimeInRunnerToggle Get()
    {
        return Instance;
    }
}
