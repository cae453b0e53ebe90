using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The button that opens and closes the debug panel. The debug widgets hide themselves at start
/// and listen to the two events: pressing the button shows them (DebugPanelActivatedEvent),
/// pressing it again hides them (DebugPanelDeactivatedEvent).
/// </summary>
public class ToggleDebugPanelButton : MonoBehaviour
{
    public static event Action DebugPanelActivatedEvent;
    public static event Action DebugPanelDeactivatedEvent;

    private static bool ms_IsPanelActive;

    [SerializeField]
    private Button _button;

    public static bool IsPanelActive
    {
        get { return ms_IsPanelActive; }
    }

    private void Awake()
    {
        // A scene's widgets start hidden (each hides itself on Awake), so the panel a loaded scene starts with is
        // closed, whatever the scene before it had.
        ms_IsPanelActive = false;
        if (_button == null)
        {
            _button = GetComponent<Button>();
        }
        if (_button != null)
        {
            _button.onClick.AddListener(TogglePanel);
        }
    }

    private void OnDestroy()
    {
        if (_button != null)
        {
            _button.onClick.RemoveListener(TogglePanel);
        }
    }

    public void TogglePanel()
    {
        ms_IsPanelActive = !ms_IsPanelActive;
        Action handlers = ms_IsPanelActive ? DebugPanelActivatedEvent : DebugPanelDeactivatedEvent;
        if (handlers != null)
        {
            handlers();
        }
    }
}
