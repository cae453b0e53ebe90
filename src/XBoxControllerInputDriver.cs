using UnityEngine;

/// <summary>
/// An Xbox 360 pad (the pad GlobalManager.IsConnectXBoxController looks for), read from Input's joystick buttons and
/// the pad's axes, as the controller map of the settings menu and the tutorial hints show it: X attacks (held, it
/// charges) and is the timed-input tap, the left stick counters (left: the enemy in A and at B1, up: B2 and B3,
/// right: B3, as the JoyCon's moves), swipes and moves, both triggers hold and drop the KO icon (the left stick moves
/// it), Y takes a goodie bag, A and B jump and slide in the runner (and confirm and go back in menus), Start pauses.
/// A stick counts as pushed past half its way; a push or press is reported on the frame it starts.
/// </summary>
public class XBoxControllerInputDriver : MonoBehaviour, ControllerInputDriver
{
    private const float PUSHED = 0.5f;

    private Vector2 _lastLeftStick;
    private Vector2 _lastRightStick;
    private bool _lastTriggers;

    private static Vector2 LeftStick { get { return new Vector2(Input.GetAxisRaw("LeftStickX"), Input.GetAxisRaw("LeftStickY")); } }
    private static Vector2 RightStick { get { return new Vector2(Input.GetAxisRaw("RightStickX"), Input.GetAxisRaw("RightStickY")); } }
    private static bool Triggers { get { return Input.GetAxisRaw("LeftTrigger") > PUSHED && Input.GetAxisRaw("RightTrigger") > PUSHED; } }

    // The stick has just been pushed that way (this frame, not the frame before).
    private static bool Pushed(Vector2 now, Vector2 before, Vector2 way)
    {
        return Vector2.Dot(now, way) > PUSHED && Vector2.Dot(before, way) <= PUSHED;
    }

    private bool LeftPushed(Vector2 way) { return Pushed(LeftStick, _lastLeftStick, way); }
    private bool RightPushed(Vector2 way) { return Pushed(RightStick, _lastRightStick, way); }

    public bool PressButtonA { get { return Input.GetKeyDown(KeyCode.JoystickButton0); } }
    public bool PressButtonB { get { return Input.GetKeyDown(KeyCode.JoystickButton1); } }
    public bool PressButtonX { get { return Input.GetKeyDown(KeyCode.JoystickButton2); } }
    public bool PressButtonY { get { return Input.GetKeyDown(KeyCode.JoystickButton3); } }
    public bool PressButtonStart { get { return Input.GetKeyDown(KeyCode.JoystickButton7); } }
    public bool PressButtonOption { get { return Input.GetKeyDown(KeyCode.JoystickButton6); } }
    public bool PressL1 { get { return Input.GetKeyDown(KeyCode.JoystickButton4); } }
    public bool PressR1 { get { return Input.GetKeyDown(KeyCode.JoystickButton5); } }

    public bool RegularAttack { get { return PressButtonX; } }
    public bool CounterEnemyA { get { return LeftPushed(Vector2.left); } }
    public bool CounterEnemyB1 { get { return LeftPushed(Vector2.left); } }
    public bool CounterEnemyB2 { get { return LeftPushed(Vector2.up); } }
    public bool CounterEnemyB3 { get { return LeftPushed(Vector2.up) || LeftPushed(Vector2.right); } }

    public bool ChargingStart { get { return PressButtonX; } }
    public bool HoldingChargeButton { get { return Input.GetKey(KeyCode.JoystickButton2); } }
    public bool ChargingEnd { get { return Input.GetKeyUp(KeyCode.JoystickButton2); } }

    // The pad has no JoyCon poses or motion.
    public bool RepostitionLeftJoyConPose { get { return false; } }
    public bool RepostitionRightJoyConPose { get { return false; } }
    public bool ResetLeftJoyConPose { get { return false; } }
    public bool ResetRightJoyConPose { get { return false; } }
    public bool LeftJoyConMotionEnableMove { get { return false; } }
    public bool RightJoyConMotionEnableMove { get { return false; } }
    public bool MotionChargingStart { get { return false; } }
    public bool MotionCharging { get { return false; } }
    public bool MotionChargingEnd { get { return false; } }

    public bool TIA_FranticTap { get { return PressButtonX; } }
    public bool TIA_TimedTap { get { return PressButtonX; } }
    public bool TIA_SwipeUp { get { return LeftStickUp; } }
    public bool TIA_SwipeDown { get { return LeftStickDown; } }
    public bool TIA_SwipeLeft { get { return LeftStickLeft; } }
    public bool TIA_SwipeRight { get { return LeftStickRight; } }

    public bool GetGoodieBag { get { return PressButtonY; } }

    public bool SelectKOIcon { get { return Triggers && !_lastTriggers; } }
    public bool HoldingKOIcon { get { return Triggers; } }
    public Vector3 KOIconStickVector { get { return LeftStick; } }
    public bool TriggerKO { get { return !Triggers && _lastTriggers; } }

    public bool LeftStickUp { get { return LeftPushed(Vector2.up); } }
    public bool LeftStickDown { get { return LeftPushed(Vector2.down); } }
    public bool LeftStickLeft { get { return LeftPushed(Vector2.left); } }
    public bool LeftStickRight { get { return LeftPushed(Vector2.right); } }

    public bool RightStickUp { get { return RightPushed(Vector2.up); } }
    public bool RightStickDown { get { return RightPushed(Vector2.down); } }
    public bool RightStickLeft { get { return RightPushed(Vector2.left); } }
    public bool RightStickRight { get { return RightPushed(Vector2.right); } }

    public bool DoRunnerJump { get { return PressButtonA; } }
    public bool DoRunnerSlide { get { return PressButtonB; } }

    // No virtual mouse on this pad.
    public Vector2 VirtualMouseScreenPosition { get { return Vector2.zero; } }
    public bool ToggleVirtualMouseEvent { get { return false; } }
    public bool TriggerVirtualMouseLeftClickEvent { get { return false; } }

    public eControllerType ControllerEnumId { get { return eControllerType.XBOX_360; } }

    /// <summary>
    /// After every Update of the frame: this frame's sticks and triggers are what the next frame's pushes compare with.
    /// </summary>
    private void LateUpdate()
    {
        _lastLeftStick = LeftStick;
        _lastRightStick = RightStick;
        _lastTriggers = Triggers;
    }
}
