/*
 * Equipment item that runs the base cosmetic setup and then sets the player controller's
 * PerfectAttackDamageBuff to 1.8.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class PerfectTimeAtkDmgItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.PerfectAttackDamageBuff = 1.8f;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
