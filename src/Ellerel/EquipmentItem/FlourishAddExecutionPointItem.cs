/*
 * Equipment item that runs the base cosmetic setup and then sets the player controller's
 * FlourishExecutionPointBuff to 5.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class FlourishAddExecutionPointItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.FlourishExecutionPointBuff = 5;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
