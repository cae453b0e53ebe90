/*
 * Runs the third boss's regular attack loop over a grid of nine platform planes. A repeating
 * delayed call to Temp_DoAttack picks a swipe, smash or punch, sets animator parameters, marks the
 * target planes, shows danger effects and fills _actionQueue with the attack's steps. Each
 * DequeueActionQueue call runs one step: it shows the stronger hint, or breaks the platforms and
 * plays audio. DoAttack's delayed recovery then clears the planes, refills the platform and sets
 * IsAbleToRegularWindUp, so the next Temp_DoAttack tick can start another attack. CollectCitizen
 * counts citizens, moves to phase 2 or fury mode at configured gates with faster recovery and a
 * restarted loop, and raises the completion event at the end gate.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


using Ellerel.Character;
using Ellerel.Character.CustomStructure;
using Ellerel.Manager;
using Ellerel.Manager.CustomStructure;
using Ellerel.Parameter.CustomStructure;

public class ThirdBossFightManager : MonoBehaviour
{
    /// <summary>
    /// The single instance. Initial sets it, OnDestroy clears it, and Get creates and initializes
    /// one when it is null.
    /// </summary>
    private static ThirdBossFightManager ms_Instance;

    /// <summary>
    /// Raised by CollectCitizen on every call where the collected count is at or above
    /// EndGameCitizenGate.
    /// </summary>
    public static Action OnThirdBossFightPhaseOneCompleteEvent;

    /// <summary>
    /// Holds nine entries filled by Initial, one per grid plane. GetPlanes includes entry i when
    /// bit 1&lt;&lt;i is set in the mask, and ClearAttack treats index/3 as the row and index%3 as
    /// the column.
    /// </summary>
    private IList<BossFightPlaneData> _planeDatas;
    /// <summary>
    /// Holds the pending steps of the current attack. Every Create*ActionQueue method clears it
    /// before enqueueing, so only one attack's steps are ever pending.
    /// </summary>
    private Queue<Boss003FightQueueItem> _actionQueue;

    /// <summary>
    /// Punch types played with the left hand. The punch methods look the type up here, then in
    /// AVAILABLE_RIGHT_PUNCHES_INDEX. The two arrays together hold all nine punch types, so every
    /// punch matches exactly one of them.
    /// </summary>
    private readonly int[] AVAILABLE_LEFT_PUNCHES_INDEX = new int[]
    {
        (int)eBoss003AttackType.PUNCH_A_1,
        (int)eBoss003AttackType.PUNCH_A_2,
        (int)eBoss003AttackType.PUNCH_B_2,
        (int)eBoss003AttackType.PUNCH_C_2,
    };

    /// <summary>
    /// Punch types played with the right hand. These are the five punch types that are not in the
    /// left-hand list.
    /// </summary>
    private readonly int[] AVAILABLE_RIGHT_PUNCHES_INDEX = new int[]
    {
        (int)eBoss003AttackType.PUNCH_A_0,
        (int)eBoss003AttackType.PUNCH_B_0,
        (int)eBoss003AttackType.PUNCH_B_1,
        (int)eBoss003AttackType.PUNCH_C_0,
        (int)eBoss003AttackType.PUNCH_C_1,
    };

    /// <summary>
    /// Makes Initial run once per instance, so later calls to Initial cannot rebuild the queue or
    /// the planes.
    /// </summary>
    private bool _initialized = false;
    private ThirdBossFightStructure _params;

    /// <summary>
    /// Counts calls to CollectCitizen. It is compared against the phase 2, phase 3 and end gates
    /// from _params.
    /// </summary>
    private int _collectedCitizen;

    /// <summary>
    /// Set once the phase 2 gate is reached. Nothing here clears it, and it changes which attack
    /// list RandomAttack uses.
    /// </summary>
    private bool _isPhase2Mode;
    /// <summary>
    /// Set once the phase 3 gate is reached. In RandomAttack it takes precedence over
    /// _isPhase2Mode.
    /// </summary>
    private bool _isFuryMode;

    /// <summary>
    /// Multiplies the 1-second recovery delay in DoAttack and DoPunchAttack. It starts at 1,
    /// becomes 0.75 in phase 2 and 0.5 in fury, so recovery takes 1 s, 0.75 s and 0.5 s
    /// respectively.
    /// </summary>
    private float _attackScaleTime = 1;
    /// <summary>
    /// Returned by GetCalcAnimatorSpeed. Nothing in this class changes it, so Temp_DoAttack sets
    /// the animator speed to 1 on every attack.
    /// </summary>
    private float _baseSpeed = 1;

    /// <summary>
    /// Records the type most recently passed to DoAttack, including the first punch of a double
    /// punch.
    /// </summary>
    private eBoss003AttackType _lastAttackType;


    /// <summary>
    /// Must run before the attack methods, because it creates _actionQueue, loads _params and
    /// builds the nine planes. Repeated calls return at once through _initialized.
    /// </summary>
    public void Initial()
    {
        if (_initialized)
        {
            return;
        }

        _initialized = true;
        ms_Instance = this;

        _actionQueue = new Queue<Boss003FightQueueItem>();
        _params = HamsterdamParameter.Instance.UsingParam.ThirdBossFightParameter;

        _planeDatas = new List<BossFightPlaneData>();
        for (int index = 0; index < 9; index++)
        {
            _planeDatas.Add(new BossFightPlaneData());
        }


        // Shows the counter as collected/gate; for example, 0 collected with a gate of 10 reads
        // "0/10". CollectCitizen rewrites it in the same format.
        Text text = UICageKeyCount.Get().RtRoot.GetComponentInChildren<Text>();
        text.text = _collectedCitizen + "/" + _params.EndGameCitizenGate;
    }

    private void OnDestroy()
    {
        ms_Instance = null;
    }


    public void ResetBoss003Animation()
    {
        // A GenericType of -1 selects no attack type before the idle trigger fires.
        Boss003Ctrl.Get().Animator.SetInteger(HashIDs.GenericType, -1);
        Boss003Ctrl.Get().Animator.SetTrigger(HashIDs.DoIdle);
    }

    public void StopBoss003Attacking()
    {
        // Removes the repeating Temp_DoAttack call by its method reference. This is the same
        // reference that StartBoss003Attacking registers.
        this.RemoveDelayCall(Temp_DoAttack);
    }

    /// <summary>
    /// Start fixed time Temp_DoAttack() - Phase1 settings.
    /// </summary>
    public void StartDoPhase1Attack()
    {
        // Waits Phase1FirstAttackDelay first. If the strategy is no longer THIRD_BOSS_FIGHT by
        // then, the loop is never started.
        this.SetDelayCall(_params.Phase1FirstAttackDelay, () =>
        {
            if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.THIRD_BOSS_FIGHT)
            {
                return;
            }

            StartBoss003Attacking(_params.Phase1AttackDelay);
        });
    }

    public void StartBoss003Attacking(float latency = 1.5f)
    {
        // Registers Temp_DoAttack with a -1 argument. StopBoss003Attacking uses the same method
        // reference to remove it.
        this.SetDelayCall(latency, Temp_DoAttack, -1);
    }

    /// <summary>
    /// Called repeatedly; starts a regular attack only when the boss is able to wind up.
    /// </summary>
    private void Temp_DoAttack()
    {
        // Can Attack
        if (!Boss003Ctrl.Get().IsAbleToRegularWindUp)
        {
            // Returns while the boss is still winding up or recovering. The flag is set false
            // below and set true again only by a recovery callback, so at most one attack is in
            // flight.
            return;
        }

        // Platform has Broken.
        if (ThirdBossFightObjects.Get().IsPlatformBreak)
        {
            return;
        }

        // Attacks only run in the boss fight or the mini boss fight strategy.
        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.THIRD_BOSS_FIGHT &&
            GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.THIRD_MINI_BOSS_FIGHT)
        {
            return;
        }

        // Can Attack
        Boss003Ctrl.Get().ResetAttackAnimatorParameters();

        // Reads the cages that can move, before the wind-up flag is cleared.
        IList<BossFightCageCtrl> moveable = ThirdBossFightObjects.Get().WIP_PimCanMoveCages();
        // Cleared before the attack is chosen, so later ticks return early until DoAttack's or
        // DoPunchAttack's delayed recovery sets it true again.
        Boss003Ctrl.Get().IsAbleToRegularWindUp = false;

        // With four or more movable cages the attack is random. With fewer, for example three,
        // ClearAttack aims at a line the player is not standing on.
        if (moveable.Count >= 4)
        {
            Boss003Ctrl.Get().Animator.speed = GetCalcAnimatorSpeed();
            RandomAttack();
        }
        else
        {
            Boss003Ctrl.Get().Animator.speed = GetCalcAnimatorSpeed();
            ClearAttack(moveable);
        }
    }

    /// <summary>
    /// Picks a swipe row or smash column that avoids the player's own line. For example, with
    /// StandPlatformIndex 5 the column is 2 and the row is 1. The swipe branch removes 1 and picks
    /// SWIPE_A or SWIPE_C; the smash branch removes 2 and picks SMASH_0 or SMASH_1.
    /// </summary>
    public void ClearAttack(IList<BossFightCageCtrl> moveable)
    {
        IList<int> Rows = new List<int>() { 0, 1, 2 };

        PlayerCtrl3rdBossFightExt ext = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrl3rdBossFightExt>();

        int column = (ext.StandPlatformIndex % 3);
        int row = (ext.StandPlatformIndex / 3);

        // Random.value lies between 0 and 1, so swipe and smash each get about half of the calls.
        if (UnityEngine.Random.value > 0.5f)
        {
            // List.Remove deletes the player's row value, leaving two candidates. Rows[0] after
            // the shuffle is one of them.
            Rows.Remove(row);
            Rows.Shuffle();

            switch (Rows[0])
            {
                case 0:
                    DoBoss003RegularAttack_Swipe(eBoss003AttackType.SWIPE_A); break;
                case 1:
                    DoBoss003RegularAttack_Swipe(eBoss003AttackType.SWIPE_B); break;
                case 2:
                    DoBoss003RegularAttack_Swipe(eBoss003AttackType.SWIPE_C); break;
            }
        }
        else
        {
            // Uses the same {0,1,2} list, but removes the player's column for the smash branch.
            Rows.Remove(column);
            Rows.Shuffle();

            switch (Rows[0])
            {
                case 0:
                    DoBoss003RegularAttack_Smash(eBoss003AttackType.SMASH_0); break;
                case 1:
                    DoBoss003RegularAttack_Smash(eBoss003AttackType.SMASH_1); break;
                case 2:
                    DoBoss003RegularAttack_Smash(eBoss003AttackType.SMASH_2); break;
            }
        }
    }

    /// <summary>
    /// Chooses the attack list by mode, then calls the first entry after shuffling. Repeated
    /// entries weight the pick: phase 2 gives swipe 2 of 4 entries, fury gives swipe and smash 2 of
    /// 5 each and double punch 1 of 5. Phase 1 has no punch.
    /// </summary>
    public void RandomAttack()
    {
        Action[] firstPhaseAttacks = new Action[]
        {
            DoBoss003RegularAttack_Swipe,
            DoBoss003RegularAttack_Smash,
        };

        Action[] secondPhaseAttacks = new Action[]
        {
            DoBoss003RegularAttack_DoublePunch,
            DoBoss003RegularAttack_Swipe,
            DoBoss003RegularAttack_Swipe,
            DoBoss003RegularAttack_Smash,
        };

        Action[] furyPhaseAttacks = new Action[]
        {
            DoBoss003RegularAttack_Swipe,
            DoBoss003RegularAttack_Swipe,
            DoBoss003RegularAttack_DoublePunch,
            DoBoss003RegularAttack_Smash,
            DoBoss003RegularAttack_Smash,
        };

        Action[] availableAttacks = firstPhaseAttacks;
        // Fury is applied after phase 2, so when both flags are set the fury list wins.
        availableAttacks = _isPhase2Mode ? secondPhaseAttacks : availableAttacks;
        availableAttacks = _isFuryMode ? furyPhaseAttacks : availableAttacks;

        // Clears every effect cube before the chosen attack shows its own danger effect.
        ThirdBossFightObjects.Get().DeactivateAllEffectCube();
        availableAttacks.Shuffle();

        availableAttacks[0]();
    }

    /// <summary>
    /// Picks one of the nine punches. It clears all plane statuses and marks only the target plane,
    /// sets the hand float that matches the type and triggers wind-up. It then queues a hint step
    /// and a DO_PUNCH step.
    /// </summary>
    internal void DoBoss003RegularAttack_Punch()
    {
        eBoss003AttackType[] choices = new[]
        {
            eBoss003AttackType.PUNCH_A_0,
            eBoss003AttackType.PUNCH_A_1,
            eBoss003AttackType.PUNCH_A_2,
            eBoss003AttackType.PUNCH_B_0,
            eBoss003AttackType.PUNCH_B_1,
            eBoss003AttackType.PUNCH_B_2,
            eBoss003AttackType.PUNCH_C_0,
            eBoss003AttackType.PUNCH_C_1,
            eBoss003AttackType.PUNCH_C_2,
        };

        choices.Shuffle();

        // The array holds distinct values, so after the shuffle choices[0] is one random punch
        // type.
        eBoss003AttackType type = choices[0];


        // Reset all planes first, so a plane marked by an earlier attack does not stay
        // IS_BOSS_ATTACKING.
        CleanPlaneStatus();
        SetPlaneStatus(type, eBossFightPlaneStatus.IS_BOSS_ATTACKING);
        Boss003Ctrl.Get().Animator.SetInteger(HashIDs.GenericType, (int)type);

        // Left Hand
        if (AVAILABLE_LEFT_PUNCHES_INDEX.IndexOf((int)type) != -1)
        {
            Boss003Ctrl.Get().Animator.SetFloat("LeftPunchIndex", (int)type);
            Boss003Ctrl.Get().Animator.SetTrigger(HashIDs.DoRegularWindUp);
        }
        else
        if (AVAILABLE_RIGHT_PUNCHES_INDEX.IndexOf((int)type) != -1)
        {
            Boss003Ctrl.Get().Animator.SetFloat("RightPunchIndex", (int)type);
            Boss003Ctrl.Get().Animator.SetTrigger(HashIDs.DoRegularWindUp);
        }

        CreatePunchActionQueue(type);
        ThirdBossFightObjects.Get().ShowDangerEffect(type);
    }

    /// <summary>
    /// Picks two punches and queues them in sequence. The hand float and GenericType come from
    /// leftType only; the second punch is animated later by the DO_FIRST_PUNCH callback in
    /// DequeueActionQueue. Both planes are marked and both danger effects are shown.
    /// </summary>
    internal void DoBoss003RegularAttack_DoublePunch()
    {
        eBoss003AttackType[] choices = new[]
        {
            eBoss003AttackType.PUNCH_A_0,
            eBoss003AttackType.PUNCH_A_1,
            eBoss003AttackType.PUNCH_A_2,
            eBoss003AttackType.PUNCH_B_0,
            eBoss003AttackType.PUNCH_B_1,
            eBoss003AttackType.PUNCH_B_2,
            eBoss003AttackType.PUNCH_C_0,
            eBoss003AttackType.PUNCH_C_1,
            eBoss003AttackType.PUNCH_C_2,
        };

        choices.Shuffle();

        // The choices are distinct values, so choices[0] and choices[1] always differ and the two
        // punches hit different planes.
        eBoss003AttackType leftType = choices[0];
        eBoss003AttackType rightType = choices[1];

        CleanPlaneStatus();
        SetPlaneStatus(leftType, eBossFightPlaneStatus.IS_BOSS_ATTACKING);
        SetPlaneStatus(rightType, eBossFightPlaneStatus.IS_BOSS_ATTACKING);

        Boss003Ctrl.Get().Animator.SetInteger(HashIDs.GenericType, (int)leftType);
        // Both floats are reset to -1, so the hand not chosen below keeps -1 rather than a value
        // from an earlier attack.
        Boss003Ctrl.Get().Animator.SetFloat("LeftPunchIndex", -1);
        Boss003Ctrl.Get().Animator.SetFloat("RightPunchIndex", -1);

        // Left Hand
        if (AVAILABLE_LEFT_PUNCHES_INDEX.IndexOf((int)leftType) != -1)
        {
            Boss003Ctrl.Get().Animator.SetFloat("LeftPunchIndex", (int)leftType);
            Boss003Ctrl.Get().Animator.SetTrigger(HashIDs.DoRegularWindUp);
        }
        else
        // Right Hand
        if (AVAILABLE_RIGHT_PUNCHES_INDEX.IndexOf((int)leftType) != -1)
        {
            Boss003Ctrl.Get().Animator.SetFloat("RightPunchIndex", (int)leftType);
            Boss003Ctrl.Get().Animator.SetTrigger(HashIDs.DoRegularWindUp);
        }

        Boss003Ctrl.Get().Animator.SetTrigger(HashIDs.DoRegularWindUp);

        // Queues four steps: hint for the first punch, DO_FIRST_PUNCH, PREPARE_SECOND_PUNCH, then
        // DO_PUNCH for the second type.
        CreateDoublePunchActionQueue(leftType, rightType);
        ThirdBossFightObjects.Get().ShowDangerEffect(leftType);
        ThirdBossFightObjects.Get().ShowDangerEffect(rightType);
    }

    /// <summary>
    /// Works like DoBoss003RegularAttack_DoublePunch, but a non-null argument replaces the shuffled
    /// pick for that hand. With both arguments null it behaves exactly like the random double
    /// punch.
    /// </summary>
    internal void DoBoss003RegularAttack_ClearDoublePunch(eBoss003AttackType? leftPunch, eBoss003AttackType? rightPunch)
    {
        eBoss003AttackType[] choices = new[]
        {
            eBoss003AttackType.PUNCH_A_0,
            eBoss003AttackType.PUNCH_A_1,
            eBoss003AttackType.PUNCH_A_2,
            eBoss003AttackType.PUNCH_B_0,
            eBoss003AttackType.PUNCH_B_1,
            eBoss003AttackType.PUNCH_B_2,
            eBoss003AttackType.PUNCH_C_0,
            eBoss003AttackType.PUNCH_C_1,
            eBoss003AttackType.PUNCH_C_2,
        };

        choices.Shuffle();

        eBoss003AttackType leftType = leftPunch == null ? choices[0] : leftPunch.Value;
        eBoss003AttackType rightType = rightPunch == null ? choices[1] : rightPunch.Value;

        CleanPlaneStatus();
        SetPlaneStatus(leftType, eBossFightPlaneStatus.IS_BOSS_ATTACKING);
        SetPlaneStatus(rightType, eBossFightPlaneStatus.IS_BOSS_ATTACKING);

        Boss003Ctrl.Get().Animator.SetInteger(HashIDs.GenericType, (int)leftType);
        Boss003Ctrl.Get().Animator.SetFloat("LeftPunchIndex", -1);
        Boss003Ctrl.Get().Animator.SetFloat("RightPunchIndex", -1);

        // Left Hand
        if (AVAILABLE_LEFT_PUNCHES_INDEX.IndexOf((int)leftType) != -1)
        {
            Boss003Ctrl.Get().Animator.SetFloat("LeftPunchIndex", (int)leftType);
            Boss003Ctrl.Get().Animator.SetTrigger(HashIDs.DoRegularWindUp);
        }

        else
        // Right Hand
        if (AVAILABLE_RIGHT_PUNCHES_INDEX.IndexOf((int)leftType) != -1)
        {
            Boss003Ctrl.Get().Animator.SetFloat("RightPunchIndex", (int)leftType);
            Boss003Ctrl.Get().Animator.SetTrigger(HashIDs.DoRegularWindUp);
        }

        Boss003Ctrl.Get().Animator.SetTrigger(HashIDs.DoRegularWindUp);

        CreateDoublePunchActionQueue(leftType, rightType);
        ThirdBossFightObjects.Get().ShowDangerEffect(leftType);
        ThirdBossFightObjects.Get().ShowDangerEffect(rightType);
    }

    internal void DoBoss003RegularAttack_Swipe()
    {
        // Passes null so the swipe row is chosen at random. This lets the method fit the Action
        // arrays in RandomAttack.
        DoBoss003RegularAttack_Swipe(null);
    }

    internal void DoBoss003RegularAttack_Swipe(eBoss003AttackType? attackType)
    {
        eBoss003AttackType[] choices = new[]
        {
            eBoss003AttackType.SWIPE_A,
            eBoss003AttackType.SWIPE_B,
            eBoss003AttackType.SWIPE_C
        };

        choices.Shuffle();

        // An explicit type, as passed by ClearAttack, overrides the shuffled choice.
        eBoss003AttackType type = attackType == null ? choices[0] : attackType.Value;


        Boss003Ctrl.Get().Animator.SetInteger(HashIDs.GenericType, (int)type);
        // Maps SWIPE_A/B/C to the animator's Row 0/1/2. Other types leave Row unchanged.
        switch (type)
        {
            case eBoss003AttackType.SWIPE_A: { Boss003Ctrl.Get().Animator.SetInteger("Row", 0); break; }
            case eBoss003AttackType.SWIPE_B: { Boss003Ctrl.Get().Animator.SetInteger("Row", 1); break; }
            case eBoss003AttackType.SWIPE_C: { Boss003Ctrl.Get().Animator.SetInteger("Row", 2); break; }
        }

        Boss003Ctrl.Get().Animator.SetTrigger(HashIDs.DoRegularWindUp);
        // Queues a hint step, then a DO_ATTACK step that breaks all three planes of the row.
        CreateActionQueue(type);
        ThirdBossFightObjects.Get().ShowDangerEffect(type);
    }

    internal void DoBoss003RegularAttack_Smash()
    {
        // Passes null so the smash column is chosen at random. This lets the method fit the Action
        // arrays in RandomAttack.
        DoBoss003RegularAttack_Smash(null);
    }

    internal void DoBoss003RegularAttack_Smash(eBoss003AttackType? attackType)
    {
        eBoss003AttackType[] choices = new[]
        {
            eBoss003AttackType.SMASH_0,
            eBoss003AttackType.SMASH_1,
            eBoss003AttackType.SMASH_2
        };

        choices.Shuffle();

        eBoss003AttackType type = attackType == null ? choices[0] : attackType.Value;


        Boss003Ctrl.Get().Animator.SetInteger(HashIDs.GenericType, (int)type);
        // Maps SMASH_0/1/2 to the animator's Column 0/1/2. Other types leave Column unchanged.
        switch (type)
        {
            case eBoss003AttackType.SMASH_0: { Boss003Ctrl.Get().Animator.SetInteger("Column", 0); break; }
            case eBoss003AttackType.SMASH_1: { Boss003Ctrl.Get().Animator.SetInteger("Column", 1); break; }
            case eBoss003AttackType.SMASH_2: { Boss003Ctrl.Get().Animator.SetInteger("Column", 2); break; }
        }

        Boss003Ctrl.Get().Animator.SetTrigger(HashIDs.DoRegularWindUp);
        CreateActionQueue(type);
        ThirdBossFightObjects.Get().ShowDangerEffect(type);
    }

    // ================================================================ //

    private bool BitCheck(eBossFightPlane bitMask, eBossFightPlane bitType)
    {
        // True only when every bit of bitType is set in the mask. A bitType of zero is always
        // true.
        return ((bitMask & bitType) == bitType);
    }

    private bool BitCheck(eBossFightPlane bitMask, int bit)
    {
        // Integer form used by GetPlanes. For example, a mask of 5 with bit 4 gives 5 & 4 = 4, so
        // the result is true.
        return (((int)bitMask & bit) == bit);
    }

    /// <summary>
    /// Walks bits 0 to 8 and collects the plane at each set bit's index. For example, a mask value
    /// of 73 (bits 0, 3 and 6) returns planes 0, 3 and 6. Bits above 8 are ignored.
    /// </summary>
    private IList<BossFightPlaneData> GetPlanes(eBossFightPlane bitMask)
    {
        IList<BossFightPlaneData> result = new List<BossFightPlaneData>();

        for (int index = 0; index < 9; index++)
        {
            int offset = 1 << index;
            if (BitCheck(bitMask, offset))
            {
                result.Add(_planeDatas[index]);
            }
        }

        return result;
    }

    /// <summary>
    /// Maps the other boss enum's hand attacks onto planes. RIGHT_HAND_A_1 and LEFT_HAND_A_1 both
    /// give A_2. Any other value gives an empty list, so callers change nothing.
    /// </summary>
    private IList<BossFightPlaneData> GetPlanesByAttackType(eBoss001AttackType type)
    {
        switch (type)
        {
            case eBoss001AttackType.RIGHT_HAND_A_0: { return GetPlanes(eBossFightPlane.A_1); }
            case eBoss001AttackType.RIGHT_HAND_A_1: { return GetPlanes(eBossFightPlane.A_2); }
            case eBoss001AttackType.LEFT_HAND_A_1: { return GetPlanes(eBossFightPlane.A_2); }
            case eBoss001AttackType.LEFT_HAND_A_2: { return GetPlanes(eBossFightPlane.A_3); }

            case eBoss001AttackType.DOUBLE_HAND_A_01: { return GetPlanes(eBossFightPlane.A_1 | eBossFightPlane.A_2); }
            case eBoss001AttackType.DOUBLE_HAND_A_12: { return GetPlanes(eBossFightPlane.A_2 | eBossFightPlane.A_3); }

            default: { return new List<BossFightPlaneData>(); }
        }
    }

    /// <summary>
    /// Each punch covers one plane. A smash covers the three planes that share its number suffix,
    /// and a swipe covers the three that share its letter. Unlisted types return an empty list.
    /// </summary>
    private IList<BossFightPlaneData> GetPlanesByAttackType(eBoss003AttackType type)
    {
        switch (type)
        {
            case eBoss003AttackType.PUNCH_A_0: return GetPlanes(eBossFightPlane.A_1);
            case eBoss003AttackType.PUNCH_A_1: return GetPlanes(eBossFightPlane.A_2);
            case eBoss003AttackType.PUNCH_A_2: return GetPlanes(eBossFightPlane.A_3);
            case eBoss003AttackType.PUNCH_B_0: return GetPlanes(eBossFightPlane.B_1);
            case eBoss003AttackType.PUNCH_B_1: return GetPlanes(eBossFightPlane.B_2);
            case eBoss003AttackType.PUNCH_B_2: return GetPlanes(eBossFightPlane.B_3);
            case eBoss003AttackType.PUNCH_C_0: return GetPlanes(eBossFightPlane.C_1);
            case eBoss003AttackType.PUNCH_C_1: return GetPlanes(eBossFightPlane.C_2);
            case eBoss003AttackType.PUNCH_C_2: return GetPlanes(eBossFightPlane.C_3);
            case eBoss003AttackType.SMASH_0: return GetPlanes(eBossFightPlane.A_1 | eBossFightPlane.B_1 | eBossFightPlane.C_1);
            case eBoss003AttackType.SMASH_1: return GetPlanes(eBossFightPlane.A_2 | eBossFightPlane.B_2 | eBossFightPlane.C_2);
            case eBoss003AttackType.SMASH_2: return GetPlanes(eBossFightPlane.A_3 | eBossFightPlane.B_3 | eBossFightPlane.C_3);
            case eBoss003AttackType.SWIPE_A: return GetPlanes(eBossFightPlane.A_1 | eBossFightPlane.A_2 | eBossFightPlane.A_3);
            case eBoss003AttackType.SWIPE_B: return GetPlanes(eBossFightPlane.B_1 | eBossFightPlane.B_2 | eBossFightPlane.B_3);
            case eBoss003AttackType.SWIPE_C: return GetPlanes(eBossFightPlane.C_1 | eBossFightPlane.C_2 | eBossFightPlane.C_3);
            default: { return new List<BossFightPlaneData>(); }
        }
    }

    private float GetCalcAnimatorSpeed()
    {
        return _baseSpeed;
    }



    // ================================================================ //

    // Begin Phase 1 敵方技能

    public Boss003FightQueueItem DequeueActionQueue()
    {
        // Returns null on an empty queue, so each attack's steps can be drained without
        // overrunning.
        if (_actionQueue.Count == 0)
        {
            return null;
        }

        Boss003FightQueueItem item = _actionQueue.Dequeue();

        // SHOW_VERY_DANGER_HINT shows the stronger effect. DO_ATTACK and DO_PUNCH both run the
        // full DoAttack. PREPARE_SECOND_PUNCH hits the default branch and is returned with no side
        // effect.
        switch (item.ActionType)
        {
            case eBoss003FightAction.SHOW_VERY_DANGER_HINT:
                {
                    ThirdBossFightObjects.Get().ShowVeryDangerEffect(item.AttackType);
                    break;
                }
            case eBoss003FightAction.DO_ATTACK:
                {
                    DoAttack(item.AttackType);
                    break;
                }
            case eBoss003FightAction.DO_PUNCH:
                {
                    DoAttack(item.AttackType);
                    break;
                }
            case eBoss003FightAction.DO_FIRST_PUNCH:
                {
                    // The first punch breaks its platform without the falling process and without
                    // recovery. IsAbleToRegularWindUp therefore stays false until the second
                    // punch's DoAttack recovers.
                    DoAttack(item.AttackType, false, false);

                    // After 0.05 s, the next item is dequeued to animate the second punch. In a
                    // double punch queue that item is PREPARE_SECOND_PUNCH, which only supplies
                    // the type, so the final DO_PUNCH item stays for a later dequeue.
                    this.SetDelayCall(0.05f, () =>
                    {
                        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.THIRD_BOSS_FIGHT &&
                            GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.THIRD_MINI_BOSS_FIGHT)
                        {
                            return;
                        }

                        // Do the second punch.
                        Boss003FightQueueItem secondPunchItem = DequeueActionQueue();

                        Boss003Ctrl.Get().Animator.SetTrigger(HashIDs.DoRegularAttack);

                        int punchAttackType = (int)secondPunchItem.AttackType;
                        Boss003Ctrl.Get().Animator.SetInteger(HashIDs.GenericType, punchAttackType);

                        // Both hand floats are reset before one is set from the second punch's
                        // type, so the first punch's hand value does not carry over.
                        Boss003Ctrl.Get().Animator.SetFloat("LeftPunchIndex", -1);
                        Boss003Ctrl.Get().Animator.SetFloat("RightPunchIndex", -1);

                        // Left Hand
                        if (AVAILABLE_LEFT_PUNCHES_INDEX.IndexOf((int)punchAttackType) != -1)
                        {
                            Boss003Ctrl.Get().Animator.SetFloat("LeftPunchIndex", (int)punchAttackType);
                        }

                        else
                        // Right Hand
                        if (AVAILABLE_RIGHT_PUNCHES_INDEX.IndexOf((int)punchAttackType) != -1)
                        {
                            Boss003Ctrl.Get().Animator.SetFloat("RightPunchIndex", (int)punchAttackType);
                        }



                        Boss003Ctrl.Get().Animator.SetTrigger(HashIDs.DoRegularWindUp);
                    });

                    break;
                }
            default: break;
        }

        return item;
    }

    /// <summary>
    /// Builds the two steps for a swipe or smash: the stronger hint, then DO_ATTACK on the same
    /// type.
    /// </summary>
    private void CreateActionQueue(eBoss003AttackType type)
    {
        _actionQueue.Clear();

        Boss003FightQueueItem item = new Boss003FightQueueItem();
        item.AttackType = type;
        item.ActionType = eBoss003FightAction.SHOW_VERY_DANGER_HINT;
        _actionQueue.Enqueue(item);

        item = new Boss003FightQueueItem();
        item.AttackType = type;
        item.ActionType = eBoss003FightAction.DO_ATTACK;
        _actionQueue.Enqueue(item);
    }

    /// <summary>
    /// Builds the two steps for a single punch. The second step is DO_PUNCH, which
    /// DequeueActionQueue handles the same way as DO_ATTACK.
    /// </summary>
    private void CreatePunchActionQueue(eBoss003AttackType punch)
    {
        _actionQueue.Clear();

        Boss003FightQueueItem item = new Boss003FightQueueItem();
        item.AttackType = punch;
        item.ActionType = eBoss003FightAction.SHOW_VERY_DANGER_HINT;
        _actionQueue.Enqueue(item);

        item = new Boss003FightQueueItem();
        item.AttackType = punch;
        item.ActionType = eBoss003FightAction.DO_PUNCH;
        _actionQueue.Enqueue(item);
    }

    private void CreateDoublePunchActionQueue(eBoss003AttackType firstPunch, eBoss003AttackType secondPunch)
    {
        _actionQueue.Clear();

        Boss003FightQueueItem item = new Boss003FightQueueItem();
        item.AttackType = firstPunch;
        item.ActionType = eBoss003FightAction.SHOW_VERY_DANGER_HINT;
        _actionQueue.Enqueue(item);

        item = new Boss003FightQueueItem();
        item.AttackType = firstPunch;
        item.ActionType = eBoss003FightAction.DO_FIRST_PUNCH;
        _actionQueue.Enqueue(item);

        item = new Boss003FightQueueItem();
        item.AttackType = secondPunch;
        item.ActionType = eBoss003FightAction.PREPARE_SECOND_PUNCH;
        _actionQueue.Enqueue(item);

        item = new Boss003FightQueueItem();
        item.AttackType = secondPunch;
        item.ActionType = eBoss003FightAction.DO_PUNCH;
        _actionQueue.Enqueue(item);
    }

    /// <summary>
    /// Punches the platform and resets the target planes to DEFAULT instead of PLATFORM_BREAK. Its
    /// recovery re-enables wind-up but does not refill the platform. Passing false skips the
    /// recovery.
    /// </summary>
    private void DoPunchAttack(eBoss003AttackType type, bool temp_doDelayRecover = true)
    {
        ThirdBossFightObjects.Get().DeactivateEffectCube(type);
        ThirdBossFightObjects.Get().PunchPlatform(type);

        SetPlaneStatus(type, eBossFightPlaneStatus.DEFAULT);

        if (!temp_doDelayRecover)
        {
            return;
        }

        this.SetDelayCall(1.0f * _attackScaleTime, () =>
        {
            if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.THIRD_BOSS_FIGHT &&
            GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.THIRD_MINI_BOSS_FIGHT)
            {
                return;
            }

            Boss003Ctrl.Get().IsAbleToRegularWindUp = true;
            Boss003Ctrl.Get().ResetAttackAnimatorParameters();
        });
    }

    /// <summary>
    /// Records the type, marks the planes as broken and breaks the platform. It optionally runs the
    /// falling process and plays a hit sound. After 1.0 × _attackScaleTime seconds it clears those
    /// planes, refills the platform and re-enables wind-up; in fury that delay is 0.5 s.
    /// </summary>
    private void DoAttack(eBoss003AttackType type, bool cageFalling = true, bool delayRecover = true)
    {
        _lastAttackType = type;

        ThirdBossFightObjects.Get().DeactivateEffectCube(type);

        SetPlaneStatus(type, eBossFightPlaneStatus.PLATFORM_BREAK);
        ThirdBossFightObjects.Get().BreakPlatform(type);

        if (cageFalling)
        {
            ThirdBossFightObjects.Get().DoFallingProcess();
        }

        string attackAudio = string.Empty;
        // Punch types hit one plane, so they play the one-cage event. Every other type covers
        // three planes and plays the three-cage event.
        switch (type)
        {
            case eBoss003AttackType.PUNCH_A_0:
            case eBoss003AttackType.PUNCH_A_1:
            case eBoss003AttackType.PUNCH_A_2:
            case eBoss003AttackType.PUNCH_B_0:
            case eBoss003AttackType.PUNCH_B_1:
            case eBoss003AttackType.PUNCH_B_2:
            case eBoss003AttackType.PUNCH_C_0:
            case eBoss003AttackType.PUNCH_C_1:
            case eBoss003AttackType.PUNCH_C_2:
                {
                    attackAudio = FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.MarloHitOneCageEvent;
                    FMODAudioManager.Get().PlayOneShot(attackAudio);
                    break;
                }
            default:
                {
                    attackAudio = FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.MarloHitThreeCageEvent;
                    FMODAudioManager.Get().PlayOneShot(attackAudio);
                    break;
                }
        }

        if (!delayRecover)
        {
            return;
        }

        this.SetDelayCall(1.0f * _attackScaleTime, () =>
        {
            // Recovery is skipped if the strategy has changed, which also leaves
            // IsAbleToRegularWindUp false.
            if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.THIRD_BOSS_FIGHT &&
            GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.THIRD_MINI_BOSS_FIGHT)
            {
                return;
            }

            CleanPlaneStatus(type);
            ThirdBossFightObjects.Get().RefilledPlatform();

            Boss003Ctrl.Get().IsAbleToRegularWindUp = true;
            Boss003Ctrl.Get().ResetAttackAnimatorParameters();
        });
    }


    // ===================================================================== //

    public void CollectCitizen()
    {
        _collectedCitizen++;

        Text text = UICageKeyCount.Get().RtRoot.GetComponentInChildren<Text>();
        text.text = _collectedCitizen + "/" + _params.EndGameCitizenGate;


        // Achievement: BOSS003 最大鋼鐵金殼 All
        AchievementDataMgr.Instance.SetAchievementDataValue("ACHIEVE20", 1);

        // The else-if means one call can enter at most one new mode. For example, with Phase2 gate
        // 5 and Phase3 gate 5, count 5 enters phase 2 and count 6 enters fury.
        if (_collectedCitizen >= _params.Phase2CitizenGate && !_isPhase2Mode)
        {
            _isPhase2Mode = true;
            _attackScaleTime = 0.75f;

            // Stops the current loop, then restarts it after the phase's first delay with the
            // phase's attack interval, only if the strategy is still THIRD_BOSS_FIGHT.
            StopBoss003Attacking();
            this.SetDelayCall(_params.Phase2FirstAttackDelay, () =>
            {
                if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.THIRD_BOSS_FIGHT)
                {
                    return;
                }

                StartBoss003Attacking(_params.Phase2AttackDelay);
            });
        }
        else if (_collectedCitizen >= _params.Phase3CitizenGate && !_isFuryMode)
        {
            _isFuryMode = true;
            _attackScaleTime = 0.5f;

            // Drives the fury material effect to full progress as the visual cue for the mode
            // change.
            MaterialEffects effects = Boss003Ctrl.Get().GetComponentInChildren<MaterialEffects>();
            MaterialEffect effect = effects.GetMaterialEffect(HamsterdamDefine.ME_FURY_MODE);
            effect.SetProgressValue(1.0f);

            StopBoss003Attacking();
            this.SetDelayCall(_params.Phase3FirstAttackDelay, () =>
            {
                if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.THIRD_BOSS_FIGHT)
                {
                    return;
                }

                StartBoss003Attacking(_params.Phase3AttackDelay);
            });
        }

        // Checked separately from the mode switches, so the call that reaches the end gate also
        // stops the loop and raises the event.
        if (_collectedCitizen >= _params.EndGameCitizenGate)
        {
            StopBoss003Attacking();

            if (OnThirdBossFightPhaseOneCompleteEvent != null)
            {
                OnThirdBossFightPhaseOneCompleteEvent();
            }
        }
    }


    // ===================================================================== //

    public void SetPlaneStatus(eBoss003AttackType type, eBossFightPlaneStatus status)
    {
        // Uses the same plane mapping as the attacks. Types without planes yield an empty list,
        // and nothing is changed.
        IList<BossFightPlaneData> datas = GetPlanesByAttackType(type);

        foreach (BossFightPlaneData data in datas)
        {
            data.SetStatus(status);
        }
    }

    public void CleanPlaneStatus(eBoss003AttackType type)
    {
        // Resets only the planes of the given attack. The parameterless overload resets all nine.
        IList<BossFightPlaneData> datas = GetPlanesByAttackType(type);

        foreach (BossFightPlaneData data in datas)
        {
            data.SetStatus(eBossFightPlaneStatus.DEFAULT);
        }
    }

    public void CleanPlaneStatus()
    {
        foreach (BossFightPlaneData data in _planeDatas)
        {
            data.SetStatus(eBossFightPlaneStatus.DEFAULT);
        }
    }

    /// <summary>
    /// Lazily adds the component to PrototypePhase4Manager's object and initializes it. Returns
    /// null while that manager is missing.
    /// </summary>
    public static ThirdBossFightManager Get()
    {
        if (ms_Instance == null)
        {
            if (PrototypePhase4Manager.Instance == null)
            {
                return null;
            }

            ms_Instance = PrototypePhase4Manager.Instance.gameObject.AddComponent<ThirdBossFightManager>();
            ms_Instance.Initial();
        }

        return ms_Instance;
    }


    public bool IsFuryMode
    {
        get { return _isFuryMode; }
    }

    public bool IsPhase2Mode
    {
        get { return _isPhase2Mode; }
    }

    /// <summary>
    /// Holds the last type passed to DoAttack. It keeps the enum's default value until the first
    /// attack lands.
    /// </summary>
    public eBoss003AttackType LastAttackType
    {
        get { return _lastAttackType; }
    }
}
