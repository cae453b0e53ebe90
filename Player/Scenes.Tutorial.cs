// The tutorial lessons (stages StageTut*) are played in the fighter stage CoreMechanicPhase4: TutorialMgr drives them
// on the fight's events and UITutorial's dialogues. What such a stage holds beside the fight (the fighter builder
// calls this when the stage being played is a tutorial stage; the tutorial UI itself is in every fight, Scenes.Stage.cs):
// the tutorial hand that shows each demo step, the event system, and the result pages hidden as the scene holds them.
using UnityEngine;

public static partial class Scenes
{
    // The older tutorial scene: the fight's objects with the tutorial strategy (TutorialStrategy: no enemy attacks of
    // its own), the tutorial state machine (TutorialStateMachine, whose start state is always NoneToturial) and the
    // step tracker of the guided tutorial (NewTutorialMgr). The fight manager spawns no stage enemies in this scene
    // (PrototypePhase4Manager.StartSpawningEnemy / SpawnNextEnemyByID return for it); its enemy sets would come from
    // TutorialStateMachine.CreateEnemySet, which no state of the game calls.
    [Scene("NewTutorialScene")]
    static void NewTutorialScene()
    {
        Fighter();
        FighterSet(GameplayStrategy.Get(), "_currentStrategyId", eStrategy.TUTORIAL);
        FighterRoot<TutorialStateMachine>(sm => FighterSet(sm, "_initialState", "NoneToturial"));
        Root<NewTutorialMgr>();
        if (Object.FindObjectOfType<UITutorialHand>() == null) TutorialObjects();   // (the fighter's builder adds them for a lesson's stage)
    }

    static void TutorialObjects()
    {
        // The event system: the tutorial UI keeps its dialogue's button selected (for the controller's submit).
        if (Object.FindObjectOfType<UnityEngine.EventSystems.EventSystem>() == null) Root<UnityEngine.EventSystems.EventSystem>();
        // The result screen's pages stay hidden until the stage ends (a hint shows only while neither is up).
        var result = Object.FindObjectOfType<UIFighterResult>();
        result.grp_SuccessUIObj.SetActive(false);
        result.grp_FailUIObj.SetActive(false);
        // The hand: its group (a UI object it places by anchored position) holding the hand ("Tutorial Hand", which
        // the KO icon follows in the drag demo) and the animators of the touch, Joy-Con and controller hints.
        StageRoot<UITutorialHand>(true, hand =>
        {
            hand.win_HandGRP.AddComponent<RectTransform>();
            StageChild(hand.win_HandGRP.transform, "Tutorial Hand");
            hand.win_HandGRP.SetActive(false);
            var controller = StageGet<Animator>(hand, "_controllerAnimator");
            StageChild(controller.transform, "TextMeshPro Text").gameObject.AddComponent<TMPro.TextMeshProUGUI>();
        });
    }
}
