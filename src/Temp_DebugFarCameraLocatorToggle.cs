using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Debug toggle that moves the runner camera to a far rig to look at the whole track: switched on
/// it raises ToggleEnableEvents, switched off ToggleDisableEvents (the camera listens to both).
/// Shown only while the debug panel is open.
/// </summary>
public class Temp_DebugFarCameraLocatorToggle : MonoBehaviour
{
    public static Action ToggleEnableEvents;
    public static Action ToggleDisableEvents;

    [SerializeField]
    private Toggle _toggle;

    private void Awake()
    {
        ToggleDebugPanelButton.DebugPanelActivatedEvent += this.Activate;
        ToggleDebugPanelButton.DebugPanelDeactivatedEvent += this.Deactivate;
        if (_toggle != null)
        {
            _toggle.onValueChanged.AddListener(this.OnValueChanged);
        }
        this.Deactivate();
    }

    private void OnDestroy()
    {
        ToggleDebugPanelButton.DebugPanelActivatedEvent -= this.Activate;
        ToggleDebugPanelButton.DebugPanelDeactivatedEvent -= this.Deactivate;
        if (_toggle != null)
        {
            _toggle.onValueChanged.RemoveListener(this.OnValueChanged);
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

    private void OnValueChanged(bool value)
    {
        Action handlers = value ? ToggleEnableEvents : ToggleDisableEvents;
        if (handlers != null)
        {
            handlers();
        }
    }
}
