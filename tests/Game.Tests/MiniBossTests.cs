// Job 12 (miniboss): the second and third mini boss fights as the Player builds them.
using UnityEngine;
using Xunit;

public class MiniBossTests : System.IDisposable
{
    // The stage string lives in a singleton: it goes back to the menu's value after each test.
    public void Dispose()
    {
        StageDataMgr.Instance.CurrentStageString = string.Empty;
    }

    static SecondMiniBossFightStrategy SecondStrategy { get { return (SecondMiniBossFightStrategy)GameplayStrategy.Get().GetCurrentStrategy(); } }

    // The trigger of the phase chunk Pimm runs through, as its trigger messenger sends it.
    static void PassPhaseTrigger()
    {
        GameObject.Find("NextPhase").SendMessage("EnterTrigger_SecondMiniBossGoToNextPhase", null, SendMessageOptions.DontRequireReceiver);
        Engine.Step(20);
    }

    // The second mini boss, entered from the map (stage 2-5): Pimm runs through the five phase triggers to the last
    // phase, whose chunk ends the track; the mini boss is caught (its ending plays, the achievement counts) and the
    // end point shows the run's result.
    [Fact]
    public void SecondMiniBoss_PimmRunsThroughThePhasesCatchesItAndTheEndPointShowsTheResult()
    {
        using (var game = new GameHost())
        {
            StageDataMgr.Instance.CurrentStageString = "2-5";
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
    // paid out, Pimm climbs out to the elevator and the stage is cleared.
    [Fact]
    public void ThirdMiniBoss_PimmRidesUpTheTowerToTheTopAndTheVanishedBombsClearTheStage()
    {
        using (var game = new GameHost())
        {
            SceneMenuMgr.Instance.ProgressPrototype = false;   // started directly, not from the map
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
            }
            finally { Time.timeScale = 1f; }
        }
    }
}
