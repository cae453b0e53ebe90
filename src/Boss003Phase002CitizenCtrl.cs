/*
 * Controls one citizen in the boss's phase-2 scene. Initial tints it with a random colour preset.
 * The first Player trigger contact frees it: the rope is hidden, its animator advanced, it leaves
 * the rotating scene and an achievement value is set. TryAddRescueCitizen counts it at most once,
 * and when the scaffold fills it stops attacks and triggers a synced jump after a delay. Break
 * destroys it and clears the no-miss flag if the boss attacked it.
 */
using UnityEngine;
using Ellerel.Manager;
using Ellerel.CustomCamera;
using DG.Tweening;


    public class Boss003Phase002CitizenCtrl : BaseBoss003Phase002CharacterCtrl
    {
        public override void Initial()
        {
            this._isFalling = false;
            this._tweening = HamsterdamExtensions.CreateDummyTween();
            ColorTwoValueAtttribute randomPreset = RandomCitizenColorsDescription.Get().GetRandomPreset();
            if (randomPreset != null)
            {
                this._citizenRenderer.materials.ForEach(delegate (Material m)
                {
                    RandomCitizenColorsDescription.Get().SetCitizenMaterial(m, randomPreset);
                });
            }
        }

        private void OnDestroy()
        {
        }

        public override void  Break()
        {
            // Only a citizen flagged through SetIsAttackByBoss clears the stage's no-miss flag.
            if (this._isAttackByBoss)
            {
                StageDataMgr.Instance.NoMissHamsterInBoss3Phase2 = false;
            }
            Object.Destroy(base.gameObject);
        }

        public void OnTriggerEnter(Collider other)
        {
            if (this._rescued)
            {
                return;
            }
            // Any tag other than "Player" is ignored.
            if (other.tag.CompareTo("Player") != 0)
            {
                return;
            }
            this._rescued = true;
            this._goRope.SetActive(false);
            this._animator.SetTrigger(HashIDs.DoNext);
            RotateSceneManager.Get().RemoveSceneObject(this);
            // Sets the value to 1 on each rescue rather than adding to it.
            AchievementDataMgr.Instance.SetAchievementDataValue("ACHIEVE20", 1);
        }

        public void TryAddRescueCitizen()
        {
            // Guards against counting the same citizen twice.
            if (this._hasRescued)
            {
                return;
            }
            this._hasRescued = true;
            RotateSceneManager.Get().RescueCitizen();
            if (RotateSceneManager.Get().ScaffoldObjectMgr.IsFull())
            {
                RotateSceneManager.Get().StopAttacking();
                CameraCtrl.Get().SetAnimationCamera(0.1f, null);
                CameraCtrl.Get().Animator.SetTrigger("DoPreDetach");
                this.SetDelayCall(1f, delegate ()
                {
                    RotateSceneManager.Get().ScaffoldObjectMgr.DoSyncJump();
                }, 0, false);
            }
        }

        public void CitizenMoveToRope()
        {
            this._goRope.SetActive(false);
            // Swapping the controller makes the animator run the offensive controller from here
            // on.
            this._animator.runtimeAnimatorController = this._offsensiveAnimatorController;
            RotateSceneManager.Get().RemoveSceneObject(this);
            RotateSceneManager.Get().ScaffoldObjectMgr.TryAddCitizen(this);
        }

        public override void SetIsAttackByBoss(bool _isAttack)
        {
            this._isAttackByBoss = _isAttack;
        }

        public Animator Animator
        {
            get
            {
                return this._animator;
            }
        }

        [SerializeField]
        private RuntimeAnimatorController _offsensiveAnimatorController;

        [SerializeField]
        private Renderer _citizenRenderer;

        [SerializeField]
        private GameObject _goRope;

        private bool _isFalling;

        private Tween _tweening;

        private bool _rescued;

        private bool _hasRescued;
    }
