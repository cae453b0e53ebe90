/*
 * Runs the command an enemy executes right after it spawns, chosen by its main behaviour type.
 * EnemyMainCommands builds the command in Initial and runs it in AfterSpawningCommand, so Initial
 * has to come first. Regular enemies get a no-op base command. The treasure goblin command waits a
 * random time, then keeps retrying on timers until the enemy is idle, not attacking and no UI
 * pattern is running. It then removes the enemy from the manager's bookkeeping and UI, marks it
 * dead, sends it toward the escape locator under a smoke effect, and destroys its GameObject a
 * second later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Ellerel.Animation.CustomStructure;

namespace Character.Command.Enemy
{
    /// <summary>
    /// 敵角本體的基礎指令
    /// </summary>
    public class BaseCommandOfEnemy : BaseCommand
    {
        protected EnemyCtrlPhase4 _controller;
        protected CharacterAnimationStateInfo _charAnimInfo;

        public BaseCommandOfEnemy(EnemyCtrlPhase4 enemy)
        {
            _controller = enemy;
            // Caches the animation-state component from the enemy's AM, so later commands can set
            // transition goals without looking it up again.
            _charAnimInfo = enemy.AM.GetComponent<CharacterAnimationStateInfo>();
        }

        ~BaseCommandOfEnemy()
        {
            _controller = null;
        }

        /// <summary>
        /// Regular enemies use this base command directly, so nothing happens for them.
        /// </summary>
        public override void Execute()
        { }
    }
    /// <summary>
    /// 逃跑獎勵 - 偷走保險箱
    /// </summary>
    public class SpawnTreasureGoblinCommand : BaseCommandOfEnemy
    {
        public SpawnTreasureGoblinCommand(EnemyCtrlPhase4 enemy) : base(enemy)
        { }

        public override void Execute()
        {
            ParameterDescription param = HamsterdamParameter.Instance.UsingParam;
            // The delay is drawn per enemy type from the parameter set currently in use.
            float delayCallTime = param.TreasureGoblinProbability.GetRandomEscapeTime(_controller.EnemyType);
            this.SetDelayCall(delayCallTime, TryEscapeFromBattle);
        }

        private void TryEscapeFromBattle()
        {
            // Under these two strategies the goblin never escapes, and no retry is scheduled.
            if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.TEST_RUNNER ||
                GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.RUNNER_BOSS_FIGHT)
            {
                return;
            }
            // Ends without a retry, so a goblin whose controller or animator is gone stops polling
            // for good.
            if (_controller == null || _controller.AM == null)
            {
                return;
            }
            if (_controller.IsDead)
            {
                Debug.Log("Dead.");
                return;
            }
            // The checks below run in order, and the first one that fails reschedules this method
            // with its own wait: 1.5s when not in idle B, 0.5s during an attack, and 2.5s while a
            // UI pattern runs.
            if (!_controller.IsInAnimationState(eAnimationStateHashType.ENEMY_IDLE_B))
            {
                Debug.Log("Not in idle B, set delay.");
                this.SetDelayCall(1.5f, TryEscapeFromBattle);
                return;
            }
            if (_controller.IsInAttackAct)
            {
                Debug.Log("Not the right timing, set delay.");
                this.SetDelayCall(0.5f, TryEscapeFromBattle);
                return;
            }
            if (UIIAPatterns.Get().HasPatternRunning())
            {
                Debug.Log("UIIAPatterns.Get().HasPatternRunning");
                this.SetDelayCall(2.5f, TryEscapeFromBattle);
                return;
            }

            PlayerCtrlPhase4.Instance.StopPlayerIdleTimer();


            // From here the escape is committed. The count drops unconditionally, while the list
            // removal is guarded by Contains.
            PrototypePhase4Manager.Instance.EnemyCount--;
            if (PrototypePhase4Manager.Instance.LstEnemySet.Contains(_controller))
            {
                PrototypePhase4Manager.Instance.LstEnemySet.Remove(_controller);
            }
            if (_controller.UIEnemyIDObj != null)
            {
                GameObject.DestroyImmediate(_controller.UIEnemyIDObj);
            }
            if (_controller.UIHPBarObj != null)
            {
                GameObject.DestroyImmediate(_controller.UIHPBarObj);
            }

            _controller.IsInAttackAct = false;
            _controller.IsInCounterStance = false;
            // Setting IsDead makes any pending call to this method stop at the dead check.
            _controller.IsDead = true;
            // The goal must be set before DoTransition so the transition heads for the escape
            // point.
            _charAnimInfo.SetTransitionGoal(LocatorManager.Get().GetLocator(eLocatorType.ESCAPE_POINT));
            _controller.DoTransition();

            HitEffectEventData effectEvtData = HamsterdamEffects.Get().GetHitEffectEventData(HamsterdamDefine.HE_SPECIAL_ENEMY_ESCAPE_SMOKE_PUFF);
            if (effectEvtData != null)
            {
                RigDictionary rigDic = _controller.AM.GetComponent<RigDictionary>();
                HamsterdamEffects.Get().EnableOnceParticle(effectEvtData, rigDic);
            }
            // The one-second gap lets the transition and smoke play before the object is
            // destroyed.
            this.SetDelayCall(1.0f, EscapeComplete);
        }

        private void EscapeComplete()
        {
            Debug.Log("escape!");
            PrototypePhase4Manager.Instance.NoJailerEscape = false;
            // Runs before DestroyImmediate, so the manager still receives a live controller.
            PrototypePhase4Manager.Instance.CheckBackendEnemy(_controller);

            GameObject.DestroyImmediate(_controller.gameObject);
        }
    }

    [Serializable]
    public class EnemyMainCommands
    {
        /// <summary>
        /// Adds an inspector context-menu entry that calls Initial.
        /// </summary>
        [ContextMenuItem("(Debug) Recreate commands by current type", "Initial")]
        private BaseCommandOfEnemy _afterSpawningCommand;
        [SerializeField]
        private eEnemyMainBehaviour _mainBehaviourType;

        private EnemyCtrlPhase4 _controller;

        public EnemyMainCommands(EnemyCtrlPhase4 enemy, eEnemyMainBehaviour type)
        {
            _controller = enemy;
            _mainBehaviourType = type;
        }

        /// <summary>
        /// Any behaviour type other than these two leaves _afterSpawningCommand as it was, which is
        /// null if it was never built.
        /// </summary>
        public void Initial()
        {
            switch (_mainBehaviourType)
            {
                case eEnemyMainBehaviour.REGULAR:
                    _afterSpawningCommand = new BaseCommandOfEnemy(_controller);
                    break;
                case eEnemyMainBehaviour.TREASURE_GOBLIN:
                    _afterSpawningCommand = new SpawnTreasureGoblinCommand(_controller);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Needs Initial to have built a command for a handled type first; otherwise the field is
        /// null here.
        /// </summary>
        public void AfterSpawningCommand()
        {
            _afterSpawningCommand.Execute();
        }

        public eEnemyMainBehaviour MainBehaviourType { get { return _mainBehaviourType; } }
    }
}
