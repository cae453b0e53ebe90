/*
 * Drives a citizen character from recorded per-frame data and can turn it toward a target through
 * a TargetFacing component found among its children in Awake. Initial clears that target and
 * resets the animator's local rotation. FaceTarget and Initial rely on Awake having found the
 * component.
 */
using UnityEngine;

//=========================================================================================

using Ellerel.Utility.CustomStructure;
using HutongGames.PlayMaker;

//=========================================================================================

public class CitizenCtrl : BaseCharacterCtrl 
{
    TargetFacing _targetFacing;

    //=====================================================================================

    protected override void Awake()
    {
        base.Awake();

        _targetFacing = GetComponentInChildren<TargetFacing>();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void Initial()
    {
        _targetFacing.SetTarget(null);
        _animator.transform.localRotation = Quaternion.identity;
    }

    public void FaceTarget(Transform target)
    {
        _targetFacing.SetTarget(target);
    }



    public void UpdateByRecordedData(CustomFrameRecordStructure data)
    {
        // Position is copied straight from the record with no smoothing, and the vertical speed
        // feeds the animator float on every call.
        transform.position = data.Position;
        _animator.SetFloat(HashIDs.VerticalSpeed, data.VerticalSpeed);
        // Several animation events can arrive in one frame and are applied in record order. All
        // but SLIDE set a bool to true, and this method never resets those bools.
        foreach(ePlayerRecordAnimationType aniType in data.RecordAnimationTypes)
        {
            switch(aniType)
            {
                case ePlayerRecordAnimationType.RESUME:
                    _animator.SetBool(HashIDs.Resume, true);
                    break;
                case ePlayerRecordAnimationType.JUMP:
                    _animator.SetBool(HashIDs.Jump, true);
                    break;
                case ePlayerRecordAnimationType.FALL:
                    _animator.SetBool(HashIDs.Fall, true);
                    break;
                case ePlayerRecordAnimationType.SLIDE:
                    _animator.SetTrigger(HashIDs.DoSlide);
                    break;
                case ePlayerRecordAnimationType.HURT:
                    _animator.SetBool(HashIDs.ToGetHit, true);
                    break;
                case ePlayerRecordAnimationType.HIT_GROUND:
                    _animator.SetBool(HashIDs.HitGround, true);
                    break;
                default:
                    // Unknown types are logged and skipped, and the remaining entries are still
                    // applied.
                    Debug.LogWarning("Missing case: " + aniType);
                    break;
            }
        }
    }
}
