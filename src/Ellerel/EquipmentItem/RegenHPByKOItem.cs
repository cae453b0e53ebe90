/*
 * Equipment item that runs the base cosmetic setup and then sets the player controller's
 * RegenHPByKO to 15.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class RegenHPByKOItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.RegenHPByKO = 15f;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
