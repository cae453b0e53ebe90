/*
 * Binds a slider and label to the FMOD VCA at "vca:/MUSIC". Awake fetches the VCA, hides the
 * object, and sets the slider and label from the current volume before adding the listener, so
 * that first assignment does not call setVolume. After that, each slider change sets the VCA
 * volume and rereads it for the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugMusicVolumeSlider : MonoBehaviour
{
    [SerializeField]
    private Slider _valueSlider;
    [SerializeField]
    private Text _label;

    private FMOD.Studio.VCA _musicVCA;
    // Use this for initialization
    void Awake()
    {
        this._musicVCA = FMODUnity.RuntimeManager.GetVCA("vca:/MUSIC");
        ToggleDebugPanelButton.DebugPanelActivatedEvent += this.Activate;
        ToggleDebugPanelButton.DebugPanelDeactivatedEvent += this.Deactivate;
        this.Deactivate();
        this._valueSlider.value = this.GetVolume();
        this._label.text = "Music Vol: " + this.GetVolume();
        this._valueSlider.onValueChanged.AddListener(this.OnValueChangeHandler);
    }

    void OnDestroy()
    {
        this._valueSlider.onValueChanged.RemoveListener(this.OnValueChangeHandler);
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

    private void OnValueChangeHandler(float value)
    {
        this._musicVCA.setVolume(value);
        this._label.text = "Music Vol: " + this.GetVolume();
    }

    private float GetVolume()
    {
        float v, vf;
        // The first output is the volume that was set; the second output is discarded.
        this._musicVCA.getVolume(out v, out vf);

        // Clamps to 0..1 to match a slider range; a reading of 1.2 is shown as 1.
        return Mathf.Clamp01(v);
    }
}
