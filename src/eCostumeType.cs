/// <summary>
/// Costume kinds: NONE is 0, the named costumes run from 1 to 4, SPECIAL is 1000 and WOOD_DUMMY is
/// 2000.
/// </summary>
public enum eCostumeType
{
    NONE                                    = 0,
    CANAL                                   = 1,
    MARLO                                   = 2,
    RED_LIGHT                               = 3,
    RED                                     = 4,

    SPECIAL                                 = 1000,

    WOOD_DUMMY                              = 2000,

}
