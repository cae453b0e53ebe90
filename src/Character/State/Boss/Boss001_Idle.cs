/*
 * Idle state of the first boss. Wind-up is allowed, and the player's animator gets Reset while the
 * player still has HP. Bomb hits are handled as in the attack state: the same hit-count thresholds
 * pick the reaction and open citizens. Here, though, the boss-attack status of every plane is
 * cleared rather than one plane being reset by attack type.
 */
using UnityEngine.Profiling;

using Character.State.Pim.BossFight;
using Ellerel.Character.CustomStructure;

namespace Character.State.Boss
{
    public class Boss001_Idle : BaseStateOfBoss001
    {
        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);

            _controller.IsAbleToRegularWindUp = true;
            
            // Once the player's HP reaches zero, the Reset trigger is skipped and the player's
            // current animation is left alone.
            if (PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP > 0)
            {
                PlayerCtrlPhase4.Instance.AM.SetTrigger(HashIDs.Reset);
            }

            _controller.DoGetHitByBombEvent += DoGetHitByBombEventHandler;
        }

        internal override void OnExit()
        {
            base.OnExit();
            _controller.DoGetHitByBombEvent -= DoGetHitByBombEventHandler;
        }

        private void DoGetHitByBombEventHandler(ColorTwoValueAtttribute citizenColorPreset)
        {
            _controller.AddHitByBombProcess();
            // A count below three picks reaction 0; the third and later hits disable bomb throwing
            // and pick reaction 1.
            if (_controller.GetHitByBomb < 3)
            {
                _controller.Animator.SetInteger(HashIDs.GenericType, 0);
            }
            else
            {
                BossFightObjects.Get().DisableThrowBehaviour();
                _controller.Animator.SetInteger(HashIDs.GenericType, 1);
            }
            _controller.Animator.SetTrigger(HashIDs.DoGetHitNow);
            _controller.OpenAttachedCitizens(_controller.GetHitByBomb, citizenColorPreset);
            
            BossFightManager.Get().CleanPlaneBossAttackStatus();
        }
    }
}
