// Job 12 (miniboss): the three mini boss fights as the Player builds them.
using Ellerel.Character.CustomStructure;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MiniBossTests : System.IDisposable
{
    // The stage a scene started directly sets lives in singletons: it goes back to the menu's values after each test.
    public void Dispose()
    {
        StageDataMgr.Instance.CurrentStageString = string.Empty;
        StageDataMgr.Instance.CurrentPlayStage = null;
        StageDataMgr.Instance.NowStageID = "Stage000";
        SceneMenuMgr.Instance.ProgressPrototype = false;
    }

    // The first mini boss: Pimm dismisses its opening message and stays in the middle lane, catching the citizen of
    // each final throw; the third one knocks the mini boss out, Pimm celebrates and the stage is cleared.
    [Fact]
    public void FirstMiniBoss_ThreeCaughtCitizensKnockItOutAndClearTheStage()
    {
        using (var game = new GameHost())
        {
            game.Load("CoreMechanicPhase4_MiniBoss_1", 40);
            Assert.True(UITutorial.Instance.grp_Msg.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            GameObject.Find("btn_Msg").SendMessage("OnSubmit", null, SendMessageOptions.DontRequireReceiver);
            Engine.Step();
            Assert.Equal(1f, Time.timeScale);

            var result = UIFighterResult.Instance.win_ResultUIObj;
            Assert.False(result.activeSelf);
            Assert.True(BossTests.StepUntil(() => result.activeSelf, 2400));
            Assert.Equal(1, BossTests.Lane);
            Assert.Equal(PlayerCtrlPhase4.Instance.PimmHPCtrl.MaxHP, PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP);
            // The result of the stage the direct start set goes through its challenge page and moves on.
            Assert.True(BossTests.StepUntil(() => SceneManager.GetActiveScene().name != "CoreMechanicPhase4_MiniBoss_1", 600));
        }
    }

    // Off the citizen's lane Pimm misses it: it bounces away, the mini boss is not hurt, the bomb of his lane hits
    // him and the stage goes on.
    [Fact]
    public void FirstMiniBoss_ACitizenMissedBouncesAwayAndTheStageGoesOn()
    {
        using (var game = new GameHost())
        {
            game.Load("CoreMechanicPhase4_MiniBoss_1", 40);
            GameObject.Find("btn_Msg").SendMessage("OnSubmit", null, SendMessageOptions.DontRequireReceiver);
            Engine.Step();
            BossTests.Swipe(-60f);
            Assert.Equal(0, BossTests.Lane);

            Engine.Step(2400);
            Assert.False(UIFighterResult.Instance.win_ResultUIObj.activeSelf);
            Assert.True(PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP < PlayerCtrlPhase4.Instance.PimmHPCtrl.MaxHP);
        }
    }

    static SecondMiniBossFightStrategy SecondStrategy { get { return (SecondMiniBossFightStrategy)GameplayStrategy.Get().GetCurrentStrategy(); } }

    // The trigger of the phase chunk Pimm runs through, as its trigger messenger sends it.
    static void PassPhaseTrigger()
    {
        GameObject.Find("NextPhase").SendMessage("EnterTrigger_SecondMiniBossGoToNextPhase", null, SendMessageOptions.DontRequireReceiver);
        Engine.Step(20);
    }

    // The second mini boss, started directly: Pimm runs through the five phase triggers to the last
    // phase, whose chunk ends the track; the mini boss is caught (its ending plays, the achievement counts) and the
    // end point shows the run's result.
    [Fact]
    public void SecondMiniBoss_PimmRunsThroughThePhasesCatchesItAndTheEndPointShowsTheResult()
    {
        using (var game = new GameHost())
        {
            game.Load("CoreMechanicPhase4_MiniBoss_2", 30);
            Assert.Equal(eSecondMiniBossPhase.A_1, SecondStrategy.GetCurrentPhase());
            for (int i = 0; i < 5; i++) PassPhaseTrigger();
            Assert.Equal(eSecondMiniBossPhase.E_1, SecondStrategy.GetCurrentPhase());
            Assert.True(SceneObjectManager.Get().CallFinalChunk);

            int achieved = AchievementDataMgr.Instance.GetCurrentAchievementDataValue("ACHIEVE02");
            GameObject.Find("MiniBoss002").SendMessage("DoNext");
            Engine.Step(150);
            Assert.Equal(achieved + 1, AchievementDataMgr.Instance.GetCurrentAchievementDataValue("ACHIEVE02"));
            Assert.True(GameObject.Find("EndingParticle") != null);
            Assert.True(SceneObjectManager.Get().AlreadyFinalChunk);

            var result = (GameObject)typeof(UIBonusRunner).GetField("win_BonusRunnerResult",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(UIBonusRunner.Instance);
            Assert.False(result.activeSelf);
            var pimm = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlRunnerExt>();
            pimm.OnBodyTriggerEnter(GameObject.Find("EndPointCollider").GetComponent<Collider>());
            Engine.Step(200);
            Assert.True(result.activeSelf);
        }
    }

    // Pimm jumps on a swipe up until the last phase, where jumping is blocked; a trigger past the last phase keeps it.
    [Theory]
    [InlineData(4, eSecondMiniBossPhase.D_1, true)]
    [InlineData(6, eSecondMiniBossPhase.E_1, false)]
    public void SecondMiniBoss_PhaseTriggersMoveThePhaseOnAndTheLastOneBlocksTheJump(int triggers, eSecondMiniBossPhase phase, bool jumps)
    {
        using (var game = new GameHost())
        {
            game.Load("CoreMechanicPhase4_MiniBoss_2", 30);
            for (int i = 0; i < triggers; i++) PassPhaseTrigger();
            Assert.Equal(phase, SecondStrategy.GetCurrentPhase());
            foreach (var touch in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended })
            {
                Input.SetTouches(new Touch { fingerId = 0, phase = touch, position = new Vector2(100, touch == TouchPhase.Began ? 100 : 300) });
                Engine.Step();
            }
            Input.SetTouches();
            var pimm = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlRunnerExt>();
            Assert.Equal(jumps, pimm.CharStateMachine.IsInState<Character.State.Pim.Runner.RunnerJumpUp>());
        }
    }

    // The third mini boss: the countdown starts the scroll; Pimm rides up the cage tower with the camera to its top,
    // where his input locks and the mini bosses take their last bags; their clip vanishes the bombs, the seeds are
    // paid out, Pimm climbs out to the elevator and the stage is cleared; its result screen moves on.
    [Fact]
    public void ThirdMiniBoss_PimmRidesUpTheTowerToTheTopAndTheVanishedBombsClearTheStage()
    {
        using (var game = new GameHost())
        {
            game.Load("CoreMechanicPhase4_MiniBoss_3", 10);
            var manager = ThirdMiniBossFightManager.Get();
            float y = PlayerCtrlPhase4.Instance.transform.position.y;
            // The minute of climbing and the ending, run ten times as fast.
            Time.timeScale = 10f;
            try
            {
                for (int i = 0; i < 600 && !manager.HasLockInputAndMoveToCenter; i++) Engine.Step();
                Assert.True(manager.HasLockInputAndMoveToCenter);
                Assert.True(PlayerCtrlPhase4.Instance.transform.position.y > y);
                Engine.Step(10);
                var boss = GameObject.Find("MiniBoss003_0").GetComponent<Animator>();
                Assert.True(boss.GetCurrentAnimatorStateInfo(0).IsName("LastBag"));

                var counter = UICollectedSeed.Get();
                int seeds = counter.CurrentCollected;
                var result = UIFighterResult.Instance.win_ResultUIObj;
                Assert.False(result.activeSelf);
                manager.gameObject.SendMessage("DoVanishBomb", boss);
                Engine.Step(130);
                Assert.True(counter.CurrentCollected > seeds);   // the reward seeds are paid out
                Assert.False(GameObject.Find("BombBag") != null);
                Assert.True(result.activeSelf);
                Engine.Step(120);   // the challenge page, then on to the menu (or the map)
                Assert.NotEqual("CoreMechanicPhase4_MiniBoss_3", SceneManager.GetActiveScene().name);
            }
            finally { Time.timeScale = 1f; }
        }
    }

    // The plank detector on the third mini boss's stage camera: a cage passing it boarded up or with its citizen
    // fails the break-all-planks challenge, an emptied one does not; only a cage's own collider counts.
    [Theory]
    [InlineData(eBossFightCage.EMPTY, "Collider", true)]
    [InlineData(eBossFightCage.BLOCK, "Collider", false)]
    [InlineData(eBossFightCage.BLOCK, "Cage", true)]
    public void ThirdMiniBoss_ACagePassingThePlankDetectorUnbrokenFailsTheChallenge(eBossFightCage type, string part, bool allBroken)
    {
        using (var game = new GameHost())
        {
            game.Load("CoreMechanicPhase4_MiniBoss_3", 10);
            var cage = Object.FindObjectOfType<BossFightCageCtrl>();
            cage.SetType(type);
            var collider = part == "Collider" ? cage.transform.Find("Collider").gameObject : cage.gameObject;
            if (collider.GetComponent<Collider>() == null) collider.AddComponent<BoxCollider>();
            Assert.True(PrototypePhase4Manager.Instance.BreakAllWoodPlanks);
            GameObject.Find("PlankDetect").SendMessage("OnTriggerEnter", collider.GetComponent<Collider>());
            Assert.Equal(allBroken, PrototypePhase4Manager.Instance.BreakAllWoodPlanks);
        }
    }
}
