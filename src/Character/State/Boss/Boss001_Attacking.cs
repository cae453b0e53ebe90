/*
 * Attack state of the first boss. Wind-up is blocked on entry and reopened by either attack
 * animation event. The hit frame marks the plane of the current attack as holding the boss hand
 * and damages the player if the player stands on an attacked plane. Bomb hits and leaving the
 * state both put that plane back to DEFAULT. The attack type comes from the animator's GenericType
 * integer.
 */
using UnityEngine;
using Ellerel.Character.CustomStructure;

namespace Character.State.Boss
{
    public class Boss001_Attacking : BaseStateOfBoss001
    {
        private PlayerCtrlBossFightExt _playerCtrlExt;

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
            
            // Stays false until RegularAttackHitPim or RegularAttackEnd fires.
            _controller.IsAbleToRegularWindUp = false;

            _playerCtrlExt = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlBossFightExt>();
            _controller.DoGetHitByBombEvent += DoGetHitByBombEventHandler;
            
            _controller.RegularAttackEnd_AnimEvent += RegularAttackEnd_AnimHandler;
            _controller.RegularAttackHitPim_AnimEvent += RegularAttackHitPim_AnimHandler;
        }

        internal override void OnExit()
        {
            base.OnExit();
            
            // Resetting the plane here clears the plane status when the state is left mid-attack;
            // the manager is null-checked because it may be absent at this point.
            int animAttackType = _controller.Animator.GetInteger(HashIDs.GenericType);
            eBoss001AttackType attackType = animAttackType.ParseEnum<eBoss001AttackType>();
            if (BossFightManager.Get() != null)
            {
                BossFightManager.Get().SetPlaneStatus(attackType, eBossFightPlaneStatus.DEFAULT);
            }
            
            _playerCtrlExt = null;
            
            _controller.DoGetHitByBombEvent -= DoGetHitByBombEventHandler;

            _controller.RegularAttackEnd_AnimEvent -= RegularAttackEnd_AnimHandler;
            _controller.RegularAttackHitPim_AnimEvent -= RegularAttackHitPim_AnimHandler;
        }
        
        private void DoGetHitByBombEventHandler(ColorTwoValueAtttribute citizenColorPreset)
        {
            _controller.AddHitByBombProcess();

            // The attack type is read before the hit reaction below overwrites GenericType.
            int animAttackType = _controller.Animator.GetInteger(HashIDs.GenericType);
            eBoss001AttackType attackType = animAttackType.ParseEnum<eBoss001AttackType>();

            // With fewer than three recorded bomb hits, hit reaction 0 plays. From the third on,
            // bomb throwing is disabled and reaction 1 plays.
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
            // The running hit count and the bomb's colour preset decide which attached citizens
            // are opened.
            _controller.OpenAttachedCitizens(_controller.GetHitByBomb, citizenColorPreset);
            
            BossFightManager.Get().SetPlaneStatus(attackType, eBossFightPlaneStatus.DEFAULT);
        }
        
        private void RegularAttackHitPim_AnimHandler(AnimationEvent e)
        {
            // The hit frame also reopens wind-up, so the next attack can start before the end
            // event.
            _controller.IsAbleToRegularWindUp = true;

            BossFightObjects.Get().DeactivateAllEffectPlane();

            int animAttackType = _controller.Animator.GetInteger(HashIDs.GenericType);
            eBoss001AttackType attackType = animAttackType.ParseEnum<eBoss001AttackType>();
            
            BossFightManager.Get().SetPlaneStatus(attackType, eBossFightPlaneStatus.HAS_BOSS_HAND);
            
            // Damage applies only when the player's current location index is an attacked plane.
            // The boss-attack status is then cleared.
            if (BossFightManager.Get().IsPlaneAttacked(_playerCtrlExt.CurrentLocIndex))
            {
                _playerCtrlExt.DoGetBossRegularHit(HamsterdamParameter.Instance.UsingParam.Boss1Parameter.AttackDamage);
                PlayerCtrlPhase4.Instance.GetHit(null, ePimmGetHitType.GET_HIT_BY_FIST_1ST_BOSS);
                BossFightManager.Get().CleanPlaneBossAttackStatus();
            }
        }

        private void RegularAttackEnd_AnimHandler(AnimationEvent e)
        {
            _controller.IsAbleToRegularWindUp = true;
        }
    }
}
