/*
 * Projectile-dodge state of the player. Entry resets the rig transform, turns on the running
 * effect and listens for ParryA. Post-entry settles the enemy in position A and may slow time. The
 * slow motion is keyed by a per-instance object, so OnExit turns off only the slow motion this
 * state turned on.
 */
using UnityEngine;
using DG.Tweening;

namespace Character.State.Pim
{	
	public class PimDodgeProjectile : BaseStateOfPim
	{	
        /// <summary>
        /// A new object per instance, used only as an identity key for EnableCustomSlowMotion and
        /// DisableSlowMotion.
        /// </summary>
        private object _slowMotionObjectId = new object();

        /*
         * Entering state functions.
         */
		internal override void OnEnter( BaseStateMachine sm )
        {	
			base.OnEnter(sm);

            _controller.AM.transform.localRotation = Quaternion.identity;
			_controller.AM.transform.DOLocalMove( Vector3.zero, 0.3f );
			PlayerRigParticles.ActivateEffects( EllerelDefine.RE_RUNNING );
			_controller.ParryAEvent += DoParryA;
		}

        internal override void OnPostEnter()
        {
            base.OnPostEnter();

            // 格擋到巨怪，巨怪已使用A技能
            if( PrototypePhase4Manager.Instance.CurrentEnemyInA != null )
            {
                // A parried enemy has its flag cleared and its animator resumed. From windup A it
                // becomes counterable and gets its collider buttons and inner-additive effect.
                // From any other state it is pushed into its regular attack.
                if( PrototypePhase4Manager.Instance.CurrentEnemyInA.IsPimmParryMe )
                {
                    PrototypePhase4Manager.Instance.CurrentEnemyInA.IsPimmParryMe = false;
                    PrototypePhase4Manager.Instance.CurrentEnemyInA.AM.SetBool( HashIDs.Resume, true );

                    // enemy windup by accident
                    if( PrototypePhase4Manager.Instance.CurrentEnemyInA.IsInState<Character.State.Enemy.EnemyRegularWindupA>() )
                    {
                        PrototypePhase4Manager.Instance.CurrentEnemyInA.IsAbleToBeCounter = true;
                        PrototypePhase4Manager.Instance.CurrentEnemyInA.ActivateColliderButtons();
                        PrototypePhase4Manager.Instance.CurrentEnemyInA.PlayNormalizedTimeEffect( EllerelDefine.ME_INNER_ADDITIVE, 2f, 0f );
                    }
                    // enemy falls into regular attack by accident
                    else
                    {
                        PrototypePhase4Manager.Instance.CurrentEnemyInA.AM.SetBool( HashIDs.ToRegularAttack, true );
                    }
                }

                // If current enemy in position A is going to attack pim without telegraph, and not falling into dodge attack by accident, enable slow motion
                if( PrototypePhase4Manager.Instance.CurrentEnemyInA.IsInState<Character.State.Enemy.EnemyDodgableAttack>() ||
                    PrototypePhase4Manager.Instance.CurrentEnemyInA.IsInState<Character.State.Enemy.EnemyRegularWindupA>() )
                {
                    PrototypePhase4Manager.Instance.EnableCustomSlowMotion( _slowMotionObjectId, 0.5f, 1.5f, 0f );
                }
            }

        }
        /*
         * Exiting state functions.
         */
		internal override void OnExit()
		{	
			base.OnExit();
			_controller.ParryAEvent -= DoParryA;
			// Called on every exit, whether or not slow motion was turned on in OnPostEnter.
			PrototypePhase4Manager.Instance.DisableSlowMotion( _slowMotionObjectId );
			PlayerRigParticles.DeactivateEffects( EllerelDefine.RE_RUNNING );
		}	

        public override void Update()
        {
            base.Update();
        }
	}
}
