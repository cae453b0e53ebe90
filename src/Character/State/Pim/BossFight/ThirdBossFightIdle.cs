/*
 * Idle state for Pim in the third boss fight. It handles touch and both gamepad sticks between
 * OnEnter and OnExit. Each direction first passes the pause menu and LockInput guards. Vertical
 * moves also need EnableMoveVertical. A matching cage click, when it succeeds, takes the place of
 * the move. Regular boss hits reduce HP, and death hands off to the extension controller and the
 * boss music.
 */
using UnityEngine;

namespace Character.State.Pim.BossFight
{
    public class ThirdBossFightIdle : BaseThirdBossFightStateOfPim
    {
        public ThirdBossFightIdle()
        {

        }

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);

            // The extension controller is fetched on every entry, and every handler below uses it.
            _3rdBossFightExtCtrl = _controller.GetComponent<PlayerCtrl3rdBossFightExt>();

            Lean.LeanTouch.OnFingerDown += OnFingerDown;
            Lean.LeanTouch.OnDrag += OnDrag;
            Lean.LeanTouch.OnFingerTap += OnFingerTap;

            GamepadController.OnLeftStickUpEvent += OnSwipeUp;
            GamepadController.OnLeftStickDownEvent += OnSwipeDown;
            GamepadController.OnLeftStickLeftEvent += OnSwipeLeft;
            GamepadController.OnLeftStickRightEvent += OnSwipeRight;

            // The right stick drives the same handlers as the left, giving two ways to swipe.
            GamepadController.OnRightStickUpEvent += OnSwipeUp;
            GamepadController.OnRightStickDownEvent += OnSwipeDown;
            GamepadController.OnRightStickLeftEvent += OnSwipeLeft;
            GamepadController.OnRightStickRightEvent += OnSwipeRight;

            // Removed in OnExit to match. Leaving it attached would let hits reduce HP after this
            // state ends.
            _3rdBossFightExtCtrl.DoGetBossRegularHitEvent += DoGetBossRegularHitHandler;
        }
        
        internal override void OnPostEnter()
        {
            base.OnPostEnter();
        }

        internal override void OnExit()
        {
            base.OnExit();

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

            if (!IsAbleToMove())
                return;

            // With vertical movement disabled, up and down swipes do nothing, not even a cage
            // click.
            if (!_3rdBossFightExtCtrl.EnableMoveVertical)
                return;

            // A successful cage click ends the swipe here, so one input never does both things.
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

            // Horizontal swipes have no EnableMoveVertical guard and always try the left cage
            // first.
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
        /// Input is allowed whenever LockInput is false.
        /// </summary>
        protected override bool IsAbleToMove()
        {
            return !_3rdBossFightExtCtrl.LockInput;
        }

        protected override void DoPimmDie()
        {
            base.DoPimmDie();

            _3rdBossFightExtCtrl.DoDeadHandler();

            // After the extension controller's death handling, the boss music parameter
            // "Boss_Stage_Section" is set to 5.
            FMODAudioManager.Get().SetParameterOnMainBossMusic("Boss_Stage_Section", 5f);
        }
        
        /// <summary>
        /// HP drops on every regular hit, and the hurt trigger fires only if HP remains above zero.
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
