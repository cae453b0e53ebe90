/*
 * Equipment item that runs the base cosmetic setup and then sets the player controller's
 * PerfectTIAGetKOPointsBuff to 5.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class PerfectTIAGetKOPointItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.PerfectTIAGetKOPointsBuff = 5;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
