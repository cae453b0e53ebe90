/// <summary>
/// Heavy attack input schemes, numbered 0 to 2 in declaration order.
/// </summary>
public enum eHeavyAttackMethod
{
    ONLY_SWIPE_LEFT,
    PRESS_AND_HOLD,
    SWIPE_WITH_DIRECTION
}
