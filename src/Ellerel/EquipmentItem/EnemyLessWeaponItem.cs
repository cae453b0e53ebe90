/*
 * Equipment item that runs the base cosmetic setup and then turns on the player controller's
 * EnemyLessWeapon flag.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class EnemyLessWeaponItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.EnemyLessWeapon = true;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
