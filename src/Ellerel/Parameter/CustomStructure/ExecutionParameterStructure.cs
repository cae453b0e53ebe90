using System;
using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    /// <summary>
    /// The structure of Execution resources, including ResetByGetHit boolean and DemandPoints.
    /// </summary>
    [System.Serializable]
    public class ExecutionParameterStructure
    {
        /// <summary>
        /// Will reset resources to 0 after taking damage from Ground-Slesh or other attack
        /// </summary>
        public bool IsResetByGetHit { get => isResetByGetHit; }
        /// <summary>
        /// If execution resources more than or equal this setting, then Pim can execute certain Enemy.
        /// </summary>
        public int ExecutionResourcesThreshold { get => executionResourcesThreshold; }
        /// <summary>
        /// The execution resources added with different <see cref="eExecutionPointType"/> of combos.
        /// </summary>
        public ExecutionPointStructure[] ExecutionPointSetting { get => executionPointSetting; }

        /// <summary>
        /// Reset when Pim. got hit from certain actions.
        /// For example: GroundSlesh.
        /// </summary>
        [SerializeField] private bool isResetByGetHit;
        /// <summary>
        /// When the ExecutionResources reached certain amount then Player will able to trigger the special attack on Enemy
        /// </summary>
        [SerializeField] private int executionResourcesThreshold;
        /// <summary>
        /// The point we can get from different execution types.
        /// </summary>
        [SerializeField] private ExecutionPointStructure[] executionPointSetting;
    }

    /// <summary>
    /// The InputType and point we can get from it.
    /// </summary>
    [Serializable]
    public class ExecutionPointStructure
    {
        /// <summary>
        /// Several entries may share one type; this class does not check for duplicates, so which
        /// entry a lookup finds depends on the caller.
        /// </summary>
        public eExecutionPointType type;
        /// <summary>
        /// An int with no range limit; a zero or negative value is stored as entered.
        /// </summary>
        public int Point;
    }
}
