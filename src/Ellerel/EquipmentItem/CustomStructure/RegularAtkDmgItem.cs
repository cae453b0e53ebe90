/*
 * Equipping stores a 1.5 AttackDamageBuff on the player controller, then calls SetParam and InitHP
 * on PimmHPCtrl, so both calls run with the buff already in place.
 */
namespace Ellerel.EquipmentItem.CustomStructure
{
    public class RegularAtkDmgItem : BaseEquipmentItem
    {
        public RegularAtkDmgItem() { }

        public override void Inital(ItemData itemData)
        {
            base.Inital(itemData);
            PlayerCtrlPhase4.Instance.AttackDamageBuff = 1.5f;
            PlayerCtrlPhase4.Instance.SetParam();
            PlayerCtrlPhase4.Instance.PimmHPCtrl.InitHP();
        }

        public override void Destroy()
        {

        }
    }
}
