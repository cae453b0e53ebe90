/*
 * Equipping sets the player controller's TIASuccessRegenHPBuff to 10 after base setup; Destroy
 * leaves it set.
 */
namespace Ellerel.EquipmentItem.CustomStructure
{
    public class RegenHPforTIAItem : BaseEquipmentItem
    {
        public RegenHPforTIAItem() { }

        public override void Inital(ItemData itemData)
        {
            base.Inital(itemData);
            PlayerCtrlPhase4.Instance.TIASuccessRegenHPBuff = 10.0f;
        }

        public override void Destroy()
        {

        }
    }
}
