using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Debug toggle that starts enemies at 20 HP (see HPCtrl.InitHP). Without the debug panel in the
/// scene the option is off.
/// </summary>
public class DebugWeakEnemyToggle : MonoBehaviour
{
    private static DebugWeakEnemyToggle Instance;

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
        if (Instance == this)
        {
            Instance = null;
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

    public bool IsEnable
    {
        get { return _toggle != null && _toggle.isOn; }
    }

    /// <summary>
    /// The toggle of the debug panel; when the scene has none, a hidden one without a toggle
    /// (always off) is made.
    /// </summary>
    public static DebugWeakEnemyToggle Get()
    {
        if (Instance == null)
        {
            new GameObject("DebugWeakEnemyToggle").AddComponent<DebugWeakEnemyToggle>();
        }
        return Instance;
    }
}
