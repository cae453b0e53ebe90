/*
 * Locator ids, grouped by explicit values: basics 0 to 11, lettered points in steps of 100, combat
 * and boss-fight locators from 3000, GD_V2 from 4000, crowd from 5000.
 */
using UnityEngine;

public enum eLocatorType
{

    DUMMY = 0,

    POSITION_A = 1,
    PLAYER_LOCATOR = 2,
    PLAYER_TRANSFORM = 3,
    ESCAPE_POINT = 4,

    THIRD_BOSS_FIGHT_RUNNER_PHASE_PLAYER_LOCATOR = 5,
    THIRD_BOSS_FIGHT_RUNNER_PHASE_BOSS_LOCATOR = 6,
    THIRD_BOSS_FIGHT_BEATUP_PHASE_CAMERA_LOCATOR = 7,
    THIRD_BOSS_FIGHT_BEATUP_PHASE_BOSS_LOCATOR = 8,
    THIRD_BOSS_FIGHT_BEATUP_PHASE_PLAYER_LOCATOR = 9,
    FIRST_MINI_BOSS_CAMERA_LOCATOR = 10,
    FIRST_MINI_BOSS_ENEMY_LOCATOR = 11,

    /// <summary>
    /// B_1 to B_3 and A_1 to A_3 step by 100, so each sits 100 after the last; C_1 and D_1 continue
    /// at 2300 and 2400.
    /// </summary>
    B_1 = 1000,
    B_2 = 1100,
    B_3 = 1200,
    A_1 = 2000,
    A_2 = 2100,
    A_3 = 2200,
    C_1 = 2300,
    D_1 = 2400,

    //combat special locators

    SML_ATTACL_SPECIAL_LOCATOR_0 = 3000,
    /// <summary>
    /// The special locators are 3000, 3100 and 3200 by size prefix.
    /// </summary>
    MED_ATTACL_SPECIAL_LOCATOR_0 = 3100,
    LRG_ATTACK_SPECIAL_LOCATOR_0 = 3200,

    BOSS_FIGHT_CAMERA_LOCATOR = 3300,

    /// <summary>
    /// Boss fight entries from 3400 to 3411 are contiguous, bomb spawns included.
    /// </summary>
    BOSS_FIGHT_A_1 = 3400,
    BOSS_FIGHT_A_2 = 3401,
    BOSS_FIGHT_A_3 = 3402,

    BOSS_FIGHT_BOMB_SPAWN_LEFT = 3403,
    BOSS_FIGHT_BOMB_SPAWN_RIGHT = 3404,
    BOSS_FIGHT_BOMB_SPAWN_CENTER = 3405,

    BOSS_FIGHT_B_1 = 3406,
    BOSS_FIGHT_B_2 = 3407,
    BOSS_FIGHT_B_3 = 3408,

    BOSS_FIGHT_C_1 = 3409,
    BOSS_FIGHT_C_2 = 3410,
    BOSS_FIGHT_C_3 = 3411,
    // gd part

    GD_V2_A1 = 4000,
    GD_V2_A2 = 4001,
    GD_V2_A3 = 4002,
    GD_V2_A4 = 4003,
    GD_V2_A5 = 4004,
    GD_V2_A6 = 4005,
    GD_V2_A7 = 4006,
    GD_V2_A8 = 4007,
    GD_V2_A9 = 4008,
    GD_V2_A10 = 4009,

    // Crowd Locators

    CROWD_C1 = 5000,
    CROWD_C2 = 5001,
    CROWD_C3 = 5002,
    CROWD_C4 = 5003,
    CROWD_C5 = 5004,
    CROWD_C6 = 5005,
    CROWD_C7 = 5006,
    CROWD_C8 = 5007,
    CROWD_C9 = 5008,

    //Misc locator 9000以上

    FACE_TARGET = 9000,
    /// <summary>
    /// Misc locators continue contiguously to 9004.
    /// </summary>
    CURRENT_GOAL = 9001,
    CURRENT_ENEMY_LOCATOR = 9002,
    SCOOTER_SPAWN_POINT = 9003,

    PROJETILE_ROOT = 9004,
}
