/*
 * Equipment item that sets EffectAllDamageBuff to 0.8; IncreaseEnemyDmgAndStatusEffectItem writes
 * 1.2 to the same field, so the last Inital wins.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class ReduceAllDmgItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.EffectAllDamageBuff = 0.8f;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
