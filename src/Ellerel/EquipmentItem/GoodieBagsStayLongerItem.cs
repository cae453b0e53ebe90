/*
 * Equipment item that runs the base cosmetic setup and then turns on the player controller's
 * GoodieBagsStayLonger flag.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class GoodieBagsStayLongerItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.GoodieBagsStayLonger = true;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
