/*
 * Sets the animator speed for an enemy's regular attack state from the enemy data table. It uses
 * the difficult or the normal value and multiplies it by the player's SlowerEnemyWindup when that
 * is positive. The speed is reapplied on every state update until the registered state-change
 * callback fires, which locks it and resets the animator to speed 1.
 */
using UnityEngine;

public class RegularAttackSpeedTweak : BaseAnimationState
{
    [HeaderAttribute("For parameterize enemy regular counter timing by enemy spreadsheet")]
    public float _speed;
    private bool _lock;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _lock = false;
        _animator = animator;
        EnemyCtrlPhase4 enemyCtrl = animator.GetComponentInParent<EnemyCtrlPhase4>();
        // With no EnemyCtrlPhase4 parent the speed is not read from the data table, so the
        // serialized _speed value is applied.
        if (enemyCtrl == null)
        {
            Debug.LogError("Can't find EnemyCtrl from parent of animator.");
        }
        else
        {
            if (SceneMenuMgr.Instance.DifficultMode)
            {
                _speed = EnemyDataMgr.Instance.dic_EnemyData[enemyCtrl.EnemyID]
                    .RegularCounterTimeBoxSpeed_Difficult; /*slowest*/
            }
            else
            {
                _speed = EnemyDataMgr.Instance.dic_EnemyData[enemyCtrl.EnemyID].RegularCounterTimeBoxSpeed_Normal;
            }

            if (PlayerCtrlPhase4.Instance.SlowerEnemyWindup > 0)
            { //巨大化滅慢對手intent
                // Example: a data speed of 0.8 and a multiplier of 0.5 give 0.4.
                _speed *= PlayerCtrlPhase4.Instance.SlowerEnemyWindup;
            }
        }

        StateChangeCallbackManager.Get().Register(animator, StateChangeHandler);

        animator.speed = _speed;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_lock)
            return;
        animator.speed = _speed;
    }


    void StateChangeHandler()
    {
        _lock = true;
        _animator.speed = 1;
    }
}
