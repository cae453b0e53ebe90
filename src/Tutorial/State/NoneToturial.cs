/*
 * A tutorial state with no behaviour of its own: entering, exiting and each update only defer to
 * the BaseState implementations.
 */
using UnityEngine;

namespace Tutorial.State
{
    public class NoneToturial : BaseState
    {
        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
        }

        internal override void OnExit()
        {
            base.OnExit();
        }

        /// <summary>
        /// update loop
        /// </summary>
        public override void Update()
        {
            base.Update();
        }
    }
}
