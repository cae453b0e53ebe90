/// <summary>
/// Execution point sources with fixed values: three attack kinds from 0 to 2, counters from 3 to 6,
/// and push-and-counter at 7.
/// </summary>
public enum eExecutionPointType
{
    REGULAR_ATK             = 0,
    PERFECT_TIME_ATK        = 1,
    CHARGE_ATK              = 2,

    REGULAR_COUNTER         = 3,
    MULTI_COUNTER           = 4,
    SPECIAL_COUNTER         = 5,
    TIA_COUNTER             = 6,

    PUSH_AND_COUNTER        = 7
}
