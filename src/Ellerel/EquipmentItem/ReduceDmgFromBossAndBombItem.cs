/*
 * Equipment item that runs the base cosmetic setup and then sets the player controller's
 * ReduceDmgFromBossAndBombBuff to 0.5.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class ReduceDmgFromBossAndBombItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.ReduceDmgFromBossAndBombBuff = 0.5f;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
