/*
 * Execution state of the third boss fight's beat-up phase. On enter it resets the character
 * model's rotation and disables the execution button. It also hides the KO resource icon. Each
 * frame it copies the animator's global time scale curve into the enemy time scale.
 */
using UnityEngine;

namespace Character.State.Pim.BossFight
{
    public class ThirdBossFightBeatUpPhaseExecution : BaseThirdBossFightStateOfPim
    {
        /// <summary>
        /// True while the last value pushed to the enemy time scale was not 1.
        /// </summary>
        private bool _isEnemyTimeScalePushed;

        public ThirdBossFightBeatUpPhaseExecution() : base()
        {

        }

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
            _controller.AM.transform.localRotation = Quaternion.identity;
            // The joint is looked up by name, and its reset is skipped when the child does not
            // exist.
            Transform WorldJoint = _controller.AM.transform.Find("Pim_WorldJoint");
            if(WorldJoint != null)
            {
                WorldJoint.localRotation = Quaternion.identity;
            }

            UIExecution.Instance.ExecuBtnOpen(false);
            UIExecution.Instance.DisableDragExecuBtn();

            // The KO resource UI is optional; without it, this step is skipped.
            if(UIKOResource.Instance != null)
            {
                UIKOResource.Instance.MaxResourceValue = int.MaxValue;
                UIKOResource.Instance.grp_KOIcon.SetActive(false);
            }
        }

        internal override void OnExit()
        {
            base.OnExit();
        }

        public override void Update()
        {
            base.Update();

            // The animation curve drives enemy slow motion. The value 1 is pushed only once the
            // curve returns to it from another scale.
            float timeScale = _3rdBossFightExtCtrl.Animator.GetFloat(HashIDs.GlobalTimeScaleFactor);
            if(timeScale != 1f || _isEnemyTimeScalePushed)
            {
                Timer.SetEnemyTimeScale(timeScale);
                _isEnemyTimeScalePushed = timeScale != 1f;
            }
        }
    }
}
