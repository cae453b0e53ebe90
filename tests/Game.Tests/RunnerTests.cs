// Runner: the runner stage (strategy TEST_RUNNER): the count-down, Pimm running on the chunk track with the
// distance bar following, jumping on a swipe, collecting seeds, beating a waiting enemy with a tap in its wind-up,
// caught by runner cars, hurt by obstacles; the time runs out, the final chunk comes and its end point shows the result.
using Character.State.Pim.Runner;
using UnityEngine;
using Xunit;

public class RunnerTests : System.IDisposable
{
    // The stage choice and test-mode flag live in singletons: they go back to the menu's values after each test.
    public void Dispose()
    {
        StageDataMgr.Instance.NowStageID = "Stage000";
        StageDataMgr.Instance.CurrentStageString = string.Empty;
        SceneMenuMgr.Instance.testNewRunner = true;
        FighterTests.ResetMapChoices();
        StageDataMgr.Instance.CurrentCollectSeedsCount = 0;
    }

    static PlayerCtrlRunnerExt Pimm { get { return PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlRunnerExt>(); } }
    static Collider Body { get { return Pimm.GetAnimator().GetComponent<CapsuleCollider>(); } }
    static Ellerel.Manager.CustomStructure.RunnerResultRecord Record { get { return RunnerExtendManager.Get().ResultRecord; } }

    // The stage as the map's choice leaves it: the runner stage 1-3 (StageR001, runner data Runner001).
    static void LoadRunnerStage(GameHost game, bool testMode = true)
    {
        StageDataMgr.Instance.NowStageID = "StageR001";
        StageDataMgr.Instance.CurrentStageString = "1-3";
        SceneMenuMgr.Instance.testNewRunner = testMode;
        game.Load("CoreMechanicPhase4_testRunnerStage", 2);
    }

    // A finger swiping up the screen.
    static readonly Vector2[] SwipeUp = { new Vector2(100, 100), new Vector2(100, 300), new Vector2(100, 300) };

    static void CollectSeeds(int count)
    {
        var seeds = Object.FindObjectsOfType<CollectibleSeed>();
        for (int i = 0; i < count; i++) seeds[i].SendMessage("OnTriggerEnter", Body);
        Engine.Step(30);
    }

    static void Tap()
    {
        Input.SetKeys(new[] { KeyCode.Mouse0 });
        Engine.Step();
        Input.SetKeys(new KeyCode[0]);
        Engine.Step();
    }

