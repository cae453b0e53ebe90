/*
 * Receives animation events by method name and forwards each one to the scene objects it concerns:
 * end credits, the fighter entry panel, and the rotating-scene scaffold, crates and citizens of
 * the boss phase. Handlers that need a component on this object or a parent return quietly when it
 * is missing. The others call the singleton or Get() accessors directly.
 */
using UnityEngine;

public class MiscAniEventReceiver : BaseAnimationEventHandler
{
    void UI_EndCreditsScrollComplete(AnimationEvent e)
    {
        UIEndCreditsCtrl endCredits = GetComponent<UIEndCreditsCtrl>();
        if (endCredits == null)
            return;
        endCredits.EndCreditsScrollComplete();
    }

    void UI_FighterEntry_ShowFight(AnimationEvent e)
    {
        // TryInvoke runs the panel's list of ShowFight listeners.
        HamsterdamExtensions.TryInvoke(UIFighterEntryPanel.Get().FighterEntry_ShowFightEvents);
    }

    void UI_FighterEntry_Complete(AnimationEvent e)
    {
        UIFighterEntryPanel.Get().DeactivateCountDownAnimator();
    }

    void Boss003_02_ScaffoldBreakAllObjects(AnimationEvent e)
    {
        // Passes false to BreakAllObjects.
        RotateSceneManager.Get().BreakAllObjects(false);
    }

    /// <summary>
    /// The detached scaffold lands on the boss: one more fall counted; the second one ends the runner phase.
    /// </summary>
    void Boss003_02_ScaffoldFalling(AnimationEvent e)
    {
        // The count is raised before UpdateScaffolfFalling runs, so the update reads the new
        // number of falls.
        RotateSceneManager.Get().ScaffoldFallingTimes++;
        RotateSceneManager.Get().UpdateScaffolfFalling();
    }

    /// <summary>
    /// The boss's reset (no citizens or too few crates left on the ring) drops a new set of crates and citizens.
    /// </summary>
    void Boss003_02_BreakAndRespawnAllCrates(AnimationEvent e)
    {
        RotateSceneManager.Get().BreakAndRespawnAllCrates();
    }
    
    void CitizenMoveToRope(AnimationEvent e)
    {
        // Citizen handlers search the parents, because the animator can sit on a child of the
        // citizen's root object.
        Boss003Phase002CitizenCtrl citizenCtrl = GetComponentInParent<Boss003Phase002CitizenCtrl>();
        if (citizenCtrl == null)
            return;
        citizenCtrl.CitizenMoveToRope();
    }

    void RescueCitizen(AnimationEvent e)
    {
        Boss003Phase002CitizenCtrl citizenCtrl = GetComponentInParent<Boss003Phase002CitizenCtrl>();
        if (citizenCtrl == null)
            return;
        citizenCtrl.TryAddRescueCitizen();
    }

    void CitizenShakeScaffold(AnimationEvent e)
    {
        RotateSceneManager.Get().ScaffoldObjectMgr.Animator.SetTrigger("DoShake");
    }

    void CitizenDetachScaffold(AnimationEvent e)
    {
        RotateSceneManager.Get().ScaffoldObjectMgr.TryDetach();
    }

    void DestroyCitizen(AnimationEvent e)
    {
        Boss003Phase002CitizenCtrl citizenCtrl = GetComponentInParent<Boss003Phase002CitizenCtrl>();
        if (citizenCtrl == null)
            return;
        // Destroys the citizen's root object, not just the animated child.
        Destroy(citizenCtrl.gameObject);
    }

    void HideScaffoldMeshes(AnimationEvent e)
    {
        RotateSceneManager.Get().ScaffoldObjectMgr.HideScaffoldMeshes();
    }
    void ShowScaffoldMeshes(AnimationEvent e)
    {
        RotateSceneManager.Get().ScaffoldObjectMgr.ShowScaffoldMeshes();
    }
}
