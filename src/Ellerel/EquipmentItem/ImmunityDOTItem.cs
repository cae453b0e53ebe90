/*
 * Equipment item that runs the base cosmetic setup and then turns on the player controller's
 * Immunity_DOT flag.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class ImmunityDOTItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.Immunity_DOT = true;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
