/*
 * Hurt state of the player. Entry sorts the hit type into regular or not, listens for taps and
 * hits, and sends parried or held enemies back to idle. A tap taken within the allowed frame
 * window after a regular hit switches to PimPushAndCounterInA. The window is measured in Update
 * calls, which advance the frame counter.
 */
using UnityEngine;
using Lean;
using Ellerel.CustomCamera;

namespace Character.State.Pim
{
	public class PimGetHurt : BaseStateOfPim
	{	
		/// <summary>
		/// Incremented once per Update and compared against the push-and-counter frame window in
		/// the tap handler.
		/// </summary>
		private int _accuFramesForPushAndCounter;
		private bool _isRegularGetHit;
        /*
         * Entering state functions.
         */
        internal override void OnEnter( BaseStateMachine sm )
        {	
			base.OnEnter(sm);

			int getHitType = _controller.AM.GetInteger( HashIDs.GetHitType );
			// Only the six hit types listed here allow push-and-counter; every other type disables
			// it.
			switch (EllerelExtensions.ParseEnum<ePimmGetHitType>(getHitType))
			{
				case ePimmGetHitType.STRONG_SLAM_DOWN:
				case ePimmGetHitType.STRONG_UPPER_CUT:
				case ePimmGetHitType.SLASH_DOWN:
				case ePimmGetHitType.SLASH_ACCROSS:
				case ePimmGetHitType.JAB:
				case ePimmGetHitType.NORMAL_GET_HIT:
					_isRegularGetHit = true;
					break;
				default:
					_isRegularGetHit = false;
					break;
			}
			
			LeanTouch.OnFingerTap += OnFingerTapForPushAndCounter;
			_controller.GetHitEvent += DoGetHit;

			// An enemy is reset when it is marked parried or its Resume is false. Enemies in
			// transition and SpeciakAttackEnemy are skipped. The reset clears the attack bools,
			// resumes the animator and triggers idle.
			foreach( EnemyCtrlPhase4 enemy in PrototypePhase4Manager.Instance.LstEnemySet )
	         {
				if( enemy.IsPimmParryMe || !enemy.AM.GetBool( HashIDs.Resume ) )
				{
					if ( enemy.IsTransiting )
					{
						continue;
					}
					if( PrototypePhase4Manager.Instance.SpeciakAttackEnemy == enemy )
					{
						continue;
					}
					enemy.IsPimmParryMe = false;
					enemy.AM.SetBool( HashIDs.ToRegularWindUp, false );
					enemy.AM.SetBool( HashIDs.ToRegularAttack, false );
					enemy.AM.SetBool( HashIDs.ToSpecialAttack, false );
					enemy.AM.SetBool( HashIDs.Resume, true );
					enemy.AM.SetTrigger( HashIDs.DoIdle );

				}
			}
			
        }
	

        /*
         * Exiting state functions.
         */
        internal override void OnExit()
		{	
			base.OnExit();

			LeanTouch.OnFingerTap -= OnFingerTapForPushAndCounter;
			_controller.GetHitEvent -= DoGetHit;
		}

        /*
         * Update
         */
        public override void Update()
        {
            base.Update();
			_accuFramesForPushAndCounter++;
        }

		/*
		 * Methods for player push and counter
		 */
		private void OnFingerTapForPushAndCounter( LeanFinger finger )
		{
			if( !_isRegularGetHit ) return;
			// The window is the configured frame count. It is forced to 0 when push-and-counter is
			// disabled or the stage ID starts with "StageT", and with 0 every tap is ignored. With
			// a window of 10, a tap at count 6 proceeds and a tap at count 10 returns.
			int pushAndCounterValidFrames = EllerelParameter.Instance.UsingParam.PushAndCounterParameter.PushAndCounterExtendedFrames;
            pushAndCounterValidFrames = !PlayerCtrlPhase4.Instance.EnablePushAndCounter ? 0 : pushAndCounterValidFrames;
            pushAndCounterValidFrames = StageDataMgr.Instance.NowStageID.StartsWith( "StageT" ) ? 0 : pushAndCounterValidFrames;
			if( _accuFramesForPushAndCounter >= pushAndCounterValidFrames ) return;

            EnemyCtrlPhase4 currentPushAndCounterEnemy = PrototypePhase4Manager.Instance.CurrentEnemyInA;
			// Nothing happens when no enemy stands in position A.
			if ( currentPushAndCounterEnemy != null )
			{
                // Set state
                SetState( typeof( PimPushAndCounterInA ) );
                // Set parameters for Anim
                _controller.AM.SetBool( HashIDs.Resume, true );
                _controller.AM.SetBool( HashIDs.FailAttack, false );
                _controller.AM.SetTrigger( HashIDs.DoPushAndCounterInA );
                // Set attacker anims and send the attacker back to initial position
                currentPushAndCounterEnemy.AM.Play( "P&C_ActiveDeflect", 0, 0f );              

                // Camera
                CameraCtrl.Get().SetAnimationCamera( 0f, null );
                CameraCtrl.Get().Animator.SetTrigger( HashIDs.DoPushAndCounter );

                // Normalized time effect Mask
                MaterialEffects pimMaterialEffectManager = _controller.AM.GetComponent<MaterialEffects>();
                MaterialEffect meHurt = pimMaterialEffectManager.GetMaterialEffect( EllerelDefine.ME_HURT );
                if( meHurt != null )
                {
                    meHurt.ResetMaterial();
                }
			}
		}
		

	}
}
