/*
 * Equipment item that sets EffectAllDamageBuff to 1.2; ReduceAllDmgItem writes 0.8 to the same
 * field, so the last Inital to run wins.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class IncreaseEnemyDmgAndStatusEffectItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.EffectAllDamageBuff = 1.2f;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
