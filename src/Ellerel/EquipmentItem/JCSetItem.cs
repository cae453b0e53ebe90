/*
 * Equipment item that adds 1 to the player controller's JCSetBuff on each Inital, so several such
 * items stack instead of overwriting.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class JCSetItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.JCSetBuff += 1;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
