/*
 * Equipment item that, between its begin and end events, sets UIKOResource's MaxResourceValue to
 * twice the configured ExecutionResourcesThreshold, then restores the plain threshold. Handlers
 * are subscribed in Inital and removed in Destroy.
 */
using UnityEngine;
using Ellerel.Manager;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {

        public class KOsCostMoreItem : BaseEquipmentItem
        {
            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);

                GenericEventManager.Get().BeginKOsCostMoreEvent += BeginHandler;
                GenericEventManager.Get().EndKOsCostMoreEvent += EndHandler;
            }

            public override void Destroy()
            {
                GenericEventManager.Get().BeginKOsCostMoreEvent -= BeginHandler;
                GenericEventManager.Get().EndKOsCostMoreEvent -= EndHandler;
            }

            void BeginHandler()
            {
                // Computed from the threshold, not from the current maximum, so repeated begin
                // events do not compound: a threshold of 10 gives 20 every time.
                UIKOResource.Instance.MaxResourceValue = HamsterdamParameter.Instance.UsingParam.ExecutionResourcesParameter.ExecutionResourcesThreshold * 2;
            }

            void EndHandler()
            {
                UIKOResource.Instance.MaxResourceValue = HamsterdamParameter.Instance.UsingParam.ExecutionResourcesParameter.ExecutionResourcesThreshold;
            }


        }

    }

}
