/*
 * Subscribes to GenericEventManager's weak-KO begin and end events on Inital and unsubscribes on
 * Destroy. The handlers set ItemDataMgr.ExecutionTimesParameter to 1 and then 0, the same field
 * that WeakExecution2EnemiesItem writes.
 */
using System;
using Ellerel.Manager;

namespace Ellerel.EquipmentItem.CustomStructure
{
    public class WeakKOItem : BaseEquipmentItem
    {
        public WeakKOItem() { }

        public override void Inital(ItemData itemData)
        {
            base.Inital(itemData);
            GenericEventManager.Get().BeginWeakKOEvents += new System.Action(BeginHandler);
            GenericEventManager.Get().EndWeakKOEvents += new System.Action(EndHandler);
        }

        public override void Destroy()
        {
            GenericEventManager.Get().BeginWeakKOEvents -= new System.Action(BeginHandler);
            GenericEventManager.Get().EndWeakKOEvents -= new System.Action(EndHandler);
        }

        void BeginHandler()
        {
            ItemDataMgr.Instance.ExecutionTimesParameter = 1;
        }

        void EndHandler()
        {
            ItemDataMgr.Instance.ExecutionTimesParameter = 0;
        }
    }
}
