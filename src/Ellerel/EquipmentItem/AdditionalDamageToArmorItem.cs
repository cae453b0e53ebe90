/*
 * Equipment item that runs the base cosmetic setup and then sets the player controller's
 * AdditionalDamageToArmor to 5.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class AdditionalDamageToArmorItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.AdditionalDamageToArmor = 5f;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
