/*
 * Defines the input contract that game code reads to get controller state. Most members are
 * boolean flags for buttons, attacks, charging, Joy-Con pose handling, TIA gestures, KO icon use,
 * stick directions and runner moves. Two members are vectors, and one reports the controller kind.
 * Every member is get-only, so callers can read input through this interface but never set it.
 */
using UnityEngine;

public interface ControllerInputDriver 
{
    bool PressButtonA { get; }
    bool PressButtonB { get; }
    bool PressButtonX { get; }
    bool PressButtonY { get; }
    
    bool PressButtonStart { get; }
    bool PressButtonOption { get; }

    bool PressL1 { get; }
    bool PressR1 { get; }

    bool RegularAttack { get; }
    bool CounterEnemyA { get;}
    bool CounterEnemyB1 { get; }
    bool CounterEnemyB2 { get; }
    bool CounterEnemyB3 { get; }

    /// <summary>
    /// Start, hold and end are separate flags, like the three motion charging flags below.
    /// </summary>
    bool ChargingStart { get; }
    bool HoldingChargeButton { get; }
    bool ChargingEnd { get; }

    bool RepostitionLeftJoyConPose { get; }
    bool RepostitionRightJoyConPose { get; }

    bool ResetLeftJoyConPose { get; }
    bool ResetRightJoyConPose { get; }

    bool LeftJoyConMotionEnableMove { get; }
    bool RightJoyConMotionEnableMove { get; }


    bool MotionChargingStart { get; }
    bool MotionCharging { get; }
    bool MotionChargingEnd { get; }

    bool TIA_FranticTap { get; }
    bool TIA_TimedTap { get; }
    bool TIA_SwipeUp { get; }
    bool TIA_SwipeDown { get; }
    bool TIA_SwipeLeft { get; }
    bool TIA_SwipeRight { get; }

    bool GetGoodieBag { get; }

    bool SelectKOIcon { get; }
    bool HoldingKOIcon { get;  }
    /// <summary>
    /// The only Vector3 member; the other KO icon members are plain flags.
    /// </summary>
    Vector3 KOIconStickVector { get; }
    bool TriggerKO { get; }


    bool LeftStickUp { get; }
    bool LeftStickDown { get; }
    bool LeftStickLeft { get; }
    bool LeftStickRight { get; }

    bool RightStickUp { get; }
    bool RightStickDown { get; }
    bool RightStickLeft { get; }
    bool RightStickRight { get; }

    bool DoRunnerJump { get; }
    bool DoRunnerSlide { get; }

    /// <summary>
    /// A screen position as a Vector2, read alongside the toggle and click flags below.
    /// </summary>
    Vector2 VirtualMouseScreenPosition { get; }
    bool ToggleVirtualMouseEvent { get; }
    bool TriggerVirtualMouseLeftClickEvent { get; }

    eControllerType ControllerEnumId { get; } // use for Is Xbox 360 Controller?
}
