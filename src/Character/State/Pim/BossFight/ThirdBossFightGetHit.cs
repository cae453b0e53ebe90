/*
 * Hurt state for Pim in the third boss fight. On entry it grants invincibility for the duration
 * the extension controller supplies, starts the hurt blink, and, unless the boss is attacking or
 * in fury mode, sends the boss back to idle. On exit it stops the blink and, under the same
 * conditions, fires the boss's DoNext trigger if it is not already set. While hurt, Pim can still
 * move, with both sticks mapped to swipes. Regular boss hits cost HP without the invincibility
 * check used in the first boss fight.
 */
using UnityEngine;

namespace Character.State.Pim.BossFight
{
    public class ThirdBossFightGetHit : BaseThirdBossFightStateOfPim
    {
        public ThirdBossFightGetHit()
        {

        }

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);

            // The extension controller is fetched before anything in this method uses it, and
            // OnExit and every input handler depend on it.
            _3rdBossFightExtCtrl = _controller.GetComponent<PlayerCtrl3rdBossFightExt>();
            PlayerCtrlPhase4.Instance.EnableInvincible(_3rdBossFightExtCtrl.GetHurtInvincibleDuration());
            _3rdBossFightExtCtrl.StartHurtBlink();

            // A null boss skips the whole block. Attacking and fury mode both leave the boss
            // animator untouched.
            if(Boss003Ctrl.Get() != null     &&
                !Boss003Ctrl.Get().IsInState<Boss.Boss003_Attacking>() &&
                !ThirdBossFightManager.Get().IsFuryMode)
            {
                // DoNext is reset first so a pending DoNext cannot override the switch to idle.
                Boss003Ctrl.Get().Animator.ResetTrigger(HashIDs.DoNext);
                Boss003Ctrl.Get().Animator.SetTrigger(HashIDs.DoIdle);
                Boss003Ctrl.Get().Animator.SetInteger(HashIDs.GenericType, 1);
            }

			Lean.LeanTouch.OnFingerDown += OnFingerDown;
			Lean.LeanTouch.OnDrag += OnDrag;
			Lean.LeanTouch.OnFingerTap += OnFingerTap;

			// Left and right sticks call the same four handlers, so either stick can move Pim.
			GamepadController.OnLeftStickUpEvent += OnSwipeUp;
			GamepadController.OnLeftStickDownEvent += OnSwipeDown;
			GamepadController.OnLeftStickLeftEvent += OnSwipeLeft;
			GamepadController.OnLeftStickRightEvent += OnSwipeRight;

			GamepadController.OnRightStickUpEvent += OnSwipeUp;
			GamepadController.OnRightStickDownEvent += OnSwipeDown;
			GamepadController.OnRightStickLeftEvent += OnSwipeLeft;
			GamepadController.OnRightStickRightEvent += OnSwipeRight;

