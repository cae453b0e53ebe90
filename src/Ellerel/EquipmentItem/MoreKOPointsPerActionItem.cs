/*
 * Equipment item that sets MoreKOPointsPerActionBuff to 1.5; EvenMoreKOPointsPerActionItem writes
 * 2 to the same field, so the last Inital wins.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class MoreKOPointsPerActionItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.MoreKOPointsPerActionBuff = 1.5f;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
