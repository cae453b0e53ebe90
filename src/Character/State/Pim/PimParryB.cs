/*
 * Parry B state. Entry starts battle camera panning and disables the drag-execution button. Exit
 * restores both and switches telegraph registration back on, which DoThrowB turns off.
 */
using UnityEngine;
using Ellerel.Utility;
namespace Character.State.Pim
{
	public class PimParryB : BaseStateOfPim
	{	
        /*
        * Entering state functions.
        */
		internal override void OnEnter( BaseStateMachine sm )
		{	
			base.OnEnter(sm);

            CameraPanningInBattle.Get().EnterBattleProcess();
            UIExecution.Instance.DisableDragExecuBtn();
		}

        /*
         * Exiting state functions.
         */
		internal override void OnExit()
		{	
			base.OnExit();

            CameraPanningInBattle.Get().ExitBattleProcess();
            UIExecution.Instance.EnableDragExecuBtn();
            UITelegraph.EnableRegister();
		}	
	}
}
