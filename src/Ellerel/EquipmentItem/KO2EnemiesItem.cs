/*
 * Equipment item that enables EnableExecutionAddtionalEnemies and sets ContinuousExecutionTarget
 * to 2; KO3EnemiesItem writes 3 to the same field, so the last Inital wins.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class KO2EnemiesItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.EnableExecutionAddtionalEnemies = true;
                PlayerCtrlPhase4.Instance.ContinuousExecutionTarget = 2;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
