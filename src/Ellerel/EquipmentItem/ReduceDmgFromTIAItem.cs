/*
 * Equipment item that runs the base cosmetic setup and then sets the player controller's
 * ReduceTIADamage to 0.7.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class ReduceDmgFromTIAItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.ReduceTIADamage = 0.7f;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
