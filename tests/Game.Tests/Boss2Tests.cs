// Boss2: the runner boss fight (strategy RUNNER_BOSS_FIGHT): phase 1 (the hamster ball chase to the bridge),
// phase 2 (the lanes: the boss's attacks, then its cars, then the timed last stretch to the second bridge) and phase 3
// (the throwers, ending with the hamster ball broken, Pimm celebrating and the result). The characters' clips send their
// events from their animator graphs; triggers are sent by name as the engine would.
using Ellerel.Utility.CustomStructure;
using Manager.State;
using UnityEngine;
using Xunit;

public class Boss2Tests : System.IDisposable
{
    // The map's choices and the phase a retry starts in are static: they go back to a first start's values.
    public void Dispose()
    {
        FighterTests.ResetMapChoices();
        StageDataMgr.Instance.CurrentCollectSeedsCount = 0;
        RunnerBossFightStrategy.EnterState = typeof(RunnerBoss_Phase1);
    }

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
        Body.SendMessage("OnTriggerEnter", end.GetComponent<Collider>());   // Pimm's body reaching the end point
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

    static Collider Body { get { return Pimm.GetAnimator().GetComponent<CapsuleCollider>(); } }

    static int Lane(Transform t) { return t.localPosition.x > 10f ? 0 : t.localPosition.x < -10f ? 2 : 1; }

    // Pimm keeps out of the lanes that the boss's and the cars' attacks aim at, once they have aimed.
    static void DodgeAttacks()
    {
        var aims = new System.Collections.Generic.List<int>();
        foreach (var a in Object.FindObjectsOfType<Animator>())
            if ((a.GetComponent<Boss002Phase002Ctrl>() != null || a.GetComponent<Boss002Phase002EnemyCtrl>() != null)
                && a.GetCurrentAnimatorStateInfo(0).IsName("P2Attack") && a.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.3f)
                aims.Add(Lane(a.transform));
        int me = Lane(Pimm.GetAnimator().transform);
        if (!aims.Contains(me)) return;
        int goal = aims.Contains(me == 1 ? 0 : 1) ? (me == 2 ? 0 : 2) : (me == 1 ? 0 : 1);
        int dx = goal < me ? -200 : 200;   // a finger dragged sideways across the screen: a lane change in phase 2
        GameHost.Finger(15, new Vector2(500, 300), new Vector2(500 + dx, 300), new Vector2(500 + dx, 300));
    }

