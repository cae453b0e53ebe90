/*
 * Hurt-reaction state of the first boss. Wind-up is blocked, and the player's animator gets Reset
 * if the player is in BossFightBeatUp. All effect planes are deactivated and the planes'
 * boss-attack status is cleared, so an attack cut short by the hurt cannot still hit the player.
 * Exit runs only the base cleanup.
 */
using UnityEngine;
using UnityEngine.Profiling;

using Character.State.Pim.BossFight;
using Ellerel.Character.CustomStructure;
using Ellerel.CustomCamera;

namespace Character.State.Boss
{
    public class Boss001_GetHurt : BaseStateOfBoss001
    {
        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
            
            _controller.IsAbleToRegularWindUp = false;
            
            // Reset Pim's animation
            if (PlayerCtrlPhase4.Instance.IsInState<BossFightBeatUp>())
            {
                PlayerCtrlPhase4.Instance.AM.SetTrigger(HashIDs.Reset);
            }
            
            BossFightObjects.Get().DeactivateAllEffectPlane();
            BossFightManager.Get().CleanPlaneBossAttackStatus();
        }

        internal override void OnExit()
        {
            base.OnExit();            
        }
    }
}
