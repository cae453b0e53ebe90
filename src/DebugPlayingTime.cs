/*
 * Shows elapsed timer seconds in a label every frame while active. Visibility follows the debug
 * panel, except that Deactivate keeps the object shown while the toggle is on. Turning the toggle
 * off calls Deactivate and hides it right away, even with the panel still open.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugPlayingTime : MonoBehaviour
{
    [SerializeField]
    private Toggle _toggle;
    [SerializeField]
    private Text _timeLabel;

    // Use this for initialization
    void Awake()
    {
        this._toggle.onValueChanged.AddListener(this.OnToggle);
        ToggleDebugPanelButton.DebugPanelActivatedEvent += this.Activate;
        ToggleDebugPanelButton.DebugPanelDeactivatedEvent += this.Deactivate;
        this.Deactivate();
    }

    void OnDestroy()
    {
        this._toggle.onValueChanged.RemoveListener(this.OnToggle);
        ToggleDebugPanelButton.DebugPanelActivatedEvent -= this.Activate;
        ToggleDebugPanelButton.DebugPanelDeactivatedEvent -= this.Deactivate;
    }

    void Activate()
    {
        this.gameObject.SetActive(true);
    }

    void Deactivate()
    {
        if (this._toggle.isOn)
        {
            return;
        }

        this.gameObject.SetActive(false);
    }


    void Update()
    {
        // Once the game has ended, the label shows Timer.GetTimerTime instead of the running
        // value.
        if (PrototypePhase4Manager.Instance != null && PrototypePhase4Manager.Instance.IsGameEnd)
        {
            this._timeLabel.text = Timer.GetTimerTime().ToString("0.00") + "s";
        }
        else
        {
            // The "0.00" format gives two decimals; 12.3 shows as "12.30s".
            this._timeLabel.text = Timer.GetCurrentTimerTime().ToString("0.00") + "s";
        }
    }


    void OnToggle(bool value)
    {
        if (!value)
        {
            this.Deactivate();
        }
    }
}
