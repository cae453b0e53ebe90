/*
 * Equipping enables execution of additional enemies with a ContinuousExecutionTarget of 2, then
 * subscribes to the weak-execution begin and end events. Those handlers set
 * ItemDataMgr.ExecutionTimesParameter to 1 and back to 0. Destroy unsubscribes the handlers but
 * leaves the controller settings as they are.
 */
using System;
using Ellerel.Manager;

namespace Ellerel.EquipmentItem.CustomStructure
{
    public class WeakExecution2EnemiesItem : BaseEquipmentItem
    {
        public WeakExecution2EnemiesItem() { }

        public override void Inital(ItemData itemData)
        {
            base.Inital(itemData);
            PlayerCtrlPhase4.Instance.EnableExecutionAddtionalEnemies = true;
            PlayerCtrlPhase4.Instance.ContinuousExecutionTarget = 2;
            GenericEventManager.Get().BeginWeakExecution2EnemiesEvents += new System.Action(BeginHandler);
            GenericEventManager.Get().EndWeakExecution2EnemiesEvents += new System.Action(EndHandler);
        }

        public override void Destroy()
        {
            GenericEventManager.Get().BeginWeakExecution2EnemiesEvents -= new System.Action(BeginHandler);
            GenericEventManager.Get().EndWeakExecution2EnemiesEvents -= new System.Action(EndHandler);
        }

        /// <summary>
        /// WeakKOItem writes the same field, so an end event from either item resets it to 0.
        /// </summary>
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
