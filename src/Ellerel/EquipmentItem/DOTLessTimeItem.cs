/*
 * Equipment item that runs the base cosmetic setup and then turns on the player controller's
 * StatusEffectLessTimeBuff flag.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class DOTLessTimeItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.StatusEffectLessTimeBuff = true;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
