/*
 * Pauses the Boss001 regular wind-up when this state is entered and resumes it when the state is
 * left. Both steps are skipped if the boss is in its pre-beat-up or beat-up state, is in fury
 * mode, or has been hit by a bomb three or more times. The same checks are run again on exit
 * against the boss's state at that moment. A self-rescheduling blink routine toggles the costume
 * meshes with a delay that grows on each toggle.
 */
using System;
using UnityEngine;
using Character.State.Boss;

namespace Character.State.Pim.BossFight
{
    public class BossFightBeatUp : BaseBossFightStateOfPim
    {
        /// <summary>
        /// DoBlink stops rescheduling once the counter passes this value. Counting from zero, the
        /// counter reaches 21 on the 21st toggle, so the routine toggles 21 times.
        /// </summary>
        private static readonly Int32 BLINKING_TIMES = 20;
        /// <summary>
        /// Each toggle multiplies the delay by this factor. From 0.03 s, the first scheduled gap is
        /// about 0.0345 s and the next about 0.0397 s.
        /// </summary>
        private static readonly Single GROW_FACTOR = 1.15f;

        private Int32 _accuBlinkingTime = 0;
        private Single _accuBlinkingDelayTime = 0.03f;

        public BossFightBeatUp() { }

        #region Unity && Event Methods
        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);

            // Get() can return null; without a boss controller, entry does nothing extra.
            if (Boss001Ctrl.Get() != null)
            {
                // The wind-up is only paused when the boss is in neither its pre-beat-up nor its
                // beat-up state.
                if (!Boss001Ctrl.Get().IsInState<Boss001_PreBeatUp>() && !Boss001Ctrl.Get().IsInState<Boss001_BeatUp>())
                {
                    if (!Boss001Ctrl.Get().IsInFuryMode && Boss001Ctrl.Get().GetHitByBomb < 3)
                    {
                        Boss001Ctrl.Get().IsAbleToRegularWindUp = false;
                        // A pending DoNext is cleared first, so it cannot advance the boss past
                        // the forced idle.
                        Boss001Ctrl.Get().Animator.ResetTrigger(HashIDs.DoNext);
                        Boss001Ctrl.Get().Animator.SetTrigger(HashIDs.DoIdle);
                        Boss001Ctrl.Get().Animator.SetInteger(HashIDs.GenericType, 1);

                        // Effect planes are switched off together with the wind-up pause.
                        BossFightObjects.Get().DeactivateAllEffectPlane();
                    }
                }
            }
        }

        internal override void OnExit()
        {
            base.OnExit();

            if (Boss001Ctrl.Get() != null)
            {
                if (!Boss001Ctrl.Get().IsInState<Boss001_PreBeatUp>() && !Boss001Ctrl.Get().IsInState<Boss001_BeatUp>())
                {
                    if (!Boss001Ctrl.Get().IsInFuryMode && Boss001Ctrl.Get().GetHitByBomb < 3)
                    {
                        Boss001Ctrl.Get().IsAbleToRegularWindUp = true;
                        // DoNext is set only when it is not already pending.
                        if (!Boss001Ctrl.Get().Animator.GetBool(HashIDs.DoNext))
                        {
                            Boss001Ctrl.Get().Animator.SetTrigger(HashIDs.DoNext);
                        }
                    }
                }
            }
        }
        #endregion

        #region DoBlink
        private void ShowMeshes()
        {
            // Activates the costume and then enables the GameObject of every mesh; HideMeshes is
            // the exact reverse.
            _controller.CostumeCtrl.GetCurrentCostume().Actiavte();
            _controller.CostumeCtrl.GetCurrentCostume().GetMeshes(eBitCostumePart.ALL).ForEach(mesh => mesh.gameObject.SetActive(true));
        }

        private void HideMeshes()
        {
            _controller.CostumeCtrl.GetCurrentCostume().Deactivate();
            _controller.CostumeCtrl.GetCurrentCostume().GetMeshes(eBitCostumePart.ALL).ForEach(mesh => mesh.gameObject.SetActive(false));
        }

        private void DoBlink()
        {
            // The costume's activation state picks the toggle direction, so consecutive calls
            // alternate between visible and hidden.
            if (_controller.CostumeCtrl.GetCurrentCostume().IsActivated())
            {
                HideMeshes();
            }
            else
            {
                ShowMeshes();
            }

            _accuBlinkingTime++;
            _accuBlinkingDelayTime = _accuBlinkingDelayTime * GROW_FACTOR;

            if (_accuBlinkingTime > BLINKING_TIMES)
            {
                return;
            }

            // The next toggle is queued with the enlarged delay, which makes the blinking
            // gradually slow down.
            this.SetDelayCall(_accuBlinkingDelayTime, DoBlink);
        }
        #endregion
    }
}
