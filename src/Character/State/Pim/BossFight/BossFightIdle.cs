/*
 * Idle state for Pim in a lane-based boss fight. It handles touch, gamepad stick and hit events
 * from OnEnter until OnExit. Swipes and stick pushes move Pim one lane at once. The motion
 * handlers instead queue a move in _playerInput, which LateUpdate applies and records in
 * _lastPlayerInput. A 0.5 second same-direction snap delay, counted down in Update, keeps a fast
 * second snap in the same direction from repeating. Regular boss hits cost HP and grant
 * invincibility, and other hits lead to the beat-up state.
 */
using DG.Tweening;
using Lean;
using UnityEngine;

namespace Character.State.Pim.BossFight
{
    public class BossFightIdle : BaseBossFightStateOfPim
    {
        /// <summary>
        /// Last move that LateUpdate applied. Together with _sameDirectionSnapDelay it blocks a
        /// repeat in the same direction, and Update clears it to NONE when the delay runs out.
        /// </summary>
        private eBossStageInput _lastPlayerInput = eBossStageInput.NONE;
        /// <summary>
        /// Pending move for this frame, set by the motion handlers and cleared in LateUpdate. A
        /// second handler call in the same frame overwrites the first, so at most one queued move
        /// is applied per frame.
        /// </summary>
        private eBossStageInput _playerInput = eBossStageInput.NONE;
        /// <summary>
        /// Seconds left in the same-direction lockout. It keeps falling below zero after expiry,
        /// and any value at or below zero means no lockout.
        /// </summary>
        private float _sameDirectionSnapDelay;

        private static readonly float SAME_DIRECTION_SNAP_DELAY = 0.5f;

        public BossFightIdle()
        {

        }

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
			
			// Every subscription here is removed in OnExit. Without that, handlers would keep
			// firing after the state is left and would be added twice on re-entry.
			LeanTouch.OnFingerDown += OnFingerDown;
			LeanTouch.OnDrag += OnDrag;
			LeanTouch.OnFingerTap += OnFingerTap;
			GamepadController.OnLeftStickLeftEvent += OnSwipeLeft;
			GamepadController.OnLeftStickRightEvent += OnSwipeRight;
			_controller.GetHitEvent += DoGetHitHandler;
            _bossFightExtCtrl.DoGetBossRegularHitEvent += DoGetBossRegularHitHandler;
		}

		internal override void OnPostEnter()
		{
			base.OnPostEnter();
		}

		internal override void OnExit()
		{
			base.OnExit();

			LeanTouch.OnFingerDown -= OnFingerDown;
			LeanTouch.OnDrag -= OnDrag;
			LeanTouch.OnFingerTap -= OnFingerTap;
			GamepadController.OnLeftStickLeftEvent -= OnSwipeLeft;
			GamepadController.OnLeftStickRightEvent -= OnSwipeRight;
			_controller.GetHitEvent -= DoGetHitHandler;
            _bossFightExtCtrl.DoGetBossRegularHitEvent -= DoGetBossRegularHitHandler;
        }

		public override void Update()
		{
			base.Update();
            // The old value is kept so the reset happens only on the frame the delay crosses zero.
            // For example, 0.01 minus 0.016 gives -0.006, which clears _lastPlayerInput once;
            // later frames start from a negative value and skip the reset.
            float originSnapDelay = _sameDirectionSnapDelay;
            _sameDirectionSnapDelay -= Time.deltaTime;
            if (originSnapDelay > 0f && _sameDirectionSnapDelay <= 0f)
            {
                _lastPlayerInput = eBossStageInput.NONE;
            }

			// Arrow keys feed the same swipe handlers, but only when the keyboard test flag is on.
			if (!SceneMenuMgr.ENABLE_KEYBOARD_TEST_FUNCTION)
				return;
            
			if (Input.GetKeyDown(KeyCode.RightArrow))
			{
				// Passes a null finger, so base.OnSwipeRight is reached without a touch.
				OnSwipeRight(null);
			}
			if(Input.GetKeyDown(KeyCode.LeftArrow))
			{
				OnSwipeLeft(null);
			}			
		}