            _3rdBossFightExtCtrl.DoGetBossRegularHitEvent += DoGetBossRegularHitHandler;
        }
        
        internal override void OnExit()
        {
            base.OnExit();
            
            _3rdBossFightExtCtrl.StopHurtBlink();

            // The extra GetBool check keeps DoNext from being set again while it is still pending.
            if (Boss003Ctrl.Get() != null &&
                !Boss003Ctrl.Get().IsInState<Boss.Boss003_Attacking>() &&
                !ThirdBossFightManager.Get().IsFuryMode &&
                !Boss003Ctrl.Get().Animator.GetBool(HashIDs.DoNext))
            {
                Boss003Ctrl.Get().Animator.SetTrigger(HashIDs.DoNext);
            }

			Lean.LeanTouch.OnFingerDown -= OnFingerDown;
			Lean.LeanTouch.OnDrag -= OnDrag;
			Lean.LeanTouch.OnFingerTap -= OnFingerTap;

			GamepadController.OnLeftStickUpEvent -= OnSwipeUp;
			GamepadController.OnLeftStickDownEvent -= OnSwipeDown;
			GamepadController.OnLeftStickLeftEvent -= OnSwipeLeft;
			GamepadController.OnLeftStickRightEvent -= OnSwipeRight;

			GamepadController.OnRightStickUpEvent -= OnSwipeUp;
			GamepadController.OnRightStickDownEvent -= OnSwipeDown;
			GamepadController.OnRightStickLeftEvent -= OnSwipeLeft;
			GamepadController.OnRightStickRightEvent -= OnSwipeRight;

            _3rdBossFightExtCtrl.DoGetBossRegularHitEvent -= DoGetBossRegularHitHandler;
        }
                

        protected override void OnSwipeUp(Lean.LeanFinger finger)
		{
            if (UIPauseMenu.Instance != null && UIPauseMenu.Instance.win_PauseMenu.activeSelf)
            {
                return;
            }
            base.OnSwipeUp(finger);

			// Move guards run in order: pause menu, then LockInput, then whether vertical movement
			// is enabled.
			if (!IsAbleToMove())
				return;

            if (!_3rdBossFightExtCtrl.EnableMoveVertical)
                return;

            // When TryClickUpCage returns true, it consumes the input and Pim does not move.
            if (_3rdBossFightExtCtrl.TryClickUpCage()) return;

            _3rdBossFightExtCtrl.MoveUp();
		}

		protected override void OnSwipeDown(Lean.LeanFinger finger)
		{
            if (UIPauseMenu.Instance != null && UIPauseMenu.Instance.win_PauseMenu.activeSelf)
            {
                return;
            }
            base.OnSwipeDown(finger);

			if (!IsAbleToMove())
				return;

            if (!_3rdBossFightExtCtrl.EnableMoveVertical)
                return;

            if (_3rdBossFightExtCtrl.TryClickDownCage()) return;

            _3rdBossFightExtCtrl.MoveDown();
        }

		protected override void OnSwipeLeft(Lean.LeanFinger finger)
		{
            if (UIPauseMenu.Instance != null && UIPauseMenu.Instance.win_PauseMenu.activeSelf)
            {
                return;
            }

            base.OnSwipeLeft(finger);

			if (!IsAbleToMove())
				return;

            if (_3rdBossFightExtCtrl.TryClickLeftCage()) return;

            _3rdBossFightExtCtrl.MoveLeft();
        }

		protected override void OnSwipeRight(Lean.LeanFinger finger)
		{
            if (UIPauseMenu.Instance != null && UIPauseMenu.Instance.win_PauseMenu.activeSelf)
            {
                return;
            }

            base.OnSwipeRight(finger);

			if (!IsAbleToMove())
				return;

            if (_3rdBossFightExtCtrl.TryClickRightCage()) return;

            _3rdBossFightExtCtrl.MoveRight();
        }

        /// <summary>
        /// Movement depends only on the extension controller's LockInput flag.
        /// </summary>
        protected override bool IsAbleToMove()
        {
            return !_3rdBossFightExtCtrl.LockInput;
        }

        protected override void DoPimmDie()
        {
            base.DoPimmDie();

            _3rdBossFightExtCtrl.DoDeadHandler();

            // Sets the main boss music parameter "Boss_Stage_Section" to 5 after death handling.
            FMODAudioManager.Get().SetParameterOnMainBossMusic("Boss_Stage_Section", 5f);
        }

        /// <summary>
        /// No game-end or invincibility check is made here, so every regular hit reduces HP. The
        /// hurt trigger fires only while HP stays above zero.
        /// </summary>
        private void DoGetBossRegularHitHandler(float damage)
        {
            HPCtrl hpCtrl = _3rdBossFightExtCtrl.GetComponent<HPCtrl>();

            hpCtrl.ReduceHP(damage, 0f);

            if (hpCtrl.NowHP > 0f)
            {
                _3rdBossFightExtCtrl.Animator.SetTrigger(HashIDs.DoGetHitNow);
            }
        }
    }
}
