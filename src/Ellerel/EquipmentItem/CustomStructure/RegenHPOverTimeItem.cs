/*
 * Equipment effect that subscribes to GenericEventManager's begin and end regen-over-time events
 * and forwards them to the player controller's DoRegenHPOverTime and StopHPOverTime. Destroy can
 * remove both handlers because delegates built from the same instance method compare equal.
 */
using System;
using Ellerel.Manager;

namespace Ellerel.EquipmentItem.CustomStructure
{
    public class RegenHPOverTimeItem : BaseEquipmentItem
    {
        public RegenHPOverTimeItem() { }

        public override void Inital(ItemData itemData)
        {
            base.Inital(itemData);
            GenericEventManager.Get().BeginRegenHPOverTimeEvents += new System.Action(BeginHandler);
            GenericEventManager.Get().EndRegenHPOverTimeEvents += new System.Action(EndHandler);
        }

        public override void Destroy()
        {
            GenericEventManager.Get().BeginRegenHPOverTimeEvents -= new System.Action(BeginHandler);
            GenericEventManager.Get().EndRegenHPOverTimeEvents -= new System.Action(EndHandler);
        }

        void BeginHandler()
        {
            PlayerCtrlPhase4.Instance.DoRegenHPOverTime();
        }

        void EndHandler()
        {
            // Only the end handler checks for a missing controller, so an end event with no player
            // instance does nothing.
            if (PlayerCtrlPhase4.Instance != null)
                PlayerCtrlPhase4.Instance.StopHPOverTime();
        }
    }
}
