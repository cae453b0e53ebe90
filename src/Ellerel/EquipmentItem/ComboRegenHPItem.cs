/*
 * Equipment item that, after the base cosmetic setup, sets the player controller's
 * ComboRegenHPBuff to 10 and ComboRegenHPBuff_Count to 5.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class ComboRegenHPItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.ComboRegenHPBuff = 10f;
                PlayerCtrlPhase4.Instance.ComboRegenHPBuff_Count = 5;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
