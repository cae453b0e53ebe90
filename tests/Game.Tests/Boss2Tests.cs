// Job 10 (boss2): the runner boss fight (strategy RUNNER_BOSS_FIGHT): phase 1 (the hamster ball chase to the bridge),
// phase 2 (the lanes: the boss's attacks, then its cars, then the timed last stretch to the second bridge) and phase 3
// (the throwers, ending with the hamster ball broken and Pimm celebrating). Animation events and triggers are sent by
// name as the engine would.
using Manager.State;
using UnityEngine;
using Xunit;

public class Boss2Tests
{
    static CharacterStateMachine Fight { get { return PrototypePhase4Manager.Instance.GetComponent<CharacterStateMachine>(); } }
    static PlayerCtrlRunnerExt Pimm { get { return PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlRunnerExt>(); } }

    // The bridge laid last on the track: the hamster ball breaks it, which opens its end point.
    static Collider LastBridge()
    {
        Collider bridge = null;
        foreach (var c in Object.FindObjectsOfType<BoxCollider>())
            if (c.name == "Bridge" && (bridge == null || c.transform.position.z > bridge.transform.position.z)) bridge = c;
        return bridge;
    }

    static void BreakTheBridgeAndPassIt(GameObject ball)
    {
        var bridge = LastBridge();
        ball.SendMessage("OnTriggerEnter", bridge);
        var end = bridge.transform.parent.Find("EndPointCollider");
        Assert.True(end.gameObject.activeSelf);
        Pimm.OnBodyTriggerEnter(end.GetComponent<Collider>());
        Engine.Step();
    }

    static void ToPhase2(GameHost game)
    {
        game.Load("CoreMechanicPhase4_testRunnerBoss", 70);   // the boss comes after 1 s
        Assert.True(Fight.IsInState<RunnerBoss_Phase1>());
        Assert.False(SceneObjectManager.Get().CallFinalChunk);
        Engine.Step(60 * 3);                                   // Phase1_TimeToBridge: 1 s, then the bridge is laid
        Assert.True(SceneObjectManager.Get().AlreadyFinalChunk);
        BreakTheBridgeAndPassIt(GameObject.Find("HamsterBall(Clone)"));
        Assert.True(Fight.IsInState<RunnerBoss_Phase2>());
    }

    // A swipe up makes Pimm jump in phase 1; in phase 2 he keeps to his lane.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PimmJumpsInPhase1ButNotInPhase2(bool phase2)
    {
        using (var game = new GameHost())
        {
            if (phase2) ToPhase2(game);
            else game.Load("CoreMechanicPhase4_testRunnerBoss", 70);
            foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended })
            {
                Input.SetTouches(new Touch { fingerId = 0, phase = phase, position = new Vector2(100, phase == TouchPhase.Began ? 100 : 300) });
                Engine.Step();
            }
            Input.SetTouches();
            Assert.Equal(!phase2, Pimm.CharStateMachine.IsInState<Character.State.Pim.Runner.RunnerJumpUp>());
        }
    }

    [Fact]
    public void EachPhaseHandsOnToTheNextAndTheLastEndsTheFight()
    {
        using (var game = new GameHost())
        {
            ToPhase2(game);

            // Each status ends after its attacks (2 each here); the fourth runs on a 10 s timer to the next bridge.
            var boss = Boss002Phase002Ctrl.Get();
            for (int i = 0; i < 6; i++) { Engine.Step(60 * 3); boss.SendMessage("DoAttackComplete"); }
            Assert.False(SceneObjectManager.Get().CallFinalChunk);
            Engine.Step(60 * 11);
            Assert.True(SceneObjectManager.Get().CallFinalChunk);
            for (int i = 0; i < 5; i++) { Engine.Step(60 * 3); boss.SendMessage("DoAttackComplete"); }
            Assert.NotNull(boss.GetComponent<HamsterBallCollider>());   // the fourth attack on the last stretch
            BreakTheBridgeAndPassIt(boss.gameObject);
            Assert.True(Fight.IsInState<RunnerBoss_Phase3>());

            // The end of the fight: the boss's hamster ball breaks, the seeds are paid out and Pimm celebrates.
            var last = Boss002Phase003Ctrl.Get();
            int seeds = UICollectedSeed.Get().CurrentCollected;
            last.SendMessage("HamsterBallExplode");
            last.SendMessage("EndingShow");
            Engine.Step(60 * 3);
            Assert.Equal(seeds + 100, UICollectedSeed.Get().CurrentCollected);
            Assert.True(Pimm.IsControlLock);
        }
    }
}
