/*
 * Equipment item that runs the base cosmetic setup and then turns on the player controller's
 * EnablePerfectTIAIncreaseDamage flag.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class PerfectTIAIncreaseDmgItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                PlayerCtrlPhase4.Instance.EnablePerfectTIAIncreaseDamage = true;
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
