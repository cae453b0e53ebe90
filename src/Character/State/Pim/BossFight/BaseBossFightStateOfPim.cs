/*
 * Base player state for the boss fight. It turns a drag into a single four-way swipe for
 * subclasses to handle. It also handles the player's death: it ends the game, stops the boss and
 * switches the boss music section. Movement and attacks are allowed or blocked based on the active
 * boss controller. OnEnter looks up the PlayerCtrlBossFightExt component, and DoPimmDie and
 * IsAbleToMove use it, so neither may run before OnEnter.
 */
using Character.State.Boss;
using UnityEngine;

namespace Character.State.Pim.BossFight
{
    public class BaseBossFightStateOfPim : BaseStateOfPim
    {
        /// <summary>
        /// Looked up on every OnEnter; it stays null until the first enter.
        /// </summary>
        protected PlayerCtrlBossFightExt _bossFightExtCtrl = null;

        /// <summary>
        /// The total drag length, in the same units as the drag deltas, that must build up before a
        /// swipe is recognised.
        /// </summary>
        private static float DRAG_INPUT_RANGE = 25f;
        /// <summary>
        /// Set by a finger going down and cleared after one swipe fires or on a tap, so each press
        /// gives at most one swipe.
        /// </summary>
        private bool _enableDragInput = false;
        /// <summary>
        /// Sum of the drag deltas since the finger went down; it is reset on down and on tap.
        /// </summary>
        private Vector2 _accuDragVector = Vector2.zero;

        public BaseBossFightStateOfPim() : base()
        {

        }

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
            _bossFightExtCtrl = _controller.GetComponent<PlayerCtrlBossFightExt>();
        }

        internal override void OnExit()
        {
            base.OnExit();
        }

        protected virtual void OnFingerDown(Lean.LeanFinger finger)
        {
            _accuDragVector = Vector2.zero;
            _enableDragInput = true;
        }

        protected virtual void OnFingerTap(Lean.LeanFinger finger)
        {
            _accuDragVector = Vector2.zero;
            _enableDragInput = false;
        }

        protected virtual void OnDrag(Vector2 deltaPosion)
        {
            // Drags that arrive before a finger-down, or after this press already swiped, are
            // ignored.
            if(!_enableDragInput)
            {
                return;
            }

            _accuDragVector = _accuDragVector + deltaPosion;
            // Short drags keep adding up, so a slow drag still swipes once its total length
            // reaches the range.
            if(_accuDragVector.magnitude < DRAG_INPUT_RANGE)
            {
                return;
            }


            float signedAngle = Vector2.Angle(new Vector2(0, 1), _accuDragVector);
            // Vector2.Angle gives an unsigned 0 to 180 from up, and the sign of the cross
            // product's z turns it into a clockwise 0 to 360 angle. For example, a drag of (30,0)
            // has z = -30 and stays at 90 (right), while (-30,0) has z = 30 and becomes 270
            // (left).
            signedAngle = Vector3.Cross(new Vector2(0, 1), _accuDragVector).z > 0 ? 360 - signedAngle : signedAngle;

            // The checks run in order, so a drag exactly on a boundary such as 45 or 135 goes to
            // the earlier branch.
            if (signedAngle >= 315 || signedAngle <= 45)
            {
                OnSwipeUp(null);
            }
            else if (signedAngle >= 45 && signedAngle <= 135)
            {
                OnSwipeRight(null);
            }
            else if (signedAngle >= 135 && signedAngle <= 225)
            {
                OnSwipeDown(null);
            }
            else if (signedAngle >= 225 && signedAngle <= 315)
            {
                OnSwipeLeft(null);
            }

            // Disarms the drag so that continued movement in the same press does not fire again.
            _enableDragInput = false;
        }

        /// <summary>
        /// These parameterless overloads pass a null finger, so overrides of the finger overloads
        /// must accept null.
        /// </summary>
        protected void OnSwipeUp()
        {
            OnSwipeUp(null);
        }


        protected void OnSwipeRight()
        {
            OnSwipeRight(null);
        }

        protected void OnSwipeDown()
        {
            OnSwipeDown(null);
        }

        protected void OnSwipeLeft()
        {
            OnSwipeLeft(null);
        }

        protected virtual void OnSwipeUp(Lean.LeanFinger finger)
        {

        }

        protected virtual void OnSwipeRight(Lean.LeanFinger finger)
        {

        }

        protected virtual void OnSwipeDown(Lean.LeanFinger finger)
        {

        }

        protected virtual void OnSwipeLeft(Lean.LeanFinger finger)
        {

        }

        /// <summary>
        /// Marks the game as ended, puts the player into the dummy state and plays the KO
        /// animation. It then stops the boss attacks and bombs, and sets the music section.
        /// </summary>
        protected override void DoPimmDie()
        {
            PrototypePhase4Manager.Instance.IsGameEnd = true;
            PrototypePhase4Manager.Instance.CallGameEndEvent();
            PlayerCtrlPhase4.Instance.StopPlayerIdleTimer();
            _bossFightExtCtrl.EnterDummyState();
            // Pending reset and hit triggers are cleared so they cannot interrupt the KO trigger
            // set next.
            _bossFightExtCtrl.Animator.ResetTrigger(HashIDs.Reset);
            _bossFightExtCtrl.Animator.ResetTrigger(HashIDs.DoGetHitNow);
            _bossFightExtCtrl.Animator.SetTrigger("DoBeKO");

            BossFightManager.Get().StopBoss001Attacking();
            BossFightManager.Get().StopBoss001ThrowingBomb();

            // A missing Boss001 counts as not being in fury mode, so it gets section 5; fury mode
            // gets section 7.
            if (Boss001Ctrl.Get() == null || !Boss001Ctrl.Get().IsInFuryMode)
            {
                FMODAudioManager.Get().SetParameterOnMainBossMusic("Boss_Stage_Section", 5f);
            }
            else
            {
                FMODAudioManager.Get().SetParameterOnMainBossMusic("Boss_Stage_Section", 7f);
            }
        }

        /// <summary>
        /// A Boss001 in its BeatUp state blocks movement. Otherwise the answer comes from the
        /// extension controller's flag, and the Boss003 branch adds no extra condition.
        /// </summary>
        protected bool IsAbleToMove()
        {
            if (Boss001Ctrl.Get() != null)
            {
                if (Boss001Ctrl.Get().IsInState<Boss001_BeatUp>())
                {
                    return false;
                }
            }
            else if (Boss003Ctrl.Get() != null)
            {
            }

            return _bossFightExtCtrl.IsAbleToMove;
        }

        /// <summary>
        /// Boss003 being present always blocks attacks here. Boss001 blocks them when it cannot
        /// take a regular attack, and with neither boss present attacks are allowed.
        /// </summary>
        protected virtual bool IsAbleToAttack()
        {
            if (Boss001Ctrl.Get() != null)
            {
                if (!Boss001Ctrl.Get().IsAbleToBeRegularAttack)
                {
                    return false;
                }
            }
            else if (Boss003Ctrl.Get() != null)
            {
                return false;
            }

            return true;
        }
    }


}
