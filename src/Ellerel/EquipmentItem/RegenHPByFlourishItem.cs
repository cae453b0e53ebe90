/*
 * Equipment item that runs the base cosmetic setup and then sets the player controller's
 * FlourishRegenHPBuff to 15.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class RegenHPByFlourishItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.FlourishRegenHPBuff = 15f;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
