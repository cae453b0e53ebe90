/*
 * Beat-up state of the third boss fight that adds no behaviour beyond the base except fetching the
 * controller again and logging on enter.
 */
using UnityEngine;

namespace Character.State.Pim.BossFight
{
    public class ThirdBossFightBeatUpPhaseBeatUp : BaseThirdBossFightStateOfPim
    {
        public ThirdBossFightBeatUpPhaseBeatUp() : base()
        {

        }

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
            _3rdBossFightExtCtrl = _controller.GetComponent<PlayerCtrl3rdBossFightExt>();
            Debug.Log("HERE");
        }

        internal override void OnPostEnter()
        {
            base.OnPostEnter();
        }

        internal override void OnExit()
        {
            base.OnExit();
        }
    }

}
