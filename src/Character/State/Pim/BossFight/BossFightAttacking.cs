/*
 * Handles a tap attack during the boss fight. After the base pre-check passes, it flags a regular
 * attack on the player's animator and carries the perfect-attack flag forward. It picks the attack
 * type from one of two cycling sequences, depending on whether the player is on the ground. Both
 * cursors restart at the beginning on each entry into the state, and a perfect attack adds a bonus
 * point and shows a hit message.
 */
using System;
using UnityEngine;

using Lean;
using Character.State.Boss;


namespace Character.State.Pim.BossFight
{
    public class BossFightAttacking : BaseBossFightStateOfPim
    {
        /// <summary>
        /// AttackType values used while airborne, taken in order 0 through 5 and then wrapping.
        /// </summary>
        private static int[] REGULAR_ATTACK_SEQUENCE = { 0, 1, 2, 3, 4, 5 };
        /// <summary>
        /// AttackType values used on the ground, alternating 9, 10, 9, 10.
        /// </summary>
        private static int[] INTRO_ATTACK_SEQUENCE = { 9, 10 };

        private Int32 _currentAttackIndex = 0;
        private Int32 _currentIntroAttackIndex = 0;

        public BossFightAttacking() { }

        #region Unity && Event Methods
        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);

            _isAttackLock = false;
            // Reset on entry, so each visit starts both sequences at their first attack.
            _currentAttackIndex = 0;
            _currentIntroAttackIndex = 0;
        }

        internal override void OnPostEnter()
        {
            base.OnPostEnter();
        }

        internal override void OnExit()
        {
            base.OnExit();
        }
        #endregion

        protected override void TryDoAttack(LeanFinger finger)
        {
            if (!PreCheckIsAbleToTapAttack(finger))
            {
                return;
            }
            // Once PerfectAttack is already true on the animator it stays true; otherwise the
            // current timing window decides.
            Boolean isPerfectAttack = _controller.AM.GetBool(HashIDs.PerfectAttack) ?
                                      true : _controller.IsPerfectAttackTiming;


            _controller.AM.SetBool(HashIDs.ToRegularAttack, true);
            _controller.AM.SetBool(HashIDs.PerfectAttack, isPerfectAttack);

            Int32 currentAtkIdx = 0;
            if (_controller.IsTouchedGround())
            {
                currentAtkIdx = INTRO_ATTACK_SEQUENCE[_currentIntroAttackIndex];
                // Wraps at the array length; with two entries the cursor goes 0, 1, 0, 1.
                _currentIntroAttackIndex = _currentIntroAttackIndex + 1 >= INTRO_ATTACK_SEQUENCE.Length ?
                                           0 : _currentIntroAttackIndex + 1;
            }
            else
            {
                currentAtkIdx = REGULAR_ATTACK_SEQUENCE[_currentAttackIndex];
                _currentAttackIndex = _currentAttackIndex + 1 >= REGULAR_ATTACK_SEQUENCE.Length ?
                                      0 : _currentAttackIndex + 1; 
            }


            _controller.AM.SetInteger(HashIDs.AttackType, currentAtkIdx);

            if (isPerfectAttack)
            {
                ChainMgrPhase4.Instance.AddAttackBonusPoint(eAttackPointType.PERFECT_ATK);
                UIHitMessage.Get().ShowText(Ellerel.UI.CustomStructure.eHitMessage.PERFECT, true);
            }
        }
    }
}
