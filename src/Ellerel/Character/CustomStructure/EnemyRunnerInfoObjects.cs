/*
 * Serializable groups of inspector-assigned references for a runner enemy: the wind-up and attack
 * trigger colliders, and the attack point transform. Each is exposed through a read-only property.
 */
using System;
using UnityEngine;

namespace Ellerel.Character.CustomStructure
{
    /// <summary>
    /// Serializable so Unity can store it as a nested field of RunnerEnemyInfoObjects.
    /// </summary>
    [Serializable]
    public class RunnerEnemyTriggerInfos
    {
        [SerializeField] private Collider _windUpTrigger;
        
        [SerializeField] private Collider _attackTrigger;
        
        #region Getter Methods
        
        public Collider WindUpTrigger
        {
            get { return _windUpTrigger; }
        }

        public Collider AttackTrigger
        {
            get { return _attackTrigger; }
        }
        
        #endregion
    }
    
    /// <summary>
    /// Serializable for the same reason; it carries only the attack point.
    /// </summary>
    [Serializable]
    public class RunnerEnemyTransformInfos
    {
        [SerializeField] private Transform _attackPoint;
        
        #region Getter Methods
        
        public Transform AttackPoint
        {
            get { return _attackPoint; }
        }
        
        #endregion
    }
}
