/*
 * Equipment item that enables EnableExecutionAddtionalEnemies and sets ContinuousExecutionTarget
 * to 3; KO2EnemiesItem writes 2 to the same field, so the last Inital wins.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class KO3EnemiesItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.EnableExecutionAddtionalEnemies = true;
                PlayerCtrlPhase4.Instance.ContinuousExecutionTarget = 3;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
