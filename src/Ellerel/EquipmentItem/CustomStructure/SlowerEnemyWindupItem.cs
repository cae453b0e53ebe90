/*
 * Equipping sets the player controller's SlowerEnemyWindup to 0.6 and MoreDamageForSlowWindup to
 * 1.2 after base setup; Destroy leaves both values unchanged.
 */
namespace Ellerel.EquipmentItem.CustomStructure
{
    public class SlowerEnemyWindupItem : BaseEquipmentItem
    {
        public SlowerEnemyWindupItem() { }

        public override void Inital(ItemData itemData)
        {
            base.Inital(itemData);
            PlayerCtrlPhase4.Instance.SlowerEnemyWindup = 0.6f;
            PlayerCtrlPhase4.Instance.MoreDamageForSlowWindup = 1.2f;
        }

        public override void Destroy()
        {

        }
    }
}
