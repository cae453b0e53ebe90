/*
 * Equipment item that ties UIExecution's IsRewardSeeds flag to the give-seeds events. Inital
 * subscribes both handlers, which set the flag true on the begin event and false on the end event,
 * and Destroy unsubscribes them.
 */
using UnityEngine;
using Ellerel.Manager;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class GiveSeedsForExecutionItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                
                // Each call to Inital adds one more subscription of each handler; each Destroy
                // removes one.
                GenericEventManager.Get().BeginGiveSeedsEvents += BeginHandler;
                GenericEventManager.Get().EndGiveSeedsEvents += EndHandler;
            }

            public override void Destroy()
            {
	            GenericEventManager.Get().BeginGiveSeedsEvents -= BeginHandler;
	            GenericEventManager.Get().EndGiveSeedsEvents -= EndHandler;
            }

            void BeginHandler()
            {
                UIExecution.Instance.IsRewardSeeds = true;
            }

			void EndHandler()
			{
				UIExecution.Instance.IsRewardSeeds = false;
			}
        }
    }
}
