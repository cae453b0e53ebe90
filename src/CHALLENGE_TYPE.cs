/// <summary>
/// Challenge kinds with explicit values: NONE is 0, the gameplay challenges run without gaps from 1
/// to 42, and a separate block from 100 to 103 holds the push counter, hard mode, no-miss and
/// perfect TIA goals.
/// </summary>
public enum CHALLENGE_TYPE
{
    NONE = 0,

    HEALTH_REMAIN = 1,
    COMPLETE_TIME = 2,
    NUMBER_OF_COMBO = 3,
    NEVER_GET_HIT = 4,
    NO_MISS_TIA = 5,
    NEVER_GET_STATUS_EFFECT = 6,
    PERFECT_ATTACK = 7,
    PERFECT_ATK_KILLS = 8,
    CHARGE_ATTACK = 9,
    CHARGE_ATK_KILLS = 10,
    KO_COUNT = 11,
    KO_KILLS = 12,
    COLLECT_GOODIE_BAG = 13,
    NO_MISS_GOODIE_BAG = 14,
    REGULAR_BIG_HITS = 15,
    PERFECT_BIG_HITS = 16,
    CHARGES_BIG_HITS = 17,
    REGULAR_BIG_HIT_SAME_ENEMY = 18,
    PERFECT_BIG_HIT_SAME_ENEMY = 19,
    CHARGES_BIG_HIT_SAME_ENEMY = 20,
    KO_ON_SAME_ENEMY = 21,
    BREAK_BLOCKING = 22,
    DISARM_ENEMY = 23,
    BIG_HIT_END_FIGHT = 24,
    KO_END_FIGHT = 25,
    KILL_JAILER = 26,
    KO_KILL_JAILER = 27,
    CHARGE_KILL_JAILER = 28,
    KO_COUNTS_ON_JAILER_LRG = 29,
    PERFECT_BIG_HITS_ON_JAILER_LRG = 30,
    EQUIP_ITEM = 31,
    EQUIP_ITEM_NEVER_GET_HIT = 32,
    EQUIP_ITEM_NEVER_STATUS_EFFECT = 33,
    EQUIP_ITEM_NO_MISS_TIA = 34,
    NO_HAMSTER_DROP_DOWN = 35,
    PERFECT_ATK_KILL_MARLO = 36,
    COLLECT_SEEDS = 37,
    NO_HAMSTER_LEFT_BEHIND = 38,
    BREAK_ALL_WOOD_PLANKS = 39,
    NO_HAMSTER_LEFT_BEHIND_ELEVATOR = 40,
    NO_HAMSTER_LEFT_BEHIND_BALLROOM = 41,
    EQUIP_ITEM_KILL_JAILER_LRG = 42,

    /// <summary>
    /// Explicit numbers keep these values fixed even when entries are added to the 1 to 42 block
    /// above.
    /// </summary>
    NUMBER_OF_PUSH_COUNTER = 100,
    WITH_HARD_MODE_SET = 101,

    NO_MISS = 102,
    PERFECT_TIA = 103

}
