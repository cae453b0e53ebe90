/*
 * Moves a character from where it stands when an animator state begins toward a goal transform,
 * doing the movement itself in OnStateMove. On enter it reads the goal from
 * CharacterAnimationStateInfo and records the start pose. It then scales the clip's travel by the
 * ratio of the real distance to the clip's nominal distance. Each move frame applies the scaled
 * clip delta, optionally blended with a curve-driven point on the start-to-goal line and with a
 * turn toward the goal's rotation. On exit the character snaps onto the goal pose, unless a
 * state-change event has locked the behaviour and queued an exit to skip.
 */
using UnityEngine;

public class CustomRootMotion : BaseAnimationState
{
    /// <summary>
    /// A negative value means unset; the first enter replaces it with EllerelDefine.A_B_DISTANCE,
    /// and that value then stays on this behaviour.
    /// </summary>
    [SerializeField] private float AnimationUnitDistance = -1; //how far the animation is?

    [SerializeField] private AnimationCurve positionWeightCurve;
    [SerializeField] private AnimationCurve timeWeightCurve;

    [SerializeField] private bool usingPositionCurve = true;

    private CharacterAnimationStateInfo charAnimInfo;
    private Vector3 originPosition;
    private Transform currentTarget;
    private Vector3 direction;
    private float scaleFactor;
    private Vector3 recordedPosition;

    [SerializeField] bool applyGoalRotation;
    [SerializeField] AnimationCurve rotationWeightCurve;
    private Quaternion originRotation = Quaternion.identity;
    private Quaternion updateRotation = Quaternion.identity;

    /// <summary>
    /// Normalized time at which the rotation curve last read zero; the rotation blend restarts its
    /// 0..1 range from this point.
    /// </summary>
    private float ignoreNormalizeTimeOnRotation = 0;

    /// <summary>
    /// While true, OnStateMove does nothing; set when there is no goal on enter and whenever the
    /// state-change event fires.
    /// </summary>
    private bool isLocked = false;

    /// <summary>
    /// Each state-change event adds one; each exit consumes one and returns before the snap to the
    /// goal.
    /// </summary>
    private int skipExitProcessTimes = 0; //for state switch handle

    private uint _customStateId;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        charAnimInfo = animator.GetComponent<CharacterAnimationStateInfo>();
        if (charAnimInfo == null)
            return;

        // With no goal there is nothing to move toward, so the state is locked and no handler is
        // subscribed.
        if (charAnimInfo.CurrentGoal == null)
        {
            isLocked = true;
            return;
        }

        if (!charAnimInfo.EnableCustomRootMotion)
            return;

        isLocked = false;

        _customStateId = charAnimInfo.CustomStateId;


        originRotation = animator.transform.rotation;
        updateRotation = animator.transform.rotation;

        originPosition = animator.transform.position;
        currentTarget = charAnimInfo.CurrentGoal;
        ignoreNormalizeTimeOnRotation = 0;
        if (AnimationUnitDistance < 0)
        {
            AnimationUnitDistance = EllerelDefine.A_B_DISTANCE;
        }

        direction = currentTarget.position - originPosition;
        // Example: a goal 6 units away with a unit distance of 3 gives scaleFactor 2, so every
        // frame's clip delta is doubled.
        scaleFactor = direction.magnitude / AnimationUnitDistance;

        recordedPosition = Vector3.zero;


        charAnimInfo.EnterStateChangeEvent
            += StateChangedHandler; //for enableRootMotion, must do exit proccess first
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateMove(animator, stateInfo, layerIndex);

        if (charAnimInfo == null || !charAnimInfo.EnableCustomRootMotion)
            return;

        if (isLocked)
            return;

        // A zero delta time skips the whole frame, so neither the clip delta nor its rotation is
        // applied.
        if (Time.deltaTime == 0)
            return;

