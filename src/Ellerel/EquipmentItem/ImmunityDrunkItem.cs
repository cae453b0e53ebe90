/*
 * Equipment item that runs the base cosmetic setup and then turns on the player controller's
 * ImmunityDrunk flag.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class ImmunityDrunkItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.ImmunityDrunk = true;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
