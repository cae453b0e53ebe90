/*
 * Equipment item that runs the base cosmetic setup and then turns on the player controller's
 * EnablePushAndCounter flag.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class EnablePushAndCounterItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.EnablePushAndCounter = true;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
