/*
 * An enemy state that waits for the player and then either attacks or gets parried. When the
 * player enters the wind-up trigger, it takes a hint object from the pool and places it at the
 * attack point with a looping outline effect. It also records this enemy as the player's target
 * and holds the animator in wind-up. If the player then enters the attack trigger without having
 * parried, and is not invincible, the hint is pooled and the animator moves to the attack. A parry
 * instead sends it to get-hit. OnEnter subscribes the handlers and OnExit removes them and returns
 * any hint still out.
 */
using Ellerel.Utility.CustomStructure;
using UnityEngine;

namespace Character.State.Enemy
{
    public class RunnerWaitForAttacking : BaseStateOfEnemy
    {
        /// <summary>
        /// Fetched from the controller on every entry; its trigger and parry events drive the
        /// handlers below.
        /// </summary>
        private EnemyCtrlRunnerExt _runnerExtCtrl;
        /// <summary>
        /// Hint object currently shown, or null. Each path that removes it resets its outline
        /// material before pooling, so a reused instance starts clean.
        /// </summary>
        private GameObject _hintPimGo;
        /// <summary>
        /// Set by a parry and cleared at the next wind-up. While it is true the attack trigger is
        /// ignored, so a parried swing never resumes into the attack.
        /// </summary>
        private bool _getParried;
        private bool _isEffectAttack;//啟用對玩家的傷害判定


        #region Framework
        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);

            // Damage starts enabled on each entry, since a previous visit may have left it off.
            _isEffectAttack = true;

            _runnerExtCtrl = _controller.GetComponent<EnemyCtrlRunnerExt>();

            _controller.HitPimmAnimEvent += HitPimmAnimHandler;
            _runnerExtCtrl.GetParryFromPimEvent += GetParryFromPimHandler;

            if (_runnerExtCtrl != null)
            {
                _runnerExtCtrl.OnEnterWindUpTriggerEvent += OnEnterWindUpTriggerHandler;
                _runnerExtCtrl.OnEnterAttackTriggerEvent += OnEnterAttackTriggerHandler;
                _runnerExtCtrl.OnExitAttackTriggerEvent += OnExitAttackTriggerHandler;
            }
        }
        internal override void OnExit()
        {
            base.OnExit();

            _controller.HitPimmAnimEvent -= HitPimmAnimHandler;
            _runnerExtCtrl.GetParryFromPimEvent -= GetParryFromPimHandler;

            // Returns a hint left out when the state ends before an attack or parry, so it does
            // not stay in the scene.
            if (_hintPimGo != null)
            {
                MaterialEffects mfs = _hintPimGo.GetComponent<MaterialEffects>();
                MaterialEffect outlineMf = mfs.GetMaterialEffect("ShieldRimEffect_01");

                outlineMf.ResetMaterial();
                ObjectPoolManager.Get().PoolObject(_hintPimGo);
                _hintPimGo = null;
            }

            if (_runnerExtCtrl != null)
            {
                _runnerExtCtrl.OnEnterWindUpTriggerEvent -= OnEnterWindUpTriggerHandler;
                _runnerExtCtrl.OnEnterAttackTriggerEvent -= OnEnterAttackTriggerHandler;
                _runnerExtCtrl.OnExitAttackTriggerEvent -= OnExitAttackTriggerHandler;
            }
        }
        #endregion

        private void OnEnterWindUpTriggerHandler(Collider other)
        {
            PlayerCtrlRunnerExt player = other.GetComponentInParent<PlayerCtrlRunnerExt>();

            if (player == null)
                return;

            //召喚出pim
            if (_hintPimGo != null)
            {
                _hintPimGo.GetComponent<MaterialEffects>().GetMaterialEffect("ShieldRimEffect_01").ResetMaterial();
                ObjectPoolManager.Get().PoolObject(_hintPimGo);
            }
            _hintPimGo = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.PIM_FIXED_POSE, false);
            _hintPimGo.transform.position = _runnerExtCtrl.InfoObjects.TransformInfos.AttackPoint.position;

            MaterialEffects mfs = _hintPimGo.GetComponent<MaterialEffects>();
            MaterialEffect outlineMf = mfs.GetMaterialEffect("ShieldRimEffect_01");
            outlineMf.SetProgressValue(0.0f);
            outlineMf.PlayYoyo(1F, -1, float.MinValue);

            //Player紀錄當前Enemy
            player.SetCurrentTargetEnemy(_runnerExtCtrl);

            //要進入彈肉pim模式
            _getParried = false;
            _controller.AM.SetBool(HashIDs.ToRegularWindUp, true);
            // Resume false holds the animator in wind-up until the attack trigger or a parry picks
            // the next step.
            _controller.AM.SetBool(HashIDs.Resume, false);
        }
        private void OnExitAttackTriggerHandler(Collider other)
        {
            PlayerCtrlRunnerExt player = other.GetComponentInParent<PlayerCtrlRunnerExt>();

            if (player == null)
                return;

            // The player left attack range, so a later hit animation event deals no damage.
            _isEffectAttack = false;

        }
        private void OnEnterAttackTriggerHandler(Collider other)
        {
            if (_getParried)
                return;

            PlayerCtrlRunnerExt player = other.GetComponentInParent<PlayerCtrlRunnerExt>();

            if (player == null)
                return;

            if (player.IsInvincible)
                return;

            if (_hintPimGo != null)
            {
                MaterialEffects mfs = _hintPimGo.GetComponent<MaterialEffects>();
                MaterialEffect outlineMf = mfs.GetMaterialEffect("ShieldRimEffect_01");

                outlineMf.ResetMaterial();
                ObjectPoolManager.Get().PoolObject(_hintPimGo);
                _hintPimGo = null;
            }

            // Re-enables damage in case the player left and re-entered the attack trigger.
            _isEffectAttack = true;
            player.ClearCurrentTargetEnemy();
            _controller.AM.SetBool(HashIDs.ToRegularAttack, true);
            _controller.AM.SetBool(HashIDs.Resume, true);
        }

        private void HitPimmAnimHandler(AnimationEvent e)
        {
            // Runs from the attack animation event; once the game has ended no further hits land.
            if (PrototypePhase4Manager.Instance.IsGameEnd)
                return;

            if (!_isEffectAttack)
                return;

            PlayerCtrlPhase4.Instance.GetHit(_controller, ePimmGetHitType.NORMAL_GET_HIT);

            // Each effective hit also tries to remove 5 collected seeds.
            UICollectedSeed.Get().TryReduce(5, true);
        }
        private void GetParryFromPimHandler()
        {
            _getParried = true;
            // Resume false together with ToGetHit sends the animator to get-hit instead of
            // continuing the attack.
            _controller.AM.SetBool(HashIDs.Resume, false);
            _controller.AM.SetBool(HashIDs.ToGetHit, true);

            if (_hintPimGo != null)
            {
                MaterialEffects mfs = _hintPimGo.GetComponent<MaterialEffects>();
                MaterialEffect outlineMf = mfs.GetMaterialEffect("ShieldRimEffect_01");

                outlineMf.ResetMaterial();
                ObjectPoolManager.Get().PoolObject(_hintPimGo);
                _hintPimGo = null;
            }
        }
    }
}
