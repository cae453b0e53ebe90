/*
 * Implements ControllerInputDriver for Switch JoyCon, with every input query returning false or a
 * zero vector and ControllerEnumId reporting SWITCH_JOYCON. Update keeps a charge timer that grows
 * by frame time while the charge button is held and restarts at ChargingStart. LateUpdate clears
 * the KO trigger flag after each frame's Update work.
 */
using UnityEngine;

/// <summary>
/// Nintendo Switch JoyCon 在 BIP 2 的操作方式
/// </summary>
public class SwitchJoyConInputDriver : MonoBehaviour, ControllerInputDriver
{
    /// <summary>
    /// Seconds the charge button has been held, summed from Time.deltaTime in Update.
    /// </summary>
    private float _chargingTimer;

    /// <summary>
    /// 記錄用虛擬滑鼠位置
    /// </summary>
    private Vector2 _virtualMouseScreenPosition = Vector2.zero;

    /// <summary>
    /// KO Icon 被選取的記錄
    /// </summary>
    private bool _hasSelectedKo = false;
    /// <summary>
    /// KO Icon 持續按壓的記錄
    /// </summary>
    private bool _hasHoldingKo = false;
    /// <summary>
    /// KO Icon 被拖放週期中的被觸發的記錄
    /// </summary>
    private bool _hasTriggergKo = false;

    #region Public Params

    /// <summary>
    /// Each property in this region returns a constant, so callers reading this driver see no
    /// button, stick, motion, KO or virtual-mouse input.
    /// </summary>
    public bool PressButtonA { get { return false; } }
    public bool PressButtonB { get { return false; } }
    public bool PressButtonX { get { return false; } }
    public bool PressButtonY { get { return false; } }
    public bool PressButtonStart { get { return false; } }
    public bool PressButtonOption { get { return false; } }
    public bool PressL1 { get { return false; } }
    public bool PressR1 { get { return false; } }

    public bool RegularAttack { get { return false; } }
    public bool CounterEnemyA { get { return false; } }
    public bool CounterEnemyB1 { get { return false; } }
    public bool CounterEnemyB2 { get { return false; } }
    public bool CounterEnemyB3 { get { return false; } }

    public bool ChargingStart { get { return false; } }
    public bool HoldingChargeButton { get { return false; } }
    public bool ChargingEnd { get { return false; } }

    public bool RepostitionLeftJoyConPose { get { return false; } }
    public bool RepostitionRightJoyConPose { get { return false; } }
    public bool ResetLeftJoyConPose { get { return false; } }
    public bool ResetRightJoyConPose { get { return false; } }

    public bool LeftJoyConMotionEnableMove { get { return false; } }
    public bool RightJoyConMotionEnableMove { get { return false; } }

    public bool MotionChargingStart { get { return false; } }
    public bool MotionCharging { get { return false; } }
    public bool MotionChargingEnd { get { return false; } }

    public bool TIA_FranticTap { get { return false; } }
    public bool TIA_TimedTap { get { return false; } }
    public bool TIA_SwipeUp { get { return false; } }
    public bool TIA_SwipeDown { get { return false; } }
    public bool TIA_SwipeLeft { get { return false; } }
    public bool TIA_SwipeRight { get { return false; } }

    public bool GetGoodieBag { get { return false; } }

    public bool SelectKOIcon { get { return false; } }
    public bool HoldingKOIcon { get { return false; } }
    /// <summary>
    /// Callers aiming the KO icon get no direction from this driver.
    /// </summary>
    public Vector3 KOIconStickVector { get { return Vector3.zero; } }
    public bool TriggerKO { get { return false; } }

    public bool LeftStickUp { get { return false; } }
    public bool LeftStickDown { get { return false; } }
    public bool LeftStickLeft { get { return false; } }
    public bool LeftStickRight { get { return false; } }

    public bool RightStickUp { get { return false; } }
    public bool RightStickDown { get { return false; } }
    public bool RightStickLeft { get { return false; } }
    public bool RightStickRight { get { return false; } }

    public bool DoRunnerJump { get { return false; } }
    public bool DoRunnerSlide { get { return false; } }

    public bool TriggerVirtualMouseLeftClickEvent { get { return false; } }

    public bool ToggleVirtualMouseEvent { get { return false; } }

    /// <summary>
    /// Reports the screen origin on every read.
    /// </summary>
    public Vector2 VirtualMouseScreenPosition { get { return Vector2.zero; } }
    #endregion

    private void Update()
    {
        // HoldingChargeButton and ChargingStart are both constant false here, so neither branch
        // runs and the timer stays at 0.
        if (HoldingChargeButton)
        {
            // The increment comes before the ChargingStart check. On a frame where both are true,
            // the timer ends at 0 rather than at one frame's time.
            _chargingTimer += Time.deltaTime;
        }
        if (ChargingStart)
        {
            _chargingTimer = 0f;
        }
    }

    /// <summary>
    /// 做在 Update 之後
    /// </summary>
    private void LateUpdate()
    {
        // LateUpdate runs after every Update in the frame. Anything that sets this flag during
        // Update sees it for the rest of that frame only.
        _hasTriggergKo = false;
    }

    /// <summary>
    /// Identifies this driver's type to code that works through the ControllerInputDriver
    /// interface.
    /// </summary>
    public eControllerType ControllerEnumId { get { return eControllerType.SWITCH_JOYCON; } }
}
