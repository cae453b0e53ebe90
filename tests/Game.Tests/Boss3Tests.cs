// Job 11 (boss3): the third boss fight as the Player builds it.
using System;
using Ellerel.Character.CustomStructure;
using UnityEngine;
using Xunit;

public class Boss3Tests
{
    const string ThirdBoss = "CoreMechanicPhase4_testFighterBoss_3";

    static eStrategy Current { get { return GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId; } }

    // The keyboard test key (Space) that moves the fight on.
    static void TestKey()
    {
        SceneMenuMgr.ENABLE_KEYBOARD_TEST_FUNCTION = true;
        try
        {
            Input.SetKeys(new[] { KeyCode.Space });
            Engine.Step();
            Input.SetKeys(new KeyCode[0]);
        }
        finally { SceneMenuMgr.ENABLE_KEYBOARD_TEST_FUNCTION = false; }
    }

    // The beat-up phase turns on the menu's test map and sets the stage; both outlive the scene.
    sealed class KeepMenuState : IDisposable
    {
        readonly bool testMap = SceneMenuMgr.Instance.testMap, blocking = SceneMenuMgr.Instance.TestBlockingState;
        readonly string stage = StageDataMgr.Instance.NowStageID;
        public void Dispose()
        {
            SceneMenuMgr.Instance.testMap = testMap;
            SceneMenuMgr.Instance.TestBlockingState = blocking;
            StageDataMgr.Instance.NowStageID = stage;
        }
    }

    static PlayerCtrl3rdBossFightExt Pimm { get { return PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrl3rdBossFightExt>(); } }

    // A swipe across the screen: down, moved 60 pixels, up.
    static void Swipe(float dx, float dy)
    {
        Input.SetMousePosition(new Vector3(400f, 300f, 0f));
        Input.SetKeys(new[] { KeyCode.Mouse0 });
        Engine.Step();
        Input.SetMousePosition(new Vector3(400f + dx, 300f + dy, 0f));
        Engine.Step();
        Input.SetKeys(new KeyCode[0]);
        Engine.Step(20);
    }

    // Pimm swipes onto the cage beside him (right, then back left), its citizen waiting for him there.
    static void FreeACitizen(int step)
    {
        int target = Pimm.StandPlatformIndex + (step % 2 == 0 ? 1 : -1);
        ThirdBossFightObjects.Get().GetPlatform(target).SetType(eBossFightCage.HAS_CITIZEN);
        Swipe(step % 2 == 0 ? 60f : -60f, 0f);
        Assert.Equal(target, Pimm.StandPlatformIndex);
    }

    // Pimm frees 30 citizens cage by cage: the cage fight ends and the runner phase starts. The runner phase is moved on
    // by its test key (nothing counts the scaffold's falls that end it) into the beat-up phase.
    [Fact]
    public void ThirdBoss_TheFightMovesThroughItsPhases()
    {
        using (var game = new GameHost())
        using (new KeepMenuState())
        {
            game.Load(ThirdBoss, 10);
            Assert.Equal(eStrategy.THIRD_BOSS_FIGHT, Current);
            Assert.Equal(4, Pimm.StandPlatformIndex);
            var counter = UICageKeyCount.Get().RtRoot.GetComponentInChildren<UnityEngine.UI.Text>();
            FreeACitizen(0);
            Assert.Equal("1/30", counter.text);
            for (int i = 1; i < 30; i++) FreeACitizen(i);
            Assert.Equal("30/30", counter.text);
            Engine.Step(60);
            Assert.Equal(eStrategy.THIRD_BOSS_FIGHT_RUNNER_STAGE, Current);
            TestKey();
            Engine.Step(60);
            Assert.Equal(eStrategy.THIRD_BOSS_FIGHT_BEAT_UP_STAGE, Current);
        }
    }

    // The beat-up phase: with the execution unlocked (what the keyboard test key does), the button dropped on the boss
    // executes it; the boss is beaten and the stage is cleared.
    [Fact]
    public void ThirdBoss_TheExecutionDroppedOnTheBossBeatsIt()
    {
        using (var game = new GameHost())
        using (new KeepMenuState())
        {
            game.Load(ThirdBoss + "_BeatupPhase", 10);
            Assert.Equal(eStrategy.THIRD_BOSS_FIGHT_BEAT_UP_STAGE, Current);
            TestKey();
            Engine.Step();
            Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
            var button = UIExecution.Instance.dragExecuBtnCmp;
            button.OnBeginDrag(null);
            button.OnDrag(null);
            button.OnEndDrag(null);
            Engine.Step(240);
            Assert.True(Boss003Ctrl.Get().IsDead);
            Assert.True(UIFighterResult.Instance.win_ResultUIObj.activeSelf);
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
            game.Load(ThirdBoss, 10);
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
            game.Load(ThirdBoss, 10);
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
