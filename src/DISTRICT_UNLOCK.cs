/// <summary>
/// District unlock conditions: NONE is 0, and the three others run from 1 to 3.
/// </summary>
public enum DISTRICT_UNLOCK
{
    NONE = 0,
    CITIZENS_COLLECTED,
    PAYING_SEEDS,
    STARS
}
