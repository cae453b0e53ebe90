/*
 * Object pool keys, runner projectile heights, boss projectile kinds, recorded player animation
 * kinds and screen anchors. Pool keys are grouped by thousands, with explicit values on most
 * entries, so adding a member in those blocks does not renumber its neighbours.
 */
namespace Ellerel.Utility.CustomStructure
{
    public enum eObjetPoolType
    {
        NONE,
        /// <summary>
        /// CITIZEN_ADULT_RUNNER through THIRD_BOSS_LAST_CRUSH_CITIZENS are numbered implicitly 1 to
        /// 9, so inserting a member here shifts every later one in this group.
        /// </summary>
        CITIZEN_ADULT_RUNNER,
        CITIZEN_BABY_RUNNER,
        RUNNER_SCOOTER_OBJECT,
        PIM_FIXED_POSE,
        SML_FIXED_POSE,
        FIRST_BOSS,
        THIRD_BOSS_RUNNER_PHASE,
        THIRD_BOSS_BEATUP_PHASE,
        THIRD_BOSS_LAST_CRUSH_CITIZENS,

        // Collectible

        COLLECTIBLE_SEED = 1000,

        /// <summary>
        /// The second boss phase entries continue the block from 1001 to 1008, and 1009 goes to
        /// SECOND_MINI_BOSS_ENDING_TRUBE.
        /// </summary>
        SECOND_BOSS_PHASE_TWO = 1001,
        SML_SECOND_BOSS_PHASE_TWO = 1002,
        MED_SECOND_BOSS_PHASE_TWO = 1003,
        LRG_SECOND_BOSS_PHASE_TWO = 1004,
        SML_SECOND_BOSS_PHASE_THREE = 1005,
        MED_SECOND_BOSS_PHASE_THREE = 1006,
        LRG_SECOND_BOSS_PHASE_THREE = 1007,
        SECOND_BOSS_PHASE_THREE = 1008,

        SECOND_MINI_BOSS_ENDING_TRUBE = 1009,

        //Tutorial Icons

        SPRITE_ANIM_FINGER_TAP = 1100,
        /// <summary>
        /// Takes 1101 implicitly, one past SPRITE_ANIM_FINGER_TAP.
        /// </summary>
        TIA_TUTORIAL_ICON,

        // Transition

        CITIZEN_ADULT_TRANSITION = 2000,
        CITIZEN_BABY_TRANSITION = 2001,
        CAGE_TRANSITION = 2002,
        TRIGGER_DO_UNLOCK_ANIMATION = 2003,
        TRIGGER_DO_UNLOCK_TO_RUNNER_ANIMATION = 2004,
        TRIGGER_SWITCH_TO_RUNNER = 2005,
        MINUS_SEED_PARTICLES = 2006,

        MED_TIA_BROKEN_BOARD_DEBRIS_ANIM_EFFECT = 2007,

        ANI_SML_TIA_DUMMY_BOTTLES = 2008,
        ANI_SML_TIA_BROKEN_BOTTLE_DEBRIS_SUCCESS_LVL1 = 2009,
        ANI_SML_TIA_BROKEN_BOTTLE_DEBRIS_FAIL = 2010,
        LRG_TIA_MARLO_BROKEN_ARMOR_1 = 2011,
        LRG_TIA_MARLO_BROKEN_ARMOR_2 = 2012,
        LRG_TIA_REDLIGHT_BROKEN_ARMOR_1 = 2013,

        MED_BLOCKING_DUMMY_WEAPONS = 2014,
        LRG_BLOCKING_DUMMY_WEAPONS = 2015,
        SML_BLOCKING_DUMMY_WEAPONS = 2016,

        MED_PROP_DUMMY_ANIM_PREFAB = 2017,
        LRG_PROP_DUMMY_ANIM_PREFAB = 2018,

        // misc

        BOSS_FIGHT_PROJECTILE = 4000,
        /// <summary>
        /// The misc block is contiguous from 4000 at BOSS_FIGHT_PROJECTILE to 4008.
        /// </summary>
        CORE_COMBAT_PROJECTILE = 4001,
        RUNNER_BOSS_PROJECTILE = 4002,
        GOODIE_BAG = 4003,
        GOODIE_BAG_V2 = 4004,
        CITIZEN_PROJECTILE = 4005,
        BOSS_FIGHT_BARRIER = 4006,
        FIGHTER_ENTRY_SCOOTER = 4007,
        THIRD_MINI_BOSS_PROJECTILE = 4008,
    }

    public enum eRunnerBossProjectileHeight
    {
        /// <summary>
        /// NOT_ASSIGN is 0, so an unset field of this type reads as NOT_ASSIGN; LOW is 1 and
        /// DOUBLE_JUMP is 11.
        /// </summary>
        NOT_ASSIGN = 0,
        LOW,
        MEDIUM,
        HIGH,
        SECOND_MINI_BOSS_LOW,
        SECOND_MINI_BOSS_MEDIUM,
        SECOND_MINI_BOSS_HIGH,
        GROUND,
        DOUBLE_JUMP_FOR_ATHLETIC_CITIZEN,
        BASIC,
        BASIC_JUMP2,
        DOUBLE_JUMP,
    }

    public enum eBossProjectileType
    {
        NONE,
        BOMB,
        L_SHAPE_OBJECT,
        T_SHAPE_OBJECT,
        CITIZEN,
    }

    public enum ePlayerRecordAnimationType
    {
        JUMP,
        FALL,
        SLIDE,
        HURT,
        RESUME,
        HIT_GROUND,
    }

    public enum eAnchor
    {
        /// <summary>
        /// The eight edge anchors go clockwise from BOTTOM_LEFT at 0 to BOTTOM at 7, and CENTER is
        /// 8.
        /// </summary>
        BOTTOM_LEFT,
        LEFT,
        TOP_LEFT,
        TOP,
        TOP_RIGHT,
        RIGHT,
        BOTTOM_RIGHT,
        BOTTOM,
        CENTER
    }
}
