/// <summary>
/// Attack kinds numbered from 1, so the default value 0 matches none of them.
/// </summary>
public enum eAttackType
{
    LIGHT               =    1,
    HEAVY               =    2,
    DODGE_COUNTER_ATTACK =   3
}
