/// <summary>
/// Enemy equipment codes. The thousands digit matches the size prefix (1 small, 2 medium, 3 large),
/// and X000 is that size's default. The middle digits pick the item, and the last digit rises as
/// the item degrades. For example, the pan goes 2020, 2021, 2022 and the riot shield goes 3030,
/// 3031, 3032.
/// </summary>
public enum eEnemyEquipmentType
{
    NONE                            = 0,

    SMALL_DEFAULT                   = 1000,

    SMALL_COMPLETE_CHAMPANE_BOTTLE  = 1101,
    SMALL_BROKEN_CHAMPANE_BOTTLE    = 1102,

    SMALL_COMPLETE_BEER_BOTTLE      = 1111,
    SMALL_BROKEN_BEER_BOTTLE        = 1112,


    MEDIUM_DEFAULT                  = 2000,

    MEDIUM_BOARD                    = 2010,
    MEDIUM_BROKEN_BOARD             = 2011,

    MEDIUM_PAN                      = 2020,
    MEDIUM_BROKEN_PAN               = 2021,
    MEDIUM_DESTROYED_PAN            = 2022,

    MEDIUM_BAT                      = 2030,


    LARGE_DEFAULT                   = 3000,

    LARGE_GARBAGE_CAN_LID           = 3010,

    LARGE_SEWER_COVER               = 3020,
    LARGE_BROKEN_SEWER_COVER        = 3021,

    LARGE_RIOT_SHIELD               = 3030,
    LARGE_BROKEN_RIOT_SHIELD        = 3031,
    LARGE_HEAVY_BROKEN_RIOT_SHIELD  = 3032
}
