// Boss3: the third boss fight as the Player builds it.
using System;
using Ellerel.Character.CustomStructure;
using UnityEngine;
using Xunit;

public class Boss3Tests
{
    const string ThirdBoss = "CoreMechanicPhase4_testFighterBoss_3";

    static eStrategy Current { get { return GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId; } }

    // The beat-up phase turns on the menu's test map and sets the stage; both outlive the scene (as does the swipe
    // lesson a test marks taught).
    internal sealed class KeepMenuState : IDisposable
    {
        readonly bool testMap = SceneMenuMgr.Instance.testMap, blocking = SceneMenuMgr.Instance.TestBlockingState;
        readonly string stage = StageDataMgr.Instance.NowStageID;
        readonly bool swipeTaught = StageDataMgr.Instance.AlreadyTeachSwipePattern;
        public void Dispose()
        {
            StageDataMgr.Instance.AlreadyTeachSwipePattern = swipeTaught;
            SceneMenuMgr.Instance.testMap = testMap;
            SceneMenuMgr.Instance.TestBlockingState = blocking;
            StageDataMgr.Instance.NowStageID = stage;
        }
    }

    static PlayerCtrl3rdBossFightExt Pimm { get { return PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrl3rdBossFightExt>(); } }

    // A swipe across the screen: down, moved 60 pixels, up.
    internal static void Swipe(float dx, float dy)
    {
        var to = new Vector2(400f + dx, 300f + dy);
        GameHost.Finger(19, new Vector2(400f, 300f), to, to);
    }

    // The cage fight with its boss kept from winding up (as between two attacks), so the swipes land on the cages the
    // test sets.
    static void LoadCageFight(GameHost game)
    {
        game.Load(ThirdBoss, 10);
        Boss003Ctrl.Get().IsAbleToRegularWindUp = false;
    }

    // Pimm swipes onto the cage beside him (right, then back left), its citizen waiting for him there.
    static void FreeACitizen(int step)
    {
        int target = Pimm.StandPlatformIndex + (step % 2 == 0 ? 1 : -1);
        ThirdBossFightObjects.Get().GetPlatform(target).SetType(eBossFightCage.HAS_CITIZEN);
        Swipe(step % 2 == 0 ? 60f : -60f, 0f);
        Assert.Equal(target, Pimm.StandPlatformIndex);
    }

    // Pimm touches the citizens still hanging on the ring (the trigger the engine sends as they pass him), then lets
    // their climb, the scaffold's fall and the boss's reset play.
    static void RescueTheRingsCitizens(int count = int.MaxValue)
    {
        var pimm = PlayerCtrlPhase4.Instance.AM.GetComponent<Collider>();
        foreach (var citizen in UnityEngine.Object.FindObjectsOfType<Boss003Phase002CitizenCtrl>())
            if (citizen.transform.parent.name.StartsWith("Root_") && count-- > 0)
                citizen.SendMessage("OnTriggerEnter", pimm);
        Engine.Step(600);
    }

    static RotateSceneManager Ring { get { return RotateSceneManager.Get(); } }

    // Pimm frees 30 citizens cage by cage: the cage fight ends and the runner phase starts. There Pimm rescues the
    // ring's citizens twice: each time the full scaffold falls on the boss, and the second fall starts the beat-up.
    [Fact]
    public void ThirdBoss_TheFightMovesThroughItsPhases()
    {
        using (var game = new GameHost())
        using (new KeepMenuState())
        {
            LoadCageFight(game);
            Assert.Equal(eStrategy.THIRD_BOSS_FIGHT, Current);
            Assert.Equal(4, Pimm.StandPlatformIndex);
            var counter = UICageKeyCount.Get().RtRoot.GetComponentInChildren<UnityEngine.UI.Text>();
            FreeACitizen(0);
            Assert.Equal("1/30", counter.text);
            for (int i = 1; i < 30; i++) FreeACitizen(i);
            Assert.Equal("30/30", counter.text);
            Engine.Step(60);
            Assert.Equal(eStrategy.THIRD_BOSS_FIGHT_RUNNER_STAGE, Current);
            RescueTheRingsCitizens();
            Assert.Equal(1, Ring.ScaffoldFallingTimes);
            RescueTheRingsCitizens();
            Assert.Equal(eStrategy.THIRD_BOSS_FIGHT_BEAT_UP_STAGE, Current);
        }
    }

