/*
 * Stores a debug infinite HP option in HamsterSave under "Test_InfinityHp" as 0 or 1 and applies
 * it to the player. Awake wires the panel events and the toggle listener. Start seeds the key with
 * 0 if it is absent, hides the object and schedules Delay_Initial for half a second later.
 * Delay_Initial copies the stored value onto the toggle, and if isOn changes, OnValueChanged runs
 * and writes it back.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugInfiniteHPToggle : MonoBehaviour
{
    [SerializeField]
    private Toggle _toggle;
    
	// Use this for initialization
	void Awake () 
    {
        ToggleDebugPanelButton.DebugPanelActivatedEvent += this.Activate;
        ToggleDebugPanelButton.DebugPanelDeactivatedEvent += this.Deactivate;
        this._toggle.onValueChanged.AddListener(this.OnValueChanged);
	}


    void Start()
    {
        this.Initial();
        this.Deactivate();
    }


    void Initial()
    {
        if (!HamsterSave.HasKey("Test_InfinityHp"))
        {
            HamsterSave.SetInt("Test_InfinityHp", 0);
        }

        this.SetDelayCall(0.5f, this.Delay_Initial);
    }

    void Delay_Initial()
    {
        // Guards the delayed call against a missing toggle reference.
        if (this._toggle == null)
        {
            return;
        }

        var isInfinityHp = HamsterSave.GetInt("Test_InfinityHp");
        this._toggle.isOn = isInfinityHp == 0 ? false : true;
    }


    void OnDestroy()
    {
        // Passes the same method that Initial scheduled.
        this.RemoveDelayCall(this.Delay_Initial);

        ToggleDebugPanelButton.DebugPanelActivatedEvent -= this.Activate;
        ToggleDebugPanelButton.DebugPanelDeactivatedEvent -= this.Deactivate;
        this._toggle.onValueChanged.RemoveListener(this.OnValueChanged);
    }

    void Activate()
    {
        this.gameObject.SetActive(true);
    }

    void Deactivate()
    {
        this.gameObject.SetActive(false);
    }


    void OnValueChanged(bool value)
    {
        HamsterSave.SetInt("Test_InfinityHp", !value ? 0 : 1);

        // Only switching on changes HP; switching off just stores 0, and no max HP is restored
        // here.
        if (value)
        {
            PlayerCtrlPhase4.Instance.PimmHPCtrl.SetMaxHP(float.MaxValue);
        }
    }
}
