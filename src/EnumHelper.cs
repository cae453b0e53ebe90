/*
 * Global enums for strategies, target and runner enemy types, movement, player animation and hit
 * kinds, platforms, runner phase status, player actions, power stars and second mini boss phases,
 * most grouped into ranges by explicit values.
 */
using UnityEngine;

public enum eStrategy
{
    DUMMY,

    /// <summary>
    /// After DUMMY at 0 the strategies start at 1000; 1003 has no member, and
    /// LEGACY_PROJECTILE_PHASE_4 stands apart at 2000.
    /// </summary>
    PROTOTYPE_PHASE_4 = 1000,
    TEST_ANIMATION = 1001,
    TUTORIAL = 1002,
    TEST_RUNNER = 1004,
    MAIN_MENU = 1005,
    TRANSITION = 1006,
    BOSS_FIGHT = 1007,
    RUNNER_BOSS_FIGHT = 1008,
    THIRD_BOSS_FIGHT = 1009,
    THIRD_BOSS_FIGHT_RUNNER_STAGE = 1010,
    THIRD_BOSS_FIGHT_BEAT_UP_STAGE = 1011,
    FIRST_MINI_BOSS_FIGHT = 1012,
    SECOND_MINI_BOSS_FIGHT = 1013,
    THIRD_MINI_BOSS_FIGHT = 1014,
    TUT2_TEST_STAGE = 1015,

    LEGACY_PROJECTILE_PHASE_4 = 2000,
}

public enum eTargetType
{
    PLAYER,
    ENEMY,
    CORE_MANAGER,
}

public enum eRunnerEnemyType
{
    REGULAR = 0,
    JAILER,
    BOSS_HAMSTERBALL,
    BOSS_CAR,
    /// <summary>
    /// NORMAL and NONE are aliases of REGULAR, all 0, so they compare equal and cannot be told
    /// apart at runtime.
    /// </summary>
    NORMAL = REGULAR,
    NONE = REGULAR,
}

public enum eMoveDirection
{
    NONE,
    UP,
    DOWN,
    LEFT,
    RIGHT
}

public enum ePimDodgeType
{
    CORE_COMBAT_PROJECTILE = 0,
    DRUNK_B1,
    DRUNK_B2,
    DRUNK_B3
}

public enum ePimIdleType
{
    A_IDLE_DEFAULT,
    A_IDLE_POISONED,
    A_IDLE_SCARED,
    A_IDLE_BLINDED
}

public enum ePimAdditiveAnimType
{
    NONE,
    RESET,

    REGULAR_ATTACK_TO_SMALL = 2001,
}

public enum eRunnerIdleType
{
    SIDE_VIEW_DEFAULT,
    FRONT_VIEW_DEFAULT,
    /// <summary>
    /// WIRE_DEFAULT is 4, leaving 2 and 3 without names.
    /// </summary>
    WIRE_DEFAULT = 4
}

public enum ePimmGetHitType
{
    // util
    NORMAL_GET_HIT,

    //Power Action get hit
    SPECIAL_GET_HIT_SML = 1000,
    /// <summary>
    /// SPECIAL_GET_HIT_MED and LRG follow as 1001 and 1002; likewise STRONG_UPPER_CUT through
    /// GET_BLOCKING_PUSH run 3002 to 3008.
    /// </summary>
    SPECIAL_GET_HIT_MED,
    SPECIAL_GET_HIT_LRG,

    BRICK_GET_HIT = 2000,

    STRONG_SLAM_DOWN = 3001,
    STRONG_UPPER_CUT,
    SLASH_DOWN,
    SLASH_ACCROSS,
    JAB,
    GET_HIT_MOKUJIN,
    GET_HIT_BLOCKING_LRG,
    GET_BLOCKING_PUSH,

    GET_HIT_BY_BOMB_1ST_BOSS = 4001,
    /// <summary>
    /// Takes 4002 implicitly.
    /// </summary>
    GET_HIT_BY_FIST_1ST_BOSS,
}

public enum ePlatformType
{
    DEFAULT,
    WIRE = 100,
    /// <summary>
    /// TUBE is 101 implicitly.
    /// </summary>
    TUBE,

    SEWAGE_SURFACE = 1001,

    BRIDGE = 2000,
}

public enum eRunnerPhase2Status
{
    STATUS_1,
    STATUS_2,
    STATUS_3,
    STATUS_4
}

public enum ePlayerActionType
{
    DEFAULT,
    ATTACK,
    DODGE,
    THROW,
    EXECUTE,
}

public enum ePowerStarState
{
    NONE,
    STAR_1st,
    STAR_2nd,
    STAR_3rd,
    STAR_4th,
}

public enum eSecondMiniBossPhase
{
    NONE = 0,

    /// <summary>
    /// Phases run 101 to 106 while NONE stays 0.
    /// </summary>
    A_1 = 101,
    B_1 = 102,
    B_2 = 103,
    C_1 = 104,
    D_1 = 105,
    E_1 = 106,
}
