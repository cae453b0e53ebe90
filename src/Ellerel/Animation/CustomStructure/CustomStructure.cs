/*
 * Enums for custom logic situations, animation state hash kinds, and material effect blend and
 * value types, plus a serializable pair naming a MaterialEffect.
 */
namespace Ellerel.Animation.CustomStructure
{
    public enum CustomLogicSituation
    {
        NONE,
        PIM_IS_NOT_IN_IDLE_STATE,
    }

    public enum eAnimationStateHashType
    {
        NONE,

        //PIM Animation
        PIM_CHARGE_ATTACK = 200,

        //Enemy Animation
        ENEMY_IDLE_B = 1000,
        ENEMY_IDLE_DEFAULT_A = 1001,
        ENEMY_REGULAR_IN_A_WINDUP = 1100,
        ENEMY_REGULAR_IN_A_FINISH = 1102,

        /// <summary>
        /// Timed input attacks 00 to 03 take 2001 to 2004; END stays apart at 2999.
        /// </summary>
        ENEMY_TIMED_INPUT_ATTACK_00 = 2001,
        ENEMY_TIMED_INPUT_ATTACK_01 = 2002,
        ENEMY_TIMED_INPUT_ATTACK_02 = 2003,
        ENEMY_TIMED_INPUT_ATTACK_03 = 2004,
        ENEMY_TIMED_INPUT_ATTACK_END = 2999,
    }

    public enum eMaterialEffectType
    {
        OVERRIDE = 0,
        ADDITIVE = 1,
    }

    public enum eValueType
    {
        FLOAT = 0,
        COLOR = 1,
    }
    /// <summary>
    /// Serializable so Unity can save its two fields, a name and a MaterialEffect, with the object
    /// that holds it.
    /// </summary>
    [System.Serializable]
    public struct MaterialEffectPair 
    {
        public string name;
        public MaterialEffect materialEffect;
    }
}
