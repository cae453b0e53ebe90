/*
 * Equipment item that runs the base cosmetic setup and then turns on the player controller's
 * AlwaysDOT flag.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class AlwaysDOTItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.AlwaysDOT = true;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
