/*
 * Equipment item that runs the base cosmetic setup and then turns on the player controller's
 * LongerRearmTimeBuff flag.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class LongerReArmTimeItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.LongerRearmTimeBuff = true;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
