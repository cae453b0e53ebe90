/// <summary>
/// Additive animation kinds. The regular-attack and blocking-state reactions use parallel blocks,
/// where the last digit selects hit, charged or perfect.
/// </summary>
public enum eAdditiveAnimType
{
    // 0 ~: movement
    NONE                                    = 0,
    RESET                                   = 1,
    

    // 1000 ~ : actions

    REGULAR_ATTACK_GET_HIT							= 1000,
    REGULAR_ATTACK_GET_CHARGED						= 1001,
    REGULAR_ATTACK_GET_HIT_PERFECT					= 1002,

    BLOCKING_STATE_GET_HIT							= 1100,
    BLOCKING_STATE_GET_CHARGED						= 1101,
    BLOCKING_STATE_GET_HIT_PERFECT					= 1102
}
