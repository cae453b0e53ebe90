/*
 * Equipment item that sets MoreKOPointsPerActionBuff to 2; MoreKOPointsPerActionItem writes 1.5 to
 * the same field, so whichever runs Inital last decides it.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class EvenMoreKOPointsPerActionItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.MoreKOPointsPerActionBuff = 2f;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
