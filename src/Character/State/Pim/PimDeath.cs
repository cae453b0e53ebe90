/*
 * Death state of the player. On entry every enemy in the manager's array, and every crowd
 * locator's enemy, is forced to idle with idle type 401, set both as an int and as a float; null
 * entries are skipped. The star spinner under the player rig's Head bone is then switched on if it
 * exists.
 */
using UnityEngine;

namespace Character.State.Pim
{
	public class PimDeath : BaseStateOfPim
	{			
        /*
         * Entering state functions.
         */
		internal override void OnEnter( BaseStateMachine sm )
		{	
			base.OnEnter(sm);  

            foreach( EnemyCtrlPhase4 go in PrototypePhase4Manager.Instance.arrEnemy )
            {
                if( go == null )
                    continue;

                go.AM.SetTrigger( HashIDs.DoIdle );
                go.AM.SetInteger( HashIDs.EnemyIdleType, 401 );
                go.AM.SetFloat( HashIDs.EnemyFloatIdleType, 401f );
            }

			foreach( CrowdEnemyLocator locator in CrowdEnemyManager.Get().CrowdEnemyLocators )
			{
                if( locator.Enemy == null )
                    continue;

				locator.Enemy.AM.SetTrigger( HashIDs.DoIdle );
                locator.Enemy.AM.SetInteger( HashIDs.EnemyIdleType, 401 );
                locator.Enemy.AM.SetFloat( HashIDs.EnemyFloatIdleType, 401f );
			}

            RigDictionary rigDictionary = _controller.AM.GetComponent<RigDictionary>();
            Transform head = rigDictionary.FindRigTransformByName( "Head" );
            // Transform.Find with a plain name searches only direct children of Head. If no child
            // has that name, nothing is shown.
            Transform starSpinner = head.Find( "StarSpinnerOffset" );
            if( starSpinner != null )
                starSpinner.gameObject.SetActive( true );         

		}

        /*
         * Exiting state functions.
         */
        internal override void OnExit()
		{	
			base.OnExit();        
		}
	}
}
