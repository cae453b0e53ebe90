/*
 * Runs as one of Pim's states. Entering hides the drag-execution button and connects touch,
 * gamepad-charge and motion-charge input to handlers, and exiting removes each of those handlers
 * and shows the button again. A right swipe plays a dodge on both the camera and Pim's animator.
 * The dodge happens only when projectile dodging is allowed and Pim is within 13 units of locator
 * A. Gamepad charge start and end go through the same press and release handlers a finger uses,
 * with a null finger.
 */
using Ellerel.CustomCamera;
using UnityEngine;

namespace Character.State.Pim
{
    public class PimParryB_Retreat : BaseStateOfPim
    {
        public PimParryB_Retreat() { }

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);

            UIExecution.Instance.DisableDragExecuBtn();

            // Every subscription here has a matching removal in OnExit. Adding one without the
            // other leaves a handler firing after the state ends, or running twice on re-entry.
            Lean.LeanTouch.OnFingerSwipeRight += OnSwipeRight;
            Lean.LeanTouch.OnFingerDown += OnPressStart;
            Lean.LeanTouch.OnFingerUp += OnPressUp;
            GamepadController.OnChargingStartEvent += ControllerChargingStart;
            GamepadController.OnChargingEndEvent += ControllerChargingEnd;
            GamepadController.OnMotionChargingStartEvent += MotionChargingStartHandler;
            GamepadController.OnMotionChargingEndEvent += MotionChargingEndHandler;
            GamepadController.MotionTriggerChargeAttackEvent += MotionTriggerChargeAttack;
            MotionChargeController.Get().MotionChargingProgressEvent += MotionChargingProgressHandler;

			// When the blocking-test flag is set, input already held at entry is replayed, because
			// the down events above fire only for new presses. A single finger outside the GUI
			// counts as a press. A held gamepad charge button wins over motion charging, and
			// motion charging also needs motion input enabled.
			if (SceneMenuMgr.Instance.TestBlockingState) {
				if (Lean.LeanTouch.Fingers.Count == 1 && !Lean.LeanTouch.GuiInUse)
				{
					OnPressStart(Lean.LeanTouch.Fingers[0]);
				}

				if (GamepadController.Get().GetInputController() != null && GamepadController.Get().GetInputController().HoldingChargeButton)
				{
					ControllerChargingStart();
				}
				else if (GamepadController.Get().GetInputController() != null && GamepadController.Get().GetInputController().MotionCharging && MotionController.Get().isMotionEnable())
				{
					MotionChargingStartHandler();
				}
			}
 		}

        internal override void OnExit()
        {
            base.OnExit();

            UIExecution.Instance.EnableDragExecuBtn();

            Lean.LeanTouch.OnFingerSwipeRight -= OnSwipeRight;
            Lean.LeanTouch.OnFingerDown -= OnPressStart;
            Lean.LeanTouch.OnFingerUp -= OnPressUp;
            GamepadController.OnChargingStartEvent -= ControllerChargingStart;
            GamepadController.OnChargingEndEvent -= ControllerChargingEnd;
            GamepadController.OnMotionChargingStartEvent -= MotionChargingStartHandler;
            GamepadController.OnMotionChargingEndEvent -= MotionChargingEndHandler;
            GamepadController.MotionTriggerChargeAttackEvent -= MotionTriggerChargeAttack;
			MotionChargeController.Get().MotionChargingProgressEvent -= MotionChargingProgressHandler;
		}

        private void OnSwipeRight(Lean.LeanFinger finger)
        {
            // Returns without triggering anything when dodging is not allowed or Pim is more than
            // 13 units from locator A.
            if(!_controller.IsAbleToDodgeProjectile) {
                return;
            }

            Transform locatorA = LocatorManager.Get().GetLocator(eLocatorType.POSITION_A);
            float distance = Vector3.Distance(locatorA.position, _controller.AM.transform.position);

            if (distance > 13f) {
                return;
            }

            // The camera and Pim get the same GenericType 0 and DoDodge trigger, so the animation
            // camera plays the dodge alongside the character.
            CameraCtrl.Get().SetAnimationCamera(0f, null);
            CameraCtrl.Get().Animator.SetInteger(HashIDs.GenericType, 0);
            CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoDodge);

            _controller.AM.SetInteger(HashIDs.GenericType, 0);
            _controller.AM.SetTrigger(HashIDs.DoDodge);
        }

        private void ControllerChargingStart()
        {
            // A gamepad press has no finger, so null is passed to the shared press handler.
            OnPressStart(null);
        }

        private void ControllerChargingEnd()
        {
            OnPressUp(null);
        }
    }
}
