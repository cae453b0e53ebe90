/*
 * Lead-in to the first boss's beat-up. It blocks both boss wind-up and player regular attacks, and
 * moves the player into its boss-fight attacking state. It shows the HP bar, clears planes and
 * bomb throwing, plays the BossLaydown camera animation and resets the bomb hit count. Exit hides
 * the bar and returns Resume and GenericType to their defaults, and Boss001_BeatUp shows the bar
 * again on entry.
 */
using UnityEngine;
using Character.State.Pim.BossFight;
using Ellerel.Character.CustomStructure;
using Ellerel.CustomCamera;

namespace Character.State.Boss
{
    public class Boss001_PreBeatUp : BaseStateOfBoss001
    {
        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);

            _controller.IsAbleToRegularWindUp = false;
            _controller.IsAbleToBeRegularAttack = false;
            
            PlayerCtrlBossFightExt playerCtrlExt = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlBossFightExt>();
            playerCtrlExt.EnterBossFightAttacking();

            _controller.UnregisterTimer();
            _controller.GoHpBar.SetActive(true);
            
            BossFightObjects.Get().DeactivateAllEffectPlane();
            BossFightManager.Get().CleanPlaneStatus();
            BossFightManager.Get().StopBoss001ThrowingBomb();

            CameraCtrl.Get().Animator.SetTrigger("BossLaydown");
            // The 0.1 argument is handed to the camera along with switching it to its animation
            // camera.
            CameraCtrl.Get().SetAnimationCamera(0.1f);

            // Reset hit count
            _controller.ResetHitByBombProcess();
        }

        internal override void OnExit()
        {
            base.OnExit();
            _controller.GoHpBar.SetActive(false);
            _controller.Animator.SetBool(HashIDs.Resume, false);
            _controller.Animator.SetInteger(HashIDs.GenericType, 0);
        }
    }
}
