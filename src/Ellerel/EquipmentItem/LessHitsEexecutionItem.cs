/*
 * Equipment item that, between its begin and end events, scales UIKOResource's MaxResourceValue by
 * KOPointMultiplier, then restores the unscaled ExecutionResourcesThreshold. Subscriptions are
 * made in Inital and removed in Destroy.
 */
using UnityEngine;
using Ellerel.Manager;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {

        public class LessHitsEexecutionItem : BaseEquipmentItem
        {
            /// <summary>
            /// Public and 1 by default, which leaves the maximum equal to the threshold unless
            /// another value is assigned before the begin event.
            /// </summary>
            public float KOPointMultiplier = 1;

            public override void Inital(ItemData itemData)
            {
                base.Inital(itemData);

                GenericEventManager.Get().BeginLessHitsEexecutionEvents += BeginHandler;
                GenericEventManager.Get().EndLessHitsEexecutionEvents += EndHandler;
            }

            public override void Destroy()
            {
                GenericEventManager.Get().BeginLessHitsEexecutionEvents -= BeginHandler;
                GenericEventManager.Get().EndLessHitsEexecutionEvents -= EndHandler;
            }

            void BeginHandler()
            {
                // The int cast truncates, so a threshold of 10 with multiplier 0.75 gives 7.
                UIKOResource.Instance.MaxResourceValue = (int)(HamsterdamParameter.Instance.UsingParam.ExecutionResourcesParameter.ExecutionResourcesThreshold * KOPointMultiplier);
            }

            void EndHandler()
            {
                UIKOResource.Instance.MaxResourceValue = HamsterdamParameter.Instance.UsingParam.ExecutionResourcesParameter.ExecutionResourcesThreshold;
            }


        }

    }

}
