/*
 * Equipment item that sets HPItemBuff to 2 and only then calls SetParam and PimmHPCtrl.InitHP, in
 * that order, so both run with the buff already in place.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class IncreaseHPItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.HPItemBuff = 2f;
                PlayerCtrlPhase4.Instance.SetParam();
                PlayerCtrlPhase4.Instance.PimmHPCtrl.InitHP();
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
