/*
 * Combat state in which Pim throws or multi-parries enemies and handles charge input from the
 * gamepad and motion controls. OnEnter clears the attack lock and attaches animation and input
 * handlers, which OnExit detaches. Throw events face the enemy, pick a throw animation by enemy
 * size and hand the enemy off to be thrown. An animation event counters the current special-attack
 * enemy, adding a chain and sending it to its get-hit animation.
 */
using UnityEngine;

namespace Character.State.Pim
{
	public class BreakAttack : BaseStateOfPim
	{
		public BreakAttack(){}

		internal override void OnEnter(BaseStateMachine sm)
		{
			base.OnEnter(sm);

			// The lock is cleared on every entry, so attacks are possible right away in this
			// state.
			_isAttackLock = false;

			_controller.FaceTargetEvent += DoFaceTarget;
			_controller.ThrowBEvent += DoThrowB;
			_controller.MultiThrowBEvent += DoMultiThrowB;

			_controller.EnemySpecialGetHitAnimEvent += EnemySpecialGetHitAnimHandler;

			GamepadController.OnChargingStartEvent += ControllerChargingStart;
			GamepadController.OnChargingEndEvent += ControllerChargingEnd;

			GamepadController.OnMotionChargingStartEvent += MotionChargingStartHandler;
			GamepadController.OnMotionChargingEndEvent += MotionChargingEndHandler;
			GamepadController.MotionTriggerChargeAttackEvent += MotionTriggerChargeAttack;

			MotionChargeController.Get().MotionChargingProgressEvent += MotionChargingProgressHandler;

            // The visuals change only when a special-attack enemy is set, but OnExit always turns
            // the running effect off.
            if (PrototypePhase4Manager.Instance.SpeciakAttackEnemy != null)
            {
                BlackCornerEffect.Hide();
                PlayerRigParticles.ActivateEffects(HamsterdamDefine.RE_RUNNING);
            }
        }

		internal override void OnExit()
		{
			base.OnExit();

			_controller.FaceTargetEvent -= DoFaceTarget;
			_controller.ThrowBEvent -= DoThrowB;
			_controller.MultiThrowBEvent -= DoMultiThrowB;

			_controller.EnemySpecialGetHitAnimEvent -= EnemySpecialGetHitAnimHandler;

			GamepadController.OnChargingStartEvent -= ControllerChargingStart;
			GamepadController.OnChargingEndEvent -= ControllerChargingEnd;

			GamepadController.OnMotionChargingStartEvent -= MotionChargingStartHandler;
			GamepadController.OnMotionChargingEndEvent -= MotionChargingEndHandler;
			GamepadController.MotionTriggerChargeAttackEvent -= MotionTriggerChargeAttack;

			MotionChargeController.Get().MotionChargingProgressEvent -= MotionChargingProgressHandler;

            PlayerRigParticles.DeactivateEffects(HamsterdamDefine.RE_RUNNING);
        }
		
		private void ControllerChargingStart()
		{
			// Gamepad charging reuses the press path with a null finger, so touch and gamepad
			// charge the same way.
			OnPressStart(null);
		}

		private void ControllerChargingEnd()
		{
			OnPressUp(null);
		}

		private void DoThrowB(EnemyCtrlPhase4 enemy)
		{
			// The previous transition goal is snapped and Pim faces the enemy at once, before the
			// throw animation starts from that pose.
			_charAnimInfo.SnapTransitionGoal();
			DoFaceTargetInstantly(enemy.OriginTransform);
            UITelegraph.UnRegister(null);
			_controller.AM.SetBool(HashIDs.ToMultiParry, false);
			_controller.AM.SetInteger(HashIDs.EnemyType, (int)enemy.EnemyType);

			string animName = string.Empty;

			// The animation name follows the enemy size, and unknown types fall back to the small
			// throw.
			switch (enemy.EnemyType)
			{
				case eEnemyType.SMALL:
					animName = "ThrowSML";
					break;
				case eEnemyType.MEDIUM:
					animName = "ThrowMED";
					break;
				case eEnemyType.LARGE:
					animName = "ThrowLRG";
					break;
				default:
					animName = "ThrowSML";
					break;
			}

			// Plays directly on layer 0 and does not wait for an animator transition.
			_controller.AM.Play(animName, 0);
            _charAnimInfo.SetTransitionGoal(enemy.OriginTransform);
			// The enemy is marked as parried before ToBeThrow is called.
			enemy.IsPimmParryMe = true;
			enemy.ToBeThrow();
            // Telegraph registration stays disabled after a throw, and the telegraph was already
            // unregistered above.
            UITelegraph.DisableRegister();
        }

		private void DoMultiThrowB(EnemyCtrlPhase4 enemy)
		{
            UITelegraph.UnRegister(null);
            _controller.AM.SetInteger(HashIDs.EnemyType, (int)enemy.EnemyType);
			// Unlike DoThrowB, the animation is chosen by the animator through a trigger and is
			// not played by name.
			_controller.AM.SetTrigger(HashIDs.ToMultiParry);

			_charAnimInfo.SetTransitionGoal(enemy.OriginTransform);
			enemy.IsPimmParryMe = true;
			enemy.ToBeMultiParried();
		}

        protected virtual void EnemySpecialGetHitAnimHandler(AnimationEvent e)
        {
            if (PrototypePhase4Manager.Instance.SpeciakAttackEnemy == null)
                return;

            // The animation event's intParameter must equal the special enemy's type as an int.
            // Otherwise the event belongs to another enemy type and is ignored.
            if ((int)PrototypePhase4Manager.Instance.SpeciakAttackEnemy.EnemyType != e.intParameter)
                return;

            PrototypePhase4Manager.Instance.SpeciakAttackEnemy.IsInAttackAct = false;
            ChainMgrPhase4.Instance.AddChain(eExecutionPointType.SPECIAL_COUNTER);
            // The special get-hit count goes up by one for each matching animation event.
            PrototypePhase4Manager.Instance.SpeciakAttackEnemy.SpecialGetHitCount++;

            Animator anim = PrototypePhase4Manager.Instance.SpeciakAttackEnemy.AM;
            CharacterAnimationStateInfo charAnimInfo = anim.GetComponent<CharacterAnimationStateInfo>();

            // The enemy's transition goal becomes AttackPositionA, and Resume and ToGetHit are
            // both set to move it into its get-hit animation.
            charAnimInfo.SetTransitionGoal(PrototypePhase4Manager.Instance.AttackPositionA);
            PrototypePhase4Manager.Instance.SpeciakAttackEnemy.AM.SetBool(HashIDs.Resume, true);
            PrototypePhase4Manager.Instance.SpeciakAttackEnemy.AM.SetBool(HashIDs.ToGetHit, true);
        }
    }
}
