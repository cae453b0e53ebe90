/*
 * Equipping turns on the player controller's Enable2ndExecution flag after base setup; Destroy
 * leaves it on.
 */
namespace Ellerel.EquipmentItem.CustomStructure
{
    public class StoreAdditionalExecutionItem : BaseEquipmentItem
    {
        public StoreAdditionalExecutionItem() { }

        public override void Inital(ItemData itemData)
        {
            base.Inital(itemData);
            PlayerCtrlPhase4.Instance.Enable2ndExecution = true;
        }

        public override void Destroy()
        {

        }
    }
}
