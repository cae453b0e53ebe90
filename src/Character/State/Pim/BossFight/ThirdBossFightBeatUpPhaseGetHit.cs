/*
 * Get-hit state of the third boss fight's beat-up phase. It only fetches the controller again on
 * enter; OnPostEnter and OnExit just call the base.
 */
namespace Character.State.Pim.BossFight
{
    public class ThirdBossFightBeatUpPhaseGetHit : BaseThirdBossFightStateOfPim
    {
        public ThirdBossFightBeatUpPhaseGetHit() : base()
        {

        }

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
            _3rdBossFightExtCtrl = _controller.GetComponent<PlayerCtrl3rdBossFightExt>();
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
