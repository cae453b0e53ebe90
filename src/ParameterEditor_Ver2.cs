using System;
using UnityEngine;

/// <summary>
/// In-scene tuning panel of the early combat prototype. Each group of values has a Ctrl switch:
/// while a switch is off, the scripts keep their own values; while it is on, they take the
/// editor's (chain thresholds and multipliers, power bar, enemy and Pimm stats, enemy attack timer,
/// slow motion, attack chance after a push). A scene without the panel gets one with every switch
/// off.
/// </summary>
public class ParameterEditor_Ver2 : MonoBehaviour
{
    [Serializable]
    public class ChainMultiplierData
    {
        public int ChainCount;
        public float Multiplier = 1f;
    }

    [Serializable]
    public class ChainMessageData
    {
        public int ChainCount;
        public string Message = string.Empty;
        public Color MsgColor = Color.white;
    }

    private static ParameterEditor_Ver2 ms_Instance;

    [Header("Chain")]
    public bool CtrlThreshold;
    public float ChainThreshold_Light = 2.0f;
    public float ChainThreshold_Heavy = 2.0f;
    public float PerfectThreshold = 0.8f;

    public bool CtrlChainMultipliers;
    public ChainMultiplierData[] ChainMultiplier = new ChainMultiplierData[0];
    public ChainMessageData[] ChainMessage = new ChainMessageData[0];

    [Header("Power bar")]
    public bool CtrlPowerBar;
    public int MaxPowerValue = 1000;
    public int[] StarPower = new int[0];
    public int PowerPoint_Light = 10;
    public int PowerPoint_Heavy = 20;
    public int AddChainByExecution = 1;
    public float DmgTakenMultiplier = 1f;

    [Header("Pimm")]
    public bool CtrlPimmValue;
    public int PimmHP = 100;
    public int PimmLightATK = 35;
    public int PimmHeavyATK = 35;

    [Header("Small enemy")]
    public bool CtrlSmlEnemyValue;
    public int DodgeHP_Sml = 100;
    public int BlockHP_Sml = 100;
    public int CoreHP_Sml = 100;
    public float HeavyMultipliers_Sml = 1f;
    public float LightMultipliers_Sml = 1f;

    [Header("Medium enemy")]
    public bool CtrlMedEnemyValue;
    public int DodgeHP_Med = 100;
    public int BlockHP_Med = 100;
    public int CoreHP_Med = 100;
    public float HeavyMultipliers_Med = 1f;
    public float LightMultipliers_Med = 1f;

    [Header("Large enemy")]
    public bool CtrlLrgEnemyValue;
    public int DodgeHP_Lrg = 100;
    public int BlockHP_Lrg = 100;
    public int CoreHP_Lrg = 100;
    public float HeavyMultipliers_Lrg = 1f;
    public float LightMultipliers_Lrg = 1f;

    [Header("Next enemy attack timer (seconds)")]
    public bool CtrlNextEnemyAttackTimer;
    public float LowerLimit = 8f;
    public float UpperLimit = 15f;

    [Header("Slow motion")]
    public bool CtrlSlowMotion;
    public float SlowMotionParam = 0.2f;

    [Header("Push")]
    public bool CtrlPush;
    public int AttackAfterPushPUpperLimit = 50;

    public static ParameterEditor_Ver2 Instance
    {
        get
        {
            if (ms_Instance == null)
            {
                ms_Instance = FindObjectOfType<ParameterEditor_Ver2>();
            }
            if (ms_Instance == null)
            {
                ms_Instance = new GameObject("ParameterEditor_Ver2").AddComponent<ParameterEditor_Ver2>();
            }
            return ms_Instance;
        }
    }

    private void Awake()
    {
        if (ms_Instance == null)
        {
            ms_Instance = this;
        }
    }

    private void OnDestroy()
    {
        if (ms_Instance == this)
        {
            ms_Instance = null;
        }
    }

    /// <summary>
    /// Gives the enemy the editor's values of its size, when that size's switch is on.
    /// </summary>
    public void SetEnemyValue(EnemyCtrl enemy)
    {
        switch (enemy.EnemyType)
        {
            case eEnemyType.SMALL:
                if (CtrlSmlEnemyValue)
                {
                    SetEnemyValue(enemy, DodgeHP_Sml, BlockHP_Sml, CoreHP_Sml, HeavyMultipliers_Sml, LightMultipliers_Sml);
                }
                break;
            case eEnemyType.MEDIUM:
                if (CtrlMedEnemyValue)
                {
                    SetEnemyValue(enemy, DodgeHP_Med, BlockHP_Med, CoreHP_Med, HeavyMultipliers_Med, LightMultipliers_Med);
                }
                break;
            case eEnemyType.LARGE:
                if (CtrlLrgEnemyValue)
                {
                    SetEnemyValue(enemy, DodgeHP_Lrg, BlockHP_Lrg, CoreHP_Lrg, HeavyMultipliers_Lrg, LightMultipliers_Lrg);
                }
                break;
        }
    }

    private static void SetEnemyValue(EnemyCtrl enemy, int dodgeHP, int blockHP, int coreHP, float heavyMultiplier, float lightMultiplier)
    {
        enemy.MaxDodgeHP = dodgeHP;
        enemy.MaxBlockHP = blockHP;
        enemy.MaxCoreHP = coreHP;
        enemy.HeavyAttackmultipliers = heavyMultiplier;
        enemy.LightAttackmultipliers = lightMultiplier;
    }

    /// <summary>
    /// Gives Pimm the editor's HP (full) and attack values.
    /// </summary>
    public void SetPimmValue()
    {
        PlayerCtrl pimm = PlayerCtrl.Instance;
        if (pimm == null)
        {
            return;
        }
        pimm.MaxHP = PimmHP;
        pimm.HP = PimmHP;
        pimm.LightATK = PimmLightATK;
        pimm.HeavyATK = PimmHeavyATK;
    }

    /// <summary>
    /// Keeps the slow-motion time scale between 0 (stopped) and 1 (normal speed).
    /// </summary>
    public void NormalizeSlowMotionParam()
    {
        SlowMotionParam = Mathf.Clamp01(SlowMotionParam);
    }
}
