/*
 * Equipping turns on the player controller's ShortenTIASequence flag after base setup; Destroy
 * leaves the flag on.
 */
namespace Ellerel.EquipmentItem.CustomStructure
{
    public class ShortenTIASequenceItem : BaseEquipmentItem
    {
        public ShortenTIASequenceItem() { }

        public override void Inital(ItemData itemData)
        {
            base.Inital(itemData);
            PlayerCtrlPhase4.Instance.ShortenTIASequence = true;
        }

        public override void Destroy()
        {

        }
    }
}
