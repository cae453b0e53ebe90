/*
 * Equipment item that runs the base cosmetic setup and then sets the player controller's
 * PerfectTIARegenHPBuff to 20.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class RegenHPforPerfectTIAItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.PerfectTIARegenHPBuff = 20f;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