    // The beat-up's own scene starts with the fight manager made while the key counter still showed (the cage fight's
    // boss, which the phases' scenes hold too, starts ahead of the strategy and makes it): its label reads 0/30.
    [Fact]
    public void ThirdBoss_TheBeatUpsOwnSceneStartsWithTheFightManagerMade()
    {
        using (var game = new GameHost())
        using (new KeepMenuState())
        {
            game.Load(ThirdBoss + "_BeatupPhase", 10);
            Assert.Equal("0/30", UICageKeyCount.Get().RtRoot.GetComponentInChildren<UnityEngine.UI.Text>(true).text);
        }
    }

    // One moment of the beat-up as the Player's input plays it: a tap (Pimm's attack; on the beat, his perfect one), then
    // the answers to any timed attack (swipes left, down and up; a click on a frantic-tap or rail-road button).
    static void PlayBeatUp()
    {
        foreach (var swipe in new[] { Vector2.zero, Vector2.left, Vector2.down, Vector2.up })
        {
            for (int i = 0; i < (swipe == Vector2.zero ? 1 : 4); i++)
            {
                Input.SetMousePosition(new Vector3(960f, 540f, 0f) + (Vector3)(swipe * 100f * i));
                Input.SetKeys(new[] { KeyCode.Mouse0 });
                Engine.Step();
            }
            Input.SetKeys(new KeyCode[0]);
            Engine.Step();
        }
        foreach (var button in new[] { "FranticTapButton", "TrainButton" })
            if (GameObject.Find(button) != null) GameObject.Find(button).SendMessage("OnPointerClick");
    }

    // The beat-up: three passed timed attacks end in Pimm's break attack, which knocks the boss into its guard; his
    // perfect hits break the guard and beat the dizzy boss down to its fury gate, a second round down to its last-crush
    // gate; the citizens crush it back into its guard, and once that is broken the execution dropped on it wins.
    [Fact]
    public void ThirdBoss_TheBeatUpIsWonThroughTheGuardTheGatesAndTheExecution()
    {
        using (var game = new GameHost())
        using (new KeepMenuState())
        {
            UnityEngine.Random.InitState(5);
            game.Load(ThirdBoss + "_BeatupPhase", 100);
            var boss = Boss003BeatUpPhaseCtrl.Get();
            var button = UIExecution.Instance.dragExecuBtnCmp;
            int guards = 0;
            for (int i = 0; i < 400 && !button.enabled; i++)
            {
                bool blocking = boss.StateMachine.IsInState<Character.State.Boss.Boss003Phase03_Blocking>();
                PlayBeatUp();
                if (!blocking && boss.StateMachine.IsInState<Character.State.Boss.Boss003Phase03_Blocking>()) guards++;
            }
            Assert.Equal(3, guards);
            Assert.True(boss.IsInFuryMode && boss.HasLastCrush);
            Assert.True(boss.StateMachine.IsInState<Character.State.Boss.Boss003Phase03_BeatUp>());
            Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
            button.OnBeginDrag(null);
            button.OnDrag(null);
            button.OnEndDrag(null);
            Engine.Step(240);
            Assert.True(UIFighterResult.Instance.win_ResultUIObj.activeSelf);
        }
    }

    // The boss's clearing attack (when Pimm has few cages to move to) sweeps or smashes a line of cages, never Pimm's own:
    // its wind-up and hit clips land it, the broken cages are refilled, and Pimm is unhurt.
    [Fact]
    public void ThirdBoss_TheClearingAttackSparesPimmsLine()
    {
        using (var game = new GameHost())
        {
            game.Load(ThirdBoss, 130);
            ThirdBossFightManager.Get().StopBoss003Attacking();
            for (int i = 0; i < 6; i++)
            {
                // Pimm's row and column (his cage drops a row when the row below it breaks)
                int row = Pimm.StandPlatformIndex / 3, column = Pimm.StandPlatformIndex % 3;
                ThirdBossFightManager.Get().ClearAttack(ThirdBossFightObjects.Get().WIP_PimCanMoveCages());
                Engine.Step(200);
                var attack = ThirdBossFightManager.Get().LastAttackType;
                Assert.Contains(attack, new[] { eBoss003AttackType.SWIPE_A, eBoss003AttackType.SWIPE_B, eBoss003AttackType.SWIPE_C, eBoss003AttackType.SMASH_0, eBoss003AttackType.SMASH_1, eBoss003AttackType.SMASH_2 });
                Assert.NotEqual(eBoss003AttackType.SWIPE_A + row, attack);
                Assert.NotEqual(eBoss003AttackType.SMASH_0 + column, attack);
                Assert.False(ThirdBossFightObjects.Get().IsPlatformBreak);
            }
            Assert.Equal(100f, PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP);
        }
    }

