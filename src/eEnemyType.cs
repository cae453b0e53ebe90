/// <summary>
/// Enemy kinds; BOSS follows MOKUJIN implicitly, so its value is 1002.
/// </summary>
public enum eEnemyType
{
    SMALL       = 0,
    MEDIUM,
    LARGE,

    MOKUJIN     = 1001,

    BOSS,

    CAR_LRG     = 2001,
    CAR_SML     = 2003,
}
