/*
 * The constructor stores an ExtendTIADurationRatio of 0.25, which
 * ItemDataMgr.GetExtendTIADurationRatio sums across equipped items, and Inital sets
 * SlowerTIAButMoreDmg to 1.2 on the player controller.
 */
using Ellerel.Manager;

namespace Ellerel.EquipmentItem.CustomStructure
{
    public class SlowerTIAItem : BaseEquipmentItem
    {
        public SlowerTIAItem()
        {
            ExtendTIADurationRatio = 0.25f;
        }

        public override void Inital(ItemData itemData)
        {
            base.Inital(itemData);
            PlayerCtrlPhase4.Instance.SlowerTIAButMoreDmg = 1.2f;
        }

        public override void Destroy()
        {
        }

        void BeginTIAHandler()
        {
        }

        void EndTIAHandler()
        {
        }
    }
}