    // The runner phase: the scaffold falls only once all four citizens hang on it; the first fall turns the boss
    // furious and the phase goes on.
    [Theory]
    [InlineData(3, 0)]
    [InlineData(4, 1)]
    public void ThirdBoss_TheScaffoldFallsOnceFullAndTheFirstFallTurnsTheBossFurious(int rescued, int falls)
    {
        using (var game = new GameHost())
        using (new KeepMenuState())
        {
            game.Load(ThirdBoss + "_RunnerPhase", 10);
            RescueTheRingsCitizens(rescued);
            Assert.Equal(falls, Ring.ScaffoldFallingTimes);
            Assert.Equal(falls == 1, (bool)typeof(RotateSceneManager).GetField("_isFuryMode", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Ring));
            Assert.Equal(eStrategy.THIRD_BOSS_FIGHT_RUNNER_STAGE, Current);
        }
    }

    // The beat-up opens with a timed swipe up: passed, the next attack is one of the three others (swipes, frantic
    // taps, timed taps) with Pimm unhurt; missed, it costs Pimm 10 HP and the opening comes again.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ThirdBoss_TheBeatUpOpensWithASwipeUpAndThenItsOtherAttacks(bool swipe)
    {
        using (var game = new GameHost())
        using (new KeepMenuState())
        {
            StageDataMgr.Instance.AlreadyTeachSwipePattern = true;
            game.Load(ThirdBoss + "_BeatupPhase", 150);
            var boss = Boss003BeatUpPhaseCtrl.Get();
            Assert.Equal(Boss003BeatUpPhaseCtrl.eBoss003Phase03TIA.INITIAL, boss.LastTIAType);
            Assert.True(UIIAPatterns.Get().HasPatternRunning());
            for (int i = 0; swipe && i < 4; i++)   // the pointer held down while it moves up 300 px
            {
                Input.SetMousePosition(new Vector3(960f, 540f + 100f * i, 0f));
                Input.SetKeys(new[] { KeyCode.Mouse0 });
                Engine.Step();
            }
            Input.SetKeys(new KeyCode[0]);
            for (int i = 0; i < 600 && UIIAPatterns.Get().HasPatternRunning(); i++) Engine.Step();
            for (int i = 0; i < 600 && !UIIAPatterns.Get().HasPatternRunning(); i++) Engine.Step();
            Assert.Equal(swipe ? 100f : 90f, PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP);
            Assert.Equal(swipe, boss.LastTIAType != Boss003BeatUpPhaseCtrl.eBoss003Phase03TIA.INITIAL);
        }
    }

    // The citizens freed set the boss's mode: the second phase from the 10th, fury from the 20th.
    [Theory]
    [InlineData(9, false, false)]
    [InlineData(10, true, false)]
    [InlineData(20, true, true)]
    public void ThirdBoss_FreedCitizensTurnTheBossToItsSecondPhaseThenFury(int freed, bool phase2, bool fury)
    {
        using (var game = new GameHost())
        {
            LoadCageFight(game);
            for (int i = 0; i < freed; i++) FreeACitizen(i);
            Assert.Equal(phase2, ThirdBossFightManager.Get().IsPhase2Mode);
            Assert.Equal(fury, ThirdBossFightManager.Get().IsFuryMode);
            Assert.Equal(eStrategy.THIRD_BOSS_FIGHT, Current);
        }
    }

    // A boarded cage takes Pimm's swipes as taps: the third one clears it and the next swipe climbs in.
    [Fact]
    public void ThirdBoss_ABoardedCageTakesThreeTapsBeforePimmCanEnter()
    {
        using (var game = new GameHost())
        {
            LoadCageFight(game);
            var cage = ThirdBossFightObjects.Get().GetPlatform(5);
            cage.SetType(eBossFightCage.BLOCK);
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(eBossFightCage.BLOCK, cage.Type);
                Swipe(60f, 0f);
                Assert.Equal(4, Pimm.StandPlatformIndex);
            }
            Assert.Equal(eBossFightCage.EMPTY, cage.Type);
            Swipe(60f, 0f);
            Assert.Equal(5, Pimm.StandPlatformIndex);
        }
    }
}
