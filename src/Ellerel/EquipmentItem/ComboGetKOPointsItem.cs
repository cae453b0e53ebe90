/*
 * Equipment item that, after the base cosmetic setup, sets the player controller's
 * ComboGetKOPointsBuff to 5 and ComboGetKOPointsBuff_Count to 2.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class ComboGetKOPointsItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.ComboGetKOPointsBuff = 5;
                PlayerCtrlPhase4.Instance.ComboGetKOPointsBuff_Count = 2;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
