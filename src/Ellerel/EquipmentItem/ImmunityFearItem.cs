/*
 * Equipment item that runs the base cosmetic setup and then turns on the player controller's
 * ImmunityFear flag.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class ImmunityFearItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.ImmunityFear = true;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
