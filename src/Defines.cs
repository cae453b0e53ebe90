/*
 * Holds shared string keys and constants used across the game: a singleton root name, an FMOD
 * description path, and names for material effects, run effects, a particle and an IK head part.
 * It also provides a counter that hands out custom state ids and a reader for the bundled version
 * text.
 */
using UnityEngine;

//##### All constant define #####
public class EllerelDefine
{
    /// <summary>
    /// Static readonly fields are read at runtime, so callers see changed values without being
    /// recompiled, unlike the const in Tags.
    /// </summary>
    public static readonly string SINGLETON_NAME = "[Ellerel Singletons]";
    public static readonly string DEAFULT_FMOD_DESC_PATH = "FMOD/FMODAudioDescription";

    public readonly static float A_B_DISTANCE = 15.00021f;
    public readonly static int MULTI_ENEMY_COUNT = 2;

    // Material Effect Name
    public readonly static string ME_HURT = "Hurt";
    public readonly static string ME_BLINK = "Blink";
    public readonly static string ME_SUCCESS = "Success";
    public readonly static string ME_FURY_MODE = "FuryMode";

    public readonly static string ME_OUTLINE_TEST = "Outline_Test";
    public readonly static string ME_OUTLINE_COLOR_CHANGE_TEST = "Outline_Color_Change_Test";
    public readonly static string ME_OUTLINE_CLICK_SUCCESS = "Outline_Click_Success";
    public readonly static string ME_OUTLINE_WARNING = "Outline_Warning";

    public readonly static string ME_OUTER_OUTLINE = "OuterOutline";
    public readonly static string ME_INNER_OUTLINE = "InnerOutline";
    public readonly static string ME_INNER_ADDITIVE = "InnerAdditive";
    public readonly static string ME_FARTHER_EFFECT = "FartherEffect";
    public readonly static string ME_FARTHER_EYE_EFFECT = "FartherEffect_Eye";
    public readonly static string ME_STATUS_EFFECT_ENEMY = "Status_Effect_Enemy";

    public readonly static string ME_DEBUFF_DOT = "Debuff_Dot";
    public readonly static string ME_DEBUFF_DRUNK = "Debuff_Drunk";
    public readonly static string ME_DEBUFF_SCARED = "Debuff_Scared";
    public readonly static string ME_DEBUFF_BLINDED = "Debuff_Blinded";
    public readonly static string ME_DEBUFF_KO_ABSORB = "Debuff_KO_Absorb";
    public readonly static string ME_DEBUFF_HEAL_ABSORB = "Debuff_Heal_Absorb";

    // Run Effect Name
    public readonly static string RE_RUNNING = "RunningEffect";
    public readonly static string RE_RUNNING_LINE = "RunningLineEffect";
    public readonly static string RE_PUSH_AND_COUNTER = "PushAndCounterEffect";
    public readonly static string RE_DRUNK = "DrunkEffect";
    public readonly static string RE_SCARED = "ScaredEffect";

    public readonly static string RE_PERFECT_ATTACK_HINT = "PerfectAttackHint";

    // Particle Name
    public readonly static string HE_SPECIAL_ENEMY_ESCAPE_SMOKE_PUFF = "SpecialEnemyEscapeSmokePuff";
    
    public readonly static string IK_HEAD = "HeadPart";

    /// <summary>
    /// GenericType of the third boss's regular attack in the runner phase: the low (down) attack
    /// and the mid (head-height) attack.
    /// </summary>
    public enum eRegularAttackType
    {
        DOWN_ATTACK = 0,
        HEAD_ATTACK = 1
    }

    /// <summary>
    /// Backing counter for NextCustomStateId. Pre-increment makes the first id 1, and 0 is not
    /// returned until the counter wraps past uint.MaxValue.
    /// </summary>
    private static uint AccuCustomStateId = 0;
    public static uint NextCustomStateId()
    {
        return ++AccuCustomStateId;
    }

    public readonly static string VERSION_TXT = "version";

    public static string GetVersionString()
    {
        // Loads a TextAsset named version from a Resources folder and returns its whole text.
        // Resources.Load takes the name without its file extension.
        TextAsset b = Resources.Load<TextAsset>(VERSION_TXT);
        return b.text;
    }

    public static bool IsOldIOSDevices()
    {
        // Always reports false, so callers branching on this never take the old-device path.
        return false;
    }
}

public class Tags
{
    public const string ENEMY_NPC = "EnemyNPC";
}
