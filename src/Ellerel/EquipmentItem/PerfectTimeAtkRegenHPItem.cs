/*
 * Equipment item that runs the base cosmetic setup and then sets the player controller's
 * PerfectAttackRegenHPBuff to 5.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class PerfectTimeAtkRegenHPItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.PerfectAttackRegenHPBuff = 5f;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
