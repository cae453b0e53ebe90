/*
 * Equipment item that runs the base cosmetic setup and then turns on the player controller's
 * GoodieBagsItemBuff flag.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class GoodieBagsHealMoreItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.GoodieBagsItemBuff = true;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
