/*
 * Equipment item that sets ItemDataMgr's ExecutionTimesParameter to -1 when its begin event fires
 * and back to 0 on the end event. Inital also logs the item ID and subscribes both handlers, and
 * Destroy unsubscribes them.
 */
using UnityEngine;
using Ellerel.Manager;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class MoreHitMorePowerExecutionItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);
                Debug.Log( "Inital : " + itemData.ItemID );
                GenericEventManager.Get().BeginMoreHitMorePowerEexecutionEvents += BeginHandler;
                GenericEventManager.Get().EndMoreHitMorePowerEexecutionEvents += EndHandler;
            }

            public override void Destroy()
            {
                GenericEventManager.Get().BeginMoreHitMorePowerEexecutionEvents -= BeginHandler;
                GenericEventManager.Get().EndMoreHitMorePowerEexecutionEvents -= EndHandler;
            }

            void BeginHandler()
            {
                ItemDataMgr.Instance.ExecutionTimesParameter = -1;
            }

            void EndHandler()
            {
                // The end handler writes a fixed 0, not the value seen before the begin event.
                ItemDataMgr.Instance.ExecutionTimesParameter = 0;
            }


        }

    }

}
