/*
 * Equipment item that runs the base cosmetic setup and then turns on the player controller's
 * EnableExecutionForPerfectTIA flag.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class PerfectTIAGetExecutionItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.EnableExecutionForPerfectTIA = true;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