        recordedPosition += animator.deltaPosition;
        // The clip's rotation delta goes in first, so the goal-rotation blend below starts from
        // the animated rotation.
        animator.transform.Rotate(animator.deltaRotation.eulerAngles, Space.World);
        //lerp rotation
        Quaternion currentRotation = animator.transform.rotation;

        // While the curve reads zero, the blend start keeps following the animated rotation and
        // the time offset moves forward with it.
        if (applyGoalRotation && rotationWeightCurve.Evaluate(stateInfo.normalizedTime) == 0)
        {
            updateRotation = animator.transform.rotation;
            ignoreNormalizeTimeOnRotation = stateInfo.normalizedTime;
        }
        else if (applyGoalRotation)
        {
            float nomalizeTime = stateInfo.normalizedTime - ignoreNormalizeTimeOnRotation;
            // Rescales the time left after the offset into 0..1. Example: offset 0.2 and
            // normalizedTime 0.6 give (0.6 - 0.2) / 0.8 = 0.5.
            nomalizeTime = Mathf.Clamp01(nomalizeTime / (1 - ignoreNormalizeTimeOnRotation));

            float rotationWeight = rotationWeightCurve.Evaluate(nomalizeTime);
            currentRotation = Quaternion.Lerp(updateRotation, currentTarget.rotation, rotationWeight);
            animator.transform.rotation = currentRotation;
        }

        if (!usingPositionCurve)
        {
            // Without the position curve the character follows the scaled clip delta only.
            animator.transform.position += animator.deltaPosition * scaleFactor;
        }
        else if (usingPositionCurve)
        {
            Vector3 localTarget =
                animator.transform.position +
                animator.deltaPosition *
                scaleFactor; //直,animator.deltaPosition 都是來自位移動畫的資料, 不受到角色的實際位置影響(除了scaleFactor來自差異)

            //直接將Animator模組的位移作用到角色身上是不可取的，因為角色的初始位置(原始位置)當前位置或許與動畫資料中的位置有出入,
            //這會造成角色出現瞬間的移動; 使用曲線插值在動畫資料與自己的原始位置中取值，可以克服一開始出現的瞬間移動
            Vector3 positionOnCurve =
                originPosition +
                direction * positionWeightCurve.Evaluate(stateInfo.normalizedTime); //positionWeightCurve 位置插值計算
            float positionWeight = timeWeightCurve.Evaluate(stateInfo.normalizedTime); // timeweightCuvre位置插值係數

            // A positionWeight of 0 keeps pure scaled clip motion and 1 pins the character to the
            // curve point. Example: a position curve value of 0.5 puts that point midway between
            // start and goal.
            animator.transform.position =
                Vector3.Lerp(localTarget, positionOnCurve,
                    positionWeight); //使用上面兩個曲線之後送進去内插，就得到時間給定值與實際位置影響的比例數值
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);

        if (charAnimInfo == null || !charAnimInfo.EnableCustomRootMotion)
            return;

        // The handler is removed before any early return, so subscriptions from repeated entries
        // do not pile up.
        charAnimInfo.EnterStateChangeEvent -= StateChangedHandler;

        // A locked state still uses up one pending skip but never snaps.
        if (isLocked)
        {
            if (skipExitProcessTimes > 0)
                skipExitProcessTimes--;
            return;
        }

        if (skipExitProcessTimes > 0)
        {
            skipExitProcessTimes--;
            return;
        }

        // A normal exit places the character exactly on the goal, removing whatever offset the
        // per-frame blending left.
        animator.transform.position = currentTarget.position;

        if (applyGoalRotation)
        {
            animator.transform.rotation = currentTarget.rotation;
        }
    }

    /// <summary>
    /// Raised through EnterStateChangeEvent; its arguments are ignored.
    /// </summary>
    private void StateChangedHandler(Animator animator, int enterStateId, uint customStateId)
    {
        isLocked = true;
        skipExitProcessTimes++;
    }
}
