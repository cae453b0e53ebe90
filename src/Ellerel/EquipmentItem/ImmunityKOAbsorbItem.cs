/*
 * Equipment item that runs the base cosmetic setup and then turns on the player controller's
 * Immunity_KO_ABSORB flag.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class ImmunityKOAbsorbItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.Immunity_KO_ABSORB = true;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
