/// <summary>
/// Damage kinds an enemy can take: NONE is 0, and the rest count up from 1 to 7.
/// </summary>
public enum EnemyHurtingDamageType
{
    NONE = 0,
    REGULAR_A_DAMAGE,
    PERFECT_REGULAR_A_DAMAGE,
    BREAK_B_DAMAGE,
    THROW_B_DAMAGE,
    PARRY_A_DAMAGE,
    BRICK_B_DAMAGE,
    COUNTER_ATTACK_A_DAMAGE
}
