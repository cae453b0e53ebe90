/// <summary>
/// Enemy attack kinds with explicit values from 0 through 3.
/// </summary>
public enum eEnemyAttackType
{
    REGULAR_ATTACK_A            = 0,
    REGULAR_ATTACK_B            = 1,
    SPECIAL_ATTACK              = 2,
    TIMED_INPUT_ATTACK          = 3
}
