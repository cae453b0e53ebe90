/*
 * Shows this button only while the debug panel is on and lets it show or hide a target
 * RectTransform. Awake hides the target, subscribes to the static panel events and then hides
 * itself, so the events can switch the object back on later; OnDestroy removes both handlers.
 * ClickHandler flips _value, showing the target with 0.5 passed to SetAlpha on the button image,
 * or hiding it with 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugDetailedControllPopUIToggle : MonoBehaviour 
{
    [SerializeField] private Button _button;
    [SerializeField] private RectTransform _targetRT;
    /// <summary>
    /// Starts false, matching the target hidden in Awake, so the first click shows the target.
    /// </summary>
    private bool _value;
	// Use this for initialization
	void Awake () 
    {
        this._targetRT.gameObject.SetActive(false);
	    // Subscribing before the object is deactivated lets the static events reach it while it is
	    // hidden.
	    ToggleDebugPanelButton.DebugPanelActivatedEvent += this.Activate;
	    ToggleDebugPanelButton.DebugPanelDeactivatedEvent += this.Deactivate;
        this.Deactivate();
	}

    void OnDestroy()
    {
        ToggleDebugPanelButton.DebugPanelActivatedEvent -= this.Activate;
        ToggleDebugPanelButton.DebugPanelDeactivatedEvent -= this.Deactivate;
    }

    void Activate()
    {
        this.gameObject.SetActive(true);
    }

    void Deactivate()
    {
        this.gameObject.SetActive(false);
    }


    public void ClickHandler()
    {
        this._value = !this._value;
        if (this._value)
        {
            this._button.image.SetAlpha(0.5f);
            this._targetRT.gameObject.SetActive(true);
        }
        else
        {
            this._button.image.SetAlpha(1.0f);
            this._targetRT.gameObject.SetActive(false);
        }
    }
}
