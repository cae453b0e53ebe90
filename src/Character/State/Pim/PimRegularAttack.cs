
/*
 * Behaves exactly like Idle and adds nothing on entering or leaving.
 */
namespace Character.State.Pim
{
    public class PimRegularAttack : Idle
    {
        public PimRegularAttack()
        {
        }


        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
        }


        internal override void OnExit()
        {
            base.OnExit();
        }
    }
}
