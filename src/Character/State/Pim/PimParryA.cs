/*
 * Derives from Idle, so Idle's input handling applies here, while Idle's held-input replay skips
 * this state. It adds battle camera panning, and slow motion whenever at least one bomb is being
 * thrown. Exit ends both and switches telegraph registration back on.
 */
using UnityEngine;
using Ellerel.Utility;

namespace Character.State.Pim
{
	public class PimParryA : Idle
	{
        private object _slowMotionObjectId = new object();
        /*
         * Entering state functions.
         */
		internal override void OnEnter( BaseStateMachine sm )
		{	
			base.OnEnter(sm);

            CameraPanningInBattle.Get().EnterBattleProcess();
		}

        /*
        * Post-entering state functions.
        */
        internal override void OnPostEnter()
        {
            base.OnPostEnter();

            if( PrototypePhase4Manager.Instance.GetThrowingBombCounts() > 0 )
            {
                // Keyed by this instance's object, so OnExit disables only this slow motion.
                PrototypePhase4Manager.Instance.EnableCustomSlowMotion( _slowMotionObjectId, 0.5f, 1.5f, 0.5f );
            }
            
        }

        /*
         * Exiting state functions.
         */
		internal override void OnExit()
		{	
			base.OnExit();
            PrototypePhase4Manager.Instance.DisableSlowMotion( _slowMotionObjectId );
            CameraPanningInBattle.Get().ExitBattleProcess();
            UITelegraph.EnableRegister();
		}	
	}
}
