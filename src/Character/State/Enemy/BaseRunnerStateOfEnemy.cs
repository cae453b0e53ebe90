/*
 * Shared base for runner enemy states. On entry it caches the controller's runner extension, body
 * capsule and runner parameters, and subscribes to the body's trigger events; on exit it
 * unsubscribes. Update boosts the boss hamsterball while it lags behind the player, and destroys
 * other runner enemies that fall far behind. A player contact runs a one-time catch that, by enemy
 * type, either hits the player or scores a catch, and then plays a sound. Subclasses react to
 * platform entry and exit through the virtual hooks and measure floor distance with
 * CheckFloorDistance.
 */
using Ellerel.Parameter.CustomStructure;
using Ellerel.Utility.CustomStructure;
using Lean;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Character.State.Enemy
{
    public class BaseRunnerStateOfEnemy : BaseStateOfEnemy
    {
        protected Vector3 WORLD_UP = Vector3.up;

        protected EnemyCtrlRunnerExt _runnerExtCtrl;
        /// <summary>
        /// Set in OnEnter and cleared in OnExit, so it is only usable while the state is active.
        /// </summary>
        protected RunnerParametersStructure _usingParams;

        protected float _defaultColliderRaduis;
        protected CapsuleCollider _bodyCollider;
        /// <summary>
        /// Set by the first player contact that passes BeCatchProcess's checks. Nothing shown
        /// resets it, so one state instance handles at most one catch.
        /// </summary>
        bool DoesIBeCatch = false;

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
            _runnerExtCtrl = _controller.GetComponent<EnemyCtrlRunnerExt>();
            _bodyCollider = _controller.GetComponentInChildren<CapsuleCollider>();
            _defaultColliderRaduis = _bodyCollider.radius;
            // Each subscription here is removed in OnExit. Leaving one attached would keep calling
            // this state's handler after the state has been left.
            _runnerExtCtrl.OnBodyTriggerEnterEvent += OnBodyTriggerEnterHandler;
            _runnerExtCtrl.OnBodyTriggerStayEvent += OnBodyTriggerStayHandler;
            _runnerExtCtrl.OnBodyTriggerExitEvent += OnBodyTriggerExitHandler;

            _usingParams = HamsterdamParameter.Instance.UsingParam.RunnerParameters;
        }

        internal override void OnExit()
        {
            base.OnExit();
            _runnerExtCtrl.OnBodyTriggerEnterEvent -= OnBodyTriggerEnterHandler;
            _runnerExtCtrl.OnBodyTriggerStayEvent -= OnBodyTriggerStayHandler;
            _runnerExtCtrl.OnBodyTriggerExitEvent -= OnBodyTriggerExitHandler;

            _usingParams = null;
        }

        public override void Update()
        {
            base.Update();

            // The boss hamsterball boosts only during the runner boss phase 1 state, and only
            // while it is behind the player on z by more than DistanceToBossBoost. It asks for a
            // boost on every frame the gap holds.
            if (_runnerExtCtrl.RunnerEnemyType == eRunnerEnemyType.BOSS_HAMSTERBALL)
            {
                if (PrototypePhase4Manager.Instance.StateMachine.IsInState<Manager.State.RunnerBoss_Phase1>())
                {
                    if (_bodyCollider.gameObject.transform.position.z < PlayerCtrlPhase4.Instance.gameObject.transform.position.z)
                    {
                        if (PlayerCtrlPhase4.Instance.gameObject.transform.position.z - _bodyCollider.gameObject.transform.position.z > HamsterdamParameter.Instance.UsingParam.DistanceToBossBoost)
                        {
                            _runnerExtCtrl.DoBoost();
                        }
                    }
                }
            }
            else
            {
                // Any other type is destroyed once the player is more than 90 units ahead on z.
                // For example, enemy z 10 and player z 105 give a gap of 95.
                if (_bodyCollider.gameObject.transform.position.z < PlayerCtrlPhase4.Instance.gameObject.transform.position.z)
                {
                    if (PlayerCtrlPhase4.Instance.gameObject.transform.position.z - _bodyCollider.gameObject.transform.position.z > 90)
                    {
                        if (_runnerExtCtrl.RunnerEnemyType == eRunnerEnemyType.NORMAL)
                        {
                            // Only NORMAL enemies are tracked in RegularEnemiesInRunner, so only
                            // they are removed before the object is destroyed.
                            PrototypePhase4Manager.Instance.RegularEnemiesInRunner.Remove(_controller);
                        }
                        GameObject.Destroy(_runnerExtCtrl.gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Casts down along the body's down axis from a point one capsule height above the body's
        /// transform, and reports the distance from that point to the nearest Terrain hit. With no
        /// hit, distance keeps the fallback of half the height, which is measured from a different
        /// origin than a real hit. Example: a height of 2 on flat ground gives a ray start 2 above
        /// the transform and a distance of 2.
        /// </summary>
        protected void CheckFloorDistance(out float distance, Collider[] ignores = null)
        {
            distance = _bodyCollider.height / 2;

            Vector3 rayPoint =
                _bodyCollider.transform.position
                + _bodyCollider.transform.up * _bodyCollider.height;

            Ray topRay = new Ray(rayPoint, -_bodyCollider.transform.up);
            
            int targetLayer = LayerMask.NameToLayer("Terrain");
            int layerMask = 1 << targetLayer;

            // RaycastAll returns hits in no set order, so they are sorted nearest first before the
            // first one is taken.
            RaycastHit[] hits = Physics.RaycastAll(topRay, 1000, layerMask);

            IList<RaycastHit> hitList = hits.OrderBy(info => info.distance).ToList();


            // Hits on ignored colliders are gathered first and removed afterwards, because a list
            // cannot be changed while a foreach is iterating over it.
            if (ignores != null)
            {
                IList<RaycastHit> ignoreHits = new List<RaycastHit>();
                foreach (RaycastHit hit in hitList)
                {
                    if (ignores.Contains(hit.collider))
                    {
                        ignoreHits.Add(hit);
                    }
                }

                foreach (RaycastHit hit in ignoreHits)
                {
                    hitList.Remove(hit);
                }
            }

            if (hitList.Count == 0)
            {
                return;
            }

            RaycastHit info1 = hitList[0];


            // The nearest hit also updates the controller's standing platform type. A collider
            // without PlatformInfo leaves the previous type in place.
            PlatformInfo platform = info1.collider.GetComponent<PlatformInfo>();

            if (platform != null)
            {
                _runnerExtCtrl.StandPlatformType = platform.PlatformType;
            }

            distance = Vector3.Distance(rayPoint, info1.point);
        }
        
        /// <summary>
        /// A player contact runs the catch and still reaches the Platform tag check. Only platform
        /// colliders go on to the subclass hook.
        /// </summary>
        private void OnBodyTriggerEnterHandler(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                BeCatchProcess(other);
            }

            if (!other.CompareTag("Platform"))
            {
                return;
            }

            EnterDirectionProcess(other);
        }

        private void OnBodyTriggerStayHandler(Collider other)
        {
            if (!other.CompareTag("Platform"))
            {
                return;
            }

        }

        /// <summary>
        /// Only leaving a Platform-tagged collider reaches the subclass exit hook.
        /// </summary>
        private void OnBodyTriggerExitHandler(Collider other)
        {
            if (!other.CompareTag("Platform"))
            {
                return;
            }
            ExitPlatformProcess(other);
        }


        #region virtual functions

        /// <summary>
        /// The default does nothing. EnemyRunnerIdle overrides it to check for falling.
        /// </summary>
        protected virtual void ExitPlatformProcess(Collider other)
        {

        }

        /// <summary>
        /// The default does nothing. EnemyRunnerJumpUp overrides it for terrain met during a jump.
        /// </summary>
        protected virtual void EnterDirectionProcess(Collider other)
        {

        }

        #endregion

        /// <summary>
        /// A catch happens only when the testNewRunner flag is on, the TEST_RUNNER or
        /// RUNNER_BOSS_FIGHT strategy is active, and no catch has happened yet. Enemy types other
        /// than NORMAL and JAILER still set the flag and play the shared sound.
        /// </summary>
        private void BeCatchProcess(Collider other)
        {
            if (!SceneMenuMgr.Instance.testNewRunner)
            {
                return;
            }
            if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.TEST_RUNNER
                && GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.RUNNER_BOSS_FIGHT)
            {
                return;
            }
            if (DoesIBeCatch)
            {
                return;
            }
            DoesIBeCatch = true;
            if (_runnerExtCtrl.RunnerEnemyType == eRunnerEnemyType.NORMAL)
            {
                CatchRegularProcess();
            }

            if (_runnerExtCtrl.RunnerEnemyType == eRunnerEnemyType.JAILER)
            {
                CatchJailerProcess();
            }

            // Played for every accepted catch, in addition to the type-specific sound in the catch
            // methods.
            FMODAudioDescription desc = FMODAudioManager.GetDefaultDesc();
            FMODAudioManager.Get().PlayOneShot(desc.RunnerParams.SaveCitizenEvent);
        }



        /// <summary>
        /// Adds to both catch counters, shows the jailer count in the star counter, destroys the
        /// enemy and plays the large-car sound.
        /// </summary>
        private void CatchJailerProcess()
        {
            SceneMenuMgr.Instance.testNewRunner_CatchCount++;
            SceneMenuMgr.Instance.testNewRunner_CatchLRGCarCount++;
            // The view is refreshed after the count is set, so the star display shows the new
            // value.
            UIRunnerStarCounter.Get().CurrentStarCount = SceneMenuMgr.Instance.testNewRunner_CatchLRGCarCount;
            UIRunnerStarCounter.Get().UpdateView();
            GameObject.Destroy(_runnerExtCtrl.gameObject);

            FMODAudioDescription desc1 = FMODAudioManager.GetDefaultDesc();
            FMODAudioManager.Get().PlayOneShot(desc1.RunnerParams.TouchLargeCarEvent);
        }

        /// <summary>
        /// Hits the player, takes 5 seeds, bursts 5 minus-seed particles at the player and plays
        /// the small-car sound.
        /// </summary>
        private void CatchRegularProcess()
        {
            PlayerCtrlPhase4.Instance.GetHit(_controller, ePimmGetHitType.BRICK_GET_HIT);

            UICollectedSeed.Get().TryReduce(5, true);
            LoseSeedExplosion();

            FMODAudioDescription desc1 = FMODAudioManager.GetDefaultDesc();
            FMODAudioManager.Get().PlayOneShot(desc1.RunnerParams.TouchSmallCarEvent);
        }

        private void LoseSeedExplosion()
        {
            // The pooled particle object is attached to the player, and its local transform is
            // reset so it plays at the player's origin with unit scale. Initial runs before Emit.
            GameObject obj = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.MINUS_SEED_PARTICLES, false);
            obj.transform.SetParent(PlayerCtrlPhase4.Instance.transform);
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;

            obj.GetComponent<ParticleSystemCtrl>().Initial();
            obj.GetComponent<ParticleSystemCtrl>().Emit(5);
        }
    }
}
