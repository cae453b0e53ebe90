/*
 * A debug toggle that lowers the KO cost: switching it on saves
 * UIKOResource.Instance.MaxResourceValue and sets it to 1, and switching it off writes the saved
 * value back. For example, 5 becomes 1 and later returns to 5. A static instance lets other code
 * read the state through Get().IsEnable.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugMinimizeCostOfKOToggle : MonoBehaviour 
{
    private static DebugMinimizeCostOfKOToggle Instance;
    [SerializeField]
    private Toggle _toggle;
    /// <summary>
    /// Holds the value saved at the last switch on and is 0 before that, so switching off first
    /// would write 0.
    /// </summary>
    private int _originalValue;
	// Use this for initialization
	private void Awake() 
    {
        Instance = this;
        ToggleDebugPanelButton.DebugPanelActivatedEvent += this.Activate;
        ToggleDebugPanelButton.DebugPanelDeactivatedEvent += this.Deactivate;
        this._toggle.onValueChanged.AddListener(this.OnValueChanged);
        this.Deactivate();
	}

    private void OnDestroy()
    {
        Instance = null;
        // Removes every listener added from script, not only OnValueChanged.
        _toggle.onValueChanged.RemoveAllListeners();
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

    private void OnValueChanged(bool value)
    {
        if (value)
        {
            _originalValue = UIKOResource.Instance.MaxResourceValue;
            UIKOResource.Instance.MaxResourceValue = 1;
        }
        else
        {
            UIKOResource.Instance.MaxResourceValue = _originalValue;
        }
    }

    public static DebugMinimizeCostOfKOToggle Get()
    {
        return Instance;
    }
    public bool IsEnable
    {
        get { return _toggle.isOn; }
    }
}
