/*
 * Equipment item that runs the base cosmetic setup and then turns on the player controller's
 * ImmunityBlind flag.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class ImmunityBlindItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.ImmunityBlind = true;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
