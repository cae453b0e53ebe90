/*
 * Displays device information from SystemInfo whenever UpdateMemoryInfo is called, and is visible
 * only with the debug panel. UpdateMemoryInfo fills four labels: system memory in MB, processor
 * count, processor frequency, and shader level with graphics device type. It then forces a garbage
 * collection.
 */
using UnityEngine;

public class DebugMemoryInfoPanel : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Text _totalMemoryLabel;
    [SerializeField]
    private UnityEngine.UI.Text _processorCountLabel;
    [SerializeField]
    private UnityEngine.UI.Text _processorFrequencyLabel;
    [SerializeField]
    private UnityEngine.UI.Text _graphicsShaderLevelLabel;
    
	// Use this for initialization
	void Awake () 
    {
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


    public void UpdateMemoryInfo()
    {
        this._totalMemoryLabel.text = "Total: " + SystemInfo.systemMemorySize + " MB";

        this._processorCountLabel.text = "CPU Count: " + SystemInfo.processorCount;

        // SystemInfo.processorFrequency is reported in MHz, though the label shows no unit.
        this._processorFrequencyLabel.text = "CPU Freq.: " + SystemInfo.processorFrequency;

        this._graphicsShaderLevelLabel.text = "Graphic: " + SystemInfo.graphicsShaderLevel + ", " + SystemInfo.graphicsDeviceType;


        // Forces a full collection on each call and logs it at error level, so each call shows as
        // an error in the console.
        System.GC.Collect();
        Debug.LogError ("System.GC.Collect();");
    }
}