        public override void LateUpdate()
        {
            base.LateUpdate();

            if (_playerInput == eBossStageInput.NONE)
                return;

            switch (_playerInput)
            {
                case eBossStageInput.MOVE_LEFT_ONE_STEP:
                    _bossFightExtCtrl.MoveLeft();
                    break;
                // A two-step move is two single moves applied in the same frame.
                case eBossStageInput.MOVE_LEFT_TWO_STEP:
                    _bossFightExtCtrl.MoveLeft();
                    _bossFightExtCtrl.MoveLeft();
                    break;
                case eBossStageInput.MOVE_RIGHT_ONE_STEP:
                    _bossFightExtCtrl.MoveRight();
                    break;
                case eBossStageInput.MOVE_RIGHT_TWO_STEP:
                    _bossFightExtCtrl.MoveRight();
                    _bossFightExtCtrl.MoveRight();
                    break;
                default:
                    break;
            }

            // The applied move becomes the history that the snap lockout checks.
            _lastPlayerInput = _playerInput;
            _playerInput = eBossStageInput.NONE;
        }

        private void OnMotionLeftMoveLeft()
        {
            if (!IsAbleToMove())
                return;

            // A lockout is active and the previous move was also left, so this gesture is dropped
            // without queuing anything.
            if(_sameDirectionSnapDelay > 0f && IsLastSwipeLeft())
            {
                return;
            }

            MotionController motionCtrl = MotionController.Get();
            float vel = Mathf.Abs(motionCtrl.LeftJoyConAngularVelocity.z);
            // Snap strength is the absolute z angular velocity divided by
            // MotionController.SNAP_THRESHOLD. For example, with a threshold of 10, a velocity of
            // 11 gives exactly 1.1, which is not a snap, while 12 gives 1.2, which is.
            if (vel / MotionController.SNAP_THRESHOLD > 1.1f)
            {
                _playerInput = eBossStageInput.MOVE_LEFT_ONE_STEP;
                // Reached only when no lockout is active. A fast snap that follows an earlier left
                // move arms the 0.5 s lockout, while a first left snap after a right move does
                // not.
                if (IsLastSwipeLeft())
                {
                    _sameDirectionSnapDelay = SAME_DIRECTION_SNAP_DELAY;
                }
            }
            else
            { // joycon not snap
                // A slow motion still queues the same one-step move but never arms the lockout.
                _playerInput = eBossStageInput.MOVE_LEFT_ONE_STEP;
            }
            Debug.LogWarning("Snap: " + vel / MotionController.SNAP_THRESHOLD);
        }

        private void OnMotionRightMoveLeft()
        {
            if (!IsAbleToMove())
                return;

            // Same steps as the left Joy-Con handler, but reading the right Joy-Con's angular
            // velocity.
            if (_sameDirectionSnapDelay > 0f && IsLastSwipeLeft())
            {
                return;
            }
            
            MotionController motionCtrl = MotionController.Get();
            float vel = Mathf.Abs(motionCtrl.RightJoyConAngularVelocity.z);
            if (vel / MotionController.SNAP_THRESHOLD > 1.1f)
            {
                _playerInput = eBossStageInput.MOVE_LEFT_ONE_STEP;
                if (IsLastSwipeLeft())
                {
                    _sameDirectionSnapDelay = SAME_DIRECTION_SNAP_DELAY;
                }
            }
            else
            { // joycon not snap
                _playerInput = eBossStageInput.MOVE_LEFT_ONE_STEP;
            }
            Debug.LogWarning("Snap: " + vel / MotionController.SNAP_THRESHOLD);
        }

        private void OnMotionLeftMoveRight()
        {
            if (!IsAbleToMove())
                return;

            if (_sameDirectionSnapDelay > 0f && IsLastSwipeRight())
            {
                return;
            }

            MotionController motionCtrl = MotionController.Get();
            float vel = Mathf.Abs(motionCtrl.LeftJoyConAngularVelocity.z);
            if (vel / MotionController.SNAP_THRESHOLD > 1.1f)
            {
                // Mirror of the left-move logic, checking right-move history instead.
                _playerInput = eBossStageInput.MOVE_RIGHT_ONE_STEP;
                if (IsLastSwipeRight())
                {
                    _sameDirectionSnapDelay = SAME_DIRECTION_SNAP_DELAY;
                }
            }
            else
            { // joycon not snap
                _playerInput = eBossStageInput.MOVE_RIGHT_ONE_STEP;
            }
            Debug.LogWarning("Snap: " + vel / MotionController.SNAP_THRESHOLD);
        }

