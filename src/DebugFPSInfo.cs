/*
 * Displays a smoothed frame rate in a label, refreshed every _updateInterval seconds of unscaled
 * time. Update keeps a moving average of frame time in deltaTime and counts _timeleft down. When
 * the countdown reaches zero, it writes 1/deltaTime as text, colours it and restarts the interval.
 * Visibility follows the debug panel events, but Deactivate leaves the label shown while
 * DebugShowFPSToggle.Enable is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugFPSInfo : MonoBehaviour
{

    [SerializeField]
    private float _updateInterval = 0.5f;
    [SerializeField]
    private Text _label;

    private float _accum = 0;
    private int _frames = 0;
    private float _timeleft = 0; // Left time for current interval


    private float deltaTime = 0.0f;

	// Use this for initialization
	void Awake ()
	{
	    ToggleDebugPanelButton.DebugPanelActivatedEvent += this.Activate;
	    ToggleDebugPanelButton.DebugPanelDeactivatedEvent += this.Deactivate;
	    this._timeleft = this._updateInterval;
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
        // Lets the FPS readout stay on screen after the debug panel closes.
        if (DebugShowFPSToggle.Enable)
        {
            return;
        }

        this.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update () 
    {
        // Moves the average 10% toward the latest frame time; an average of 0.02 s and a 0.03 s
        // frame give 0.021 s. Unscaled time keeps time scale changes out of the reading.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
	    this._timeleft -= Time.unscaledDeltaTime;

        if (this._timeleft <= 0.0)
	    {
            float fps = 1 / deltaTime;
	        string format = string.Format("{0:F1} FPS", fps);
	        this._label.text = format;

	        // Above 30 FPS is green, above 10 up to 30 is yellow, and 10 or below is red; for
	        // example, 25 FPS shows yellow.
	        var newColor = fps > 10 ? Color.yellow : Color.red;
	        newColor = fps > 30 ? Color.green : newColor;
	        this._label.color = newColor;


	        this._timeleft = this._updateInterval;
	    }
	}
}
