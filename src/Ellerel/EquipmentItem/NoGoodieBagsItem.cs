/*
 * Equipment item that runs the base cosmetic setup and then turns on the player controller's
 * NoGoodieBags flag.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class NoGoodieBagsItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.NoGoodieBags = true;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