    // The waiting enemy's animator has played its hit and stays beaten.
    static bool EnemyBeaten
    {
        get { return GameObject.Find("RunnerWaitingEnemy").GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Beaten"); }
    }

    // The scene started directly, as the Player starts it: the stage 1-3 is played as the map would set it.
    [Fact]
    public void PimmJumpsCollectsASeedBeatsAnEnemyAndTheRunEndsAtTheGoalWhenTimeIsOut()
    {
        using (var game = new GameHost())
        {
            StageDataMgr.Instance.NowStageID = "Stage000";
            game.Load("CoreMechanicPhase4_testRunnerStage", 2);
            Assert.True(Pimm.CharStateMachine.IsInState<RunnerIdle>());
            var icon = UIRunnerDistanceBar.Get().GetPlayerIcon().transform;
            float z = Pimm.transform.position.z, iconX = icon.position.x;
            Engine.Step(10);
            Assert.True(Pimm.transform.position.z > z);
            Assert.True(icon.position.x > iconX);   // the distance bar follows Pimm

            GameHost.Finger(0, SwipeUp);
            Assert.True(Pimm.CharStateMachine.IsInState<RunnerJumpUp>());
            CollectSeeds(2);
            Assert.Equal(2, UICollectedSeed.Get().CurrentCollected);

            // Pimm rides into a waiting enemy's wind-up: a tap attacks and beats it, and its attack no longer comes.
            GameObject.Find("WindUpTrigger").SendMessage("OnTriggerEnter", Body);
            Tap();
            Assert.True(Pimm.CharStateMachine.IsInState<RunnerAttack>());
            GameObject.Find("AttackTrigger").SendMessage("OnTriggerEnter", Body);
            Engine.Step(60);
            Assert.True(EnemyBeaten);
            Assert.True(Pimm.CharStateMachine.IsInState<RunnerIdle>());
            Assert.Equal(2, UICollectedSeed.Get().CurrentCollected);

            Engine.Step(60 * 60);   // 60 s of run time in all
            Assert.Equal(60, Record.TimeSpent);
            Assert.True(SceneObjectManager.Get().AlreadyFinalChunk);
            var result = (GameObject)typeof(UIBonusRunner).GetField("win_BonusRunnerResult",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(UIBonusRunner.Instance);
            Assert.False(result.activeSelf);

            Body.SendMessage("OnTriggerEnter", GameObject.Find("EndPointCollider").GetComponent<Collider>());
            Assert.True(Pimm.IsControlLock);
            Engine.Step(60 * 3 + 2);
            Assert.True(result.activeSelf);
        }
    }

    // A jump rises, then Pimm's graph hands him to RunnerFall, which brings him down; he lands, rides on and jumps
    // again. An obstacle hurts him and he rides on after the hurt clip.
    [Fact]
    public void PimmLandsAfterAJumpJumpsAgainAndRidesOnAfterAHurt()
    {
        using (var game = new GameHost())
        {
            LoadRunnerStage(game);
            GameHost.Finger(0, SwipeUp);
            Engine.Step(20);
            Assert.True(Pimm.JumpLocator.localPosition.y > 10f);
            Engine.Step(10);
            Assert.True(Pimm.CharStateMachine.IsInState<RunnerFall>());
            Engine.Step(40);
            Assert.True(Pimm.CharStateMachine.IsInState<RunnerIdle>());
            Assert.Equal(0f, Pimm.JumpLocator.localPosition.y);

            GameHost.Finger(0, SwipeUp);
            Assert.True(Pimm.CharStateMachine.IsInState<RunnerJumpUp>());
            Engine.Step(70);
            GameObject.Find("Obstacle").SendMessage("OnTriggerEnter", Body);
            Assert.True(Pimm.CharStateMachine.IsInState<RunnerGetHurt>());
            Engine.Step(60);
            Assert.True(Pimm.CharStateMachine.IsInState<RunnerIdle>());
        }
    }

    // 1-3 entered from the map at the progress of 1-3: the run's end records the stage (its goals met: HP and no
    // hamster dropped, not the 30 seeds; the progress that opens 1-10; the run's seeds added to the player's). A run
    // whose obstacles take all of Pimm's HP opens the fail page and records nothing. No car comes after either end.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheRunsEndRecordsTheStageAndALostRunOpensTheFailPage(bool won)
    {
        using (var game = new GameHost())
        {
            var stage = game.EnterFromMap("StageR001");
            int index = StageDataMgr.Instance.LstGameStage.IndexOf(stage);
            LoadRunnerStage(game);
            CollectSeeds(2);
            if (won)
            {
                Engine.Step(60 * 62);   // the run time, then the final chunk comes
                Body.SendMessage("OnTriggerEnter", GameObject.Find("EndPointCollider").GetComponent<Collider>());
            }
            else
                for (int i = 0; i < 1200 && PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP > 0; i++)
                {
                    var obstacle = Object.FindObjectOfType<HurtObstacle>();   // the next one laid on the track
                    if (obstacle != null) obstacle.SendMessage("OnTriggerEnter", Body);
                    Engine.Step();
                }
            Engine.Step(60 * 3 + 2);
            int cars = PrototypePhase4Manager.Instance.RegularEnemiesInRunner.Count;
            Engine.Step(60 * 30);   // no car comes after the run's end

            Assert.Equal(cars, PrototypePhase4Manager.Instance.RegularEnemiesInRunner.Count);
            Assert.Equal(!won, UIFighterResult.Instance.win_ResultUIObj.activeSelf);
            Assert.Equal(won ? index + 1 : 0, HamsterSave.GetInt("WorldProgression"));
            Assert.Equal(won ? 2 : 0, HamsterSave.GetInt("GameStage" + index + "Star"));
            Assert.Equal(won ? "011" : "000", HamsterSave.GetString("GameStage" + index + "CLGCode", "000"));
            Assert.Equal(won ? 2 : 0, HamsterSave.GetInt("CurrentCollectSeedsCount"));
        }
    }

    // A waiting enemy: a tap in its wind-up beats it; without the tap its attack hurts Pimm and takes his seeds; a tap
    // with no enemy winding up is no attack.
    [Theory]
    [InlineData(true, true, true, false)]
    [InlineData(true, false, false, true)]
    [InlineData(false, true, false, false)]
    public void ATapInAWindUpBeatsTheEnemyElseItsAttackHurts(bool windUp, bool tap, bool beaten, bool hurt)
    {
        using (var game = new GameHost())
        {
            LoadRunnerStage(game);
            CollectSeeds(2);
            if (windUp) GameObject.Find("WindUpTrigger").SendMessage("OnTriggerEnter", Body);
            if (tap) Tap();
            Assert.Equal(beaten, Pimm.CharStateMachine.IsInState<RunnerAttack>());
            GameObject.Find("AttackTrigger").SendMessage("OnTriggerEnter", Body);
            Engine.Step(31);

            Assert.Equal(beaten, EnemyBeaten);
            Assert.Equal(hurt, Pimm.CharStateMachine.IsInState<RunnerGetHurt>());
            Assert.Equal(hurt ? 0 : 2, UICollectedSeed.Get().CurrentCollected);
        }
    }

    // A car catching Pimm: a regular one hurts Pimm and takes up to 5 seeds; a jailer is caught for a star and goes.
    [Theory]
    [InlineData(eRunnerEnemyType.REGULAR, true, 0, 0)]
    [InlineData(eRunnerEnemyType.JAILER, false, 2, 1)]
    public void ACaughtCarHurtsPimmOrGivesAStar(eRunnerEnemyType type, bool hurt, int seedsLeft, int stars)
    {
        using (var game = new GameHost())
        {
            LoadRunnerStage(game);
            CollectSeeds(2);
            SceneMenuMgr.Instance.testNewRunner_CatchLRGCarCount = 0;
            var car = PrototypePhase4Manager.Instance.CreateRunnerEnemy(type);
            Engine.Step(60);
            car.AM.SendMessage("OnTriggerEnter", Body);   // the car's body meeting Pimm's
            car.AM.SendMessage("OnTriggerEnter", Body);   // a second touch of the same car counts no more
            Engine.Step();

            Assert.Equal(hurt, Pimm.CharStateMachine.IsInState<RunnerGetHurt>());
            Assert.Equal(seedsLeft, UICollectedSeed.Get().CurrentCollected);
            Assert.Equal(stars, UIRunnerStarCounter.Get().CurrentStarCount);
            Assert.Equal(!hurt, car == null);
        }
    }

    // An obstacle hurts Pimm (HP, a seed, a crash) once; a second one during the 0.5 s invincibility after a hit does
    // nothing.
    [Fact]
    public void AnObstacleHurtsOnceThenPimmIsInvincibleForAMoment()
    {
        using (var game = new GameHost())
        {
            LoadRunnerStage(game);
            CollectSeeds(2);
            int hp = (int)PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP;
            var obstacle = GameObject.Find("Obstacle");
            obstacle.SendMessage("OnTriggerEnter", Body);
            obstacle.SendMessage("OnTriggerEnter", Body);

            Assert.Equal(hp - 10, (int)PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP);
            Assert.Equal(1, UICollectedSeed.Get().CurrentCollected);
            Assert.Equal(1, Record.Crashed);
            Assert.True(Pimm.IsStayingInHurtObstacle);
        }
    }

    // When the time is out: in the test mode the final chunk is called and the result waits for the end point;
    // otherwise the result shows at once.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TimeOutCallsTheFinalChunkOrShowsTheResult(bool testMode)
    {
        using (var game = new GameHost())
        {
            LoadRunnerStage(game, testMode);
            Engine.Step(60 * 61);

            Assert.Equal(testMode, SceneObjectManager.Get().CallFinalChunk);
            Assert.Equal(!testMode, Pimm.IsControlLock);
        }
    }
}