    static bool Plays(Component c, string state) { return c.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state); }

    // Phase 2 runs on the clips of the boss's and the cars' attacks: the first one lands on Pimm (the boss's damage),
    // he dodges the others; after the statuses' attacks and the last stretch's timer the second bridge is laid, the
    // fourth attack there gives the boss its ball, which breaks the bridge, and its end point starts phase 3.
    [Fact]
    public void Phase2AttacksHurtByTheirDamageAndEndByTheirClipsThenTheSecondBridgeHandsOn()
    {
        using (var game = new GameHost())
        {
            ToPhase2(game);
            var boss = Boss002Phase002Ctrl.Get();
            for (int i = 0; i < 600 && !Plays(boss, "P2Attack"); i++) Engine.Step();
            Engine.Step(150);
            Assert.Equal(80, (int)PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP);
            Assert.True(Pimm.CharStateMachine.IsInState<Character.State.Pim.Runner.RunnerIdle>());

            for (int i = 0; i < 60 * 80 && boss.GetComponent<HamsterBallCollider>() == null; i++) { DodgeAttacks(); Engine.Step(); }
            Assert.True(SceneObjectManager.Get().CallFinalChunk);
            Assert.NotNull(boss.GetComponent<HamsterBallCollider>());   // the fourth attack on the last stretch
            Assert.Equal(80, (int)PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP);
            BreakTheBridgeAndPassIt(boss.gameObject);
            Assert.True(Fight.IsInState<RunnerBoss_Phase3>());
        }
    }

    // Steps up to 30 s (until done), telling each projectile that appears with the frame it appeared in.
    static void WatchThrows(System.Func<bool> done, System.Action<int, RunnerBossProjectileObject> thrown)
    {
        var flying = new System.Collections.Generic.HashSet<RunnerBossProjectileObject>();
        for (int f = 0; f < 60 * 30 && !done(); f++)
        {
            var now = new System.Collections.Generic.HashSet<RunnerBossProjectileObject>(Object.FindObjectsOfType<RunnerBossProjectileObject>());
            foreach (var p in now) if (!flying.Contains(p)) thrown(f, p);
            flying = now;
            Engine.Step();
        }
    }

    // A throwing entry of several throws throws them all, one each period of its repeating timer: the first thrower's
    // bombs and citizen made one entry (the shipped table gives its citizen its own) come low bomb, middle bomb, citizen.
    [Fact]
    public void Phase3ThrowsEveryProjectileOfAThrowingEntry()
    {
        using (var game = new GameHost())
        {
            game.EnterFromMap("StageF012");
            RunnerBossFightStrategy.EnterState = typeof(RunnerBoss_Phase3);
            game.Load("CoreMechanicPhase4_testRunnerBoss", 70);
            Assert.True(Fight.IsInState<RunnerBoss_Phase3>());
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            var basic = typeof(SecondBossFightBombFlyingStructure).GetField("_basicThrowing", flags);
            var small = HamsterdamParameter.Instance.UsingParam.SecondBossFightPhase3Parameter.SmallBombFlyingStructure;
            var shipped = small.BasicThrowing;
            var entry = new SecondBossFightBombFlyingData();
            typeof(SecondBossFightBombFlyingData).GetField("_bombThrowingPatterns", flags)
                .SetValue(entry, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.SelectMany(shipped, d => d.BombThrowingPatterns)));
            basic.SetValue(small, new[] { entry });
            try
            {
                var thrown = new System.Collections.Generic.List<eBossProjectileType>();
                WatchThrows(() => thrown.Count >= 3, (f, p) => thrown.Add(p.ObjectType));
                Assert.Equal(new[] { eBossProjectileType.BOMB, eBossProjectileType.BOMB, eBossProjectileType.CITIZEN }, thrown);
            }
            finally { basic.SetValue(small, shipped); }   // the description stays loaded for the later tests
        }
    }

    // A citizen left untouched is thrown again: the first thrower's final set (its one citizen) loops, each round its
    // throw, the pause after the set, the wrap's pause and their delays, with no throw in the pauses.
    [Fact]
    public void Phase3TheFinalSetLoopsWithNoThrowInItsPauses()
    {
        using (var game = new GameHost())
        {
            game.EnterFromMap("StageF012");
            RunnerBossFightStrategy.EnterState = typeof(RunnerBoss_Phase3);
            game.Load("CoreMechanicPhase4_testRunnerBoss", 70);
            var small = HamsterdamParameter.Instance.UsingParam.SecondBossFightPhase3Parameter.SmallBombFlyingStructure;
            float round = 3 * small.DelayBetweenEachBombThrowing + 2 * small.DelayAfterFinishThrowing;
            var citizens = new System.Collections.Generic.List<int>();
            WatchThrows(() => false, (f, p) => { if (p.ObjectType == eBossProjectileType.CITIZEN) citizens.Add(f); });
            Assert.True(citizens.Count >= 4);
            for (int i = 2; i < citizens.Count; i++)   // from the final set's first throw (the first is the basic set's)
                Assert.InRange(citizens[i] - citizens[i - 1], round * 60f - 5f, round * 60f + 5f);
        }
    }

    // Phase 3 entered from the map (its retry starts it again there): Marlo's intro brings the throwers; each throws
    // bombs and a citizen, which Pimm touches so that it flies back; the thrower's car crashes into Marlo, whose hit
    // calls the next thrower; the third hit breaks his ball (100 seeds), Pimm celebrates and the result opens, the
    // stage recorded in the save.
    [Fact]
    public void Phase3ThrowersHitsHandOnToTheEndAndTheResultIsSaved()
    {
        using (var game = new GameHost())
        {
            var stage = game.EnterFromMap("StageB002");
            int index = StageDataMgr.Instance.LstGameStage.IndexOf(stage);
            RunnerBossFightStrategy.EnterState = typeof(RunnerBoss_Phase3);
            game.Load("CoreMechanicPhase4_testRunnerBoss", 70);
            Assert.True(Fight.IsInState<RunnerBoss_Phase3>());

            int thrown = 0, touched = 0;
            RunnerBossProjectileObject flying = null;
            int flyingSince = 0;
            for (int f = 0; f < 60 * 90 && !UIFighterResult.Instance.win_ResultUIObj.activeSelf; f++)
            {
                var projectile = Object.FindObjectOfType<RunnerBossProjectileObject>();
                if (projectile != flying) { flying = projectile; flyingSince = f; if (projectile != null) thrown++; }
                if (flying != null && flying.ObjectType == Ellerel.Utility.CustomStructure.eBossProjectileType.CITIZEN && f == flyingSince + 24)
                {
                    flying.SendMessage("OnTriggerEnter", Body);   // a citizen reaching Pimm
                    touched++;
                }
                Engine.Step();
            }

            Assert.True(UIFighterResult.Instance.win_ResultUIObj.activeSelf);
            Assert.Equal(3, touched);
            Assert.True(thrown > touched);   // the bombs flew by
            Assert.Equal(3, RunnerBossProjectileSpawner.Get().DebugBossGotHitCount);
            Assert.True(Pimm.IsControlLock);
            Assert.Equal("Red Light 2-10", GameObject.Find("lab_Stage").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Equal(index + 1, HamsterSave.GetInt("WorldProgression"));
            Assert.Equal(3, HamsterSave.GetInt("GameStage" + index + "Star"));   // Pimm never hit
            Assert.Equal("111", HamsterSave.GetString("GameStage" + index + "CLGCode", "000"));
            Assert.Equal(100, HamsterSave.GetInt("CurrentCollectSeedsCount"));
        }
    }
}
