/*
 * Equipment item that, after the base cosmetic setup, sets the player controller's
 * ComboDealsDoTBuff to 5 and CombDealsDoTBuff_Count to 10.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class ComboDealsDoTItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.ComboDealsDoTBuff = 5f;
                PlayerCtrlPhase4.Instance.CombDealsDoTBuff_Count = 10;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
