/*
 * Equipment item whose constructor sets the inherited ExtendTIADurationRatio to -0.3; its Inital
 * adds nothing to the base cosmetic setup.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class FasterTIAItem : BaseEquipmentItem
        {
			public FasterTIAItem()
			{
				ExtendTIADurationRatio = -0.3f;
			}
			
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
            }

            public override void Destroy()
            {
            
            }
        }
    }
}