        private void OnMotionRightMoveRight()
        {
            if (!IsAbleToMove())
                return;

            if (_sameDirectionSnapDelay > 0f && IsLastSwipeRight())
            {
                return;
            }
            
            MotionController motionCtrl = MotionController.Get();
            float vel = Mathf.Abs(motionCtrl.RightJoyConAngularVelocity.z);
            if (vel / MotionController.SNAP_THRESHOLD > 1.1f)
            {
                _playerInput = eBossStageInput.MOVE_RIGHT_ONE_STEP;
                if (IsLastSwipeRight())
                {
                    _sameDirectionSnapDelay = SAME_DIRECTION_SNAP_DELAY;
                }
            }
            else
            { // joycon not snap
                _playerInput = eBossStageInput.MOVE_RIGHT_ONE_STEP;
            }
            Debug.LogWarning("Snap: " + vel / MotionController.SNAP_THRESHOLD);
        }

        private bool IsLastSwipeLeft()
        {
            // A two-step move counts as the same direction as a one-step move.
            return _lastPlayerInput == eBossStageInput.MOVE_LEFT_ONE_STEP ||
                   _lastPlayerInput == eBossStageInput.MOVE_LEFT_TWO_STEP;
        }

        private bool IsLastSwipeRight()
        {
            return _lastPlayerInput == eBossStageInput.MOVE_RIGHT_ONE_STEP ||
                   _lastPlayerInput == eBossStageInput.MOVE_RIGHT_TWO_STEP;
        }

        protected override void OnSwipeLeft(LeanFinger finger)
		{
            // While the pause menu window is open, the swipe is ignored before the base class sees
            // it.
            if (UIPauseMenu.Instance != null && UIPauseMenu.Instance.win_PauseMenu.activeSelf)
            {
                return;
            }

            base.OnSwipeLeft(finger);

			if (!IsAbleToMove())
				return;

            // Moves at once, bypassing _playerInput, so the snap lockout does not apply to swipes
            // or sticks.
            _bossFightExtCtrl.MoveLeft();
		}

		protected override void OnSwipeRight(LeanFinger finger)
		{
            if (UIPauseMenu.Instance != null && UIPauseMenu.Instance.win_PauseMenu.activeSelf)
            {
                return;
            }

            base.OnSwipeRight(finger);

			if (!IsAbleToMove())
				return;

            _bossFightExtCtrl.MoveRight();
		}

        private void DoGetBossRegularHitHandler(float damage)
        {
            // Hits after the game ends or during invincibility are ignored entirely.
            if (PrototypePhase4Manager.Instance.IsGameEnd || PlayerCtrlPhase4.Instance.IsInvincible)
                return;

            HPCtrl hpCtrl = _bossFightExtCtrl.GetComponent<HPCtrl>();

            hpCtrl.ReduceHP(damage, 0f);

            // The hurt animation plays only if Pim survives. GenericType 0 is set on the same
            // frame as the trigger.
            if(hpCtrl.NowHP > 0f)
            {
                _bossFightExtCtrl.Animator.SetTrigger(HashIDs.DoGetHitNow);
                _bossFightExtCtrl.Animator.SetInteger(HashIDs.GenericType, 0);
            }

            // Invincibility is granted even when HP reaches zero. Any further regular hit within
            // the configured window then returns at the top of this handler.
            PlayerCtrlPhase4.Instance.EnableInvincible(
                HamsterdamParameter.Instance.UsingParam.Boss1Parameter.PimmGetHitInvincibilityTime);
        }
        
        private void DoGetHitHandler(EnemyCtrlPhase4 enemy, ePimmGetHitType type)
        {
            // For the two first-boss hit types, the boss attack status is always cleared, and then
            // an invincible Pim skips the beat-up state.
            if (type == ePimmGetHitType.GET_HIT_BY_FIST_1ST_BOSS
                 || type == ePimmGetHitType.GET_HIT_BY_BOMB_1ST_BOSS)
            {
                BossFightManager.Get().CleanPlaneBossAttackStatus();
                if(PlayerCtrlPhase4.Instance.IsInvincible == true)
                    return;
            }
            
            // All other hit types go to beat-up regardless of invincibility.
            _bossFightExtCtrl.EnterBossFightBeatUp();
        }
	}
}
