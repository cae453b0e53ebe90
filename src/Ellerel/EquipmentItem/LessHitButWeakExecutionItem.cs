/*
 * Equipment item driven by a begin/end event pair, subscribed in Inital and removed in Destroy. On
 * begin it sets ItemDataMgr's ExecutionTimesParameter to 1 and fixes MaxResourceValue at 4. On end
 * it resets the parameter to 0 and the maximum to ExecutionResourcesThreshold.
 */
using UnityEngine;
using Ellerel.Manager;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {

        public class LessHitButWeakExecutionItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);

                GenericEventManager.Get().BeginLessHitButWeakExecutionEvents += BeginHandler;
                GenericEventManager.Get().EndLessHitButWeakExecutionEvents += EndHandler;
            }

            public override void Destroy()
            {
                GenericEventManager.Get().BeginLessHitButWeakExecutionEvents -= BeginHandler;
                GenericEventManager.Get().EndLessHitButWeakExecutionEvents -= EndHandler;
            }

            void BeginHandler()
            {
                ItemDataMgr.Instance.ExecutionTimesParameter = 1;
                // The maximum of 4 is fixed and does not depend on the configured threshold.
                UIKOResource.Instance.MaxResourceValue = 4;
            }

            void EndHandler()
            {
                ItemDataMgr.Instance.ExecutionTimesParameter = 0;
                UIKOResource.Instance.MaxResourceValue = HamsterdamParameter.Instance.UsingParam.ExecutionResourcesParameter.ExecutionResourcesThreshold;
            }


        }

    }

}
