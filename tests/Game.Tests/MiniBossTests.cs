// Miniboss: the three mini boss fights as the Player builds them, each won and lost from the player's input.
using Ellerel.Character.CustomStructure;
using Ellerel.Utility.CustomStructure;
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

    static HPCtrl PimmHP { get { return PlayerCtrlPhase4.Instance.PimmHPCtrl; } }

    static bool FailPageOpen
    {
        get
        {
            var result = UIFighterResult.Instance;
            return result.win_ResultUIObj.activeSelf && result.grp_FailUIObj.activeSelf && !result.grp_SuccessUIObj.activeSelf;
        }
    }

    static void LoadFirstMiniBoss(GameHost game)
    {
        game.Load("CoreMechanicPhase4_MiniBoss_1", 40);
        GameObject.Find("btn_Msg").SendMessage("OnSubmit", null, SendMessageOptions.DontRequireReceiver);
        Engine.Step();
    }

    // The first mini boss's rounds aim their bombs and citizens at the lanes: Pimm moves right (a bomb comes down the
    // middle, then the left and the middle; the citizen comes right), then two lanes left, then back to the middle; each
    // caught citizen flies back at the mini boss, the third knocks it out, unhurt Pimm celebrates and the stage is cleared.
    [Fact]
    public void FirstMiniBoss_LaneMovesDodgeItsBombsAndCatchTheCitizensThatKnockItOut()
    {
        using (var game = new GameHost())
        {
            LoadFirstMiniBoss(game);
            var result = UIFighterResult.Instance.win_ResultUIObj;
            Engine.Step(250);
            // Its stage (1-MiniBoss) shows the hint of the lane moves once the opening message is dismissed.
            Assert.Equal("Swipe left or right to dodge", GameObject.Find("lab_Text_RunnerTouch1").GetComponent<TMPro.TextMeshProUGUI>().text);
            BossTests.Swipe(60f);
            Assert.Equal(2, BossTests.Lane);
            Engine.Step(320);
            BossTests.Swipe(-60f);
            BossTests.Swipe(-60f);
            Assert.Equal(0, BossTests.Lane);
            Engine.Step(360);
            BossTests.Swipe(60f);
            Assert.False(result.activeSelf);
            Assert.True(BossTests.StepUntil(() => result.activeSelf, 2400));
            Assert.Equal(PimmHP.MaxHP, PimmHP.NowHP);
            // The result of the stage the direct start set goes through its challenge page and moves on.
            Assert.True(BossTests.StepUntil(() => SceneManager.GetActiveScene().name != "CoreMechanicPhase4_MiniBoss_1", 600));
        }
    }

    // Left in the middle lane Pimm misses the citizens and takes the bombs: they knock him out (the last one bursts on him
    // like the others, though the scene has no first boss) and his KO opens the fail page.
    [Fact]
    public void FirstMiniBoss_WithoutLaneMovesItsBombsKnockPimmOut()
    {
        using (var game = new GameHost())
        {
            LoadFirstMiniBoss(game);
            Assert.True(BossTests.StepUntil(() => PimmHP.NowHP <= 0f, 4000));
            Assert.Equal(1, BossTests.Lane);
            Assert.True(BossTests.StepUntil(() => FailPageOpen, 300));
            Assert.Empty(Object.FindObjectsOfType<BombCtrl>());
        }
    }

    static SecondMiniBossFightStrategy SecondStrategy { get { return (SecondMiniBossFightStrategy)GameplayStrategy.Get().GetCurrentStrategy(); } }
    static Collider RunnerBody { get { return PlayerCtrlPhase4.Instance.AM.GetComponent<Collider>(); } }

    // Pimm entering the phase trigger of the chunk he runs through (the physics trigger its messenger hands on).
    static void PassPhaseTrigger()
    {
        GameObject.Find("NextPhase").SendMessage("OnTriggerEnter", RunnerBody);
        Engine.Step();
    }

    // The projectile of that kind in flight, if any.
    static RunnerBossProjectileObject Flying(eBossProjectileType type)
    {
        foreach (var projectile in Object.FindObjectsOfType<RunnerBossProjectileObject>())
            if (projectile.gameObject.activeInHierarchy && projectile.ObjectType == type) return projectile;
        return null;
    }

    // The second mini boss, started directly: a phase trigger is refused until the phase has lasted its minimum stay; in
    // each phase the mini boss throws its bombs (its throw clip) and citizens; Pimm jumps none of them and lets none
    // touch him. The last phase (no jumping) is survived, the mini boss is caught, and the end point shows the result.
    [Fact]
    public void SecondMiniBoss_ItsPhasesThrowBombsAndCitizensAndSurvivingThemCatchesIt()
    {
        using (var game = new GameHost())
        {
            game.Load("CoreMechanicPhase4_MiniBoss_2", 30);
            PassPhaseTrigger();
            Assert.Equal(eSecondMiniBossPhase.A_1, SecondStrategy.GetCurrentPhase());
            var boss = MiniBoss002Ctrl.Get().GetComponent<Animator>();
            Assert.True(BossTests.StepUntil(() => Flying(eBossProjectileType.BOMB) != null, 400));
            Assert.True(boss.GetCurrentAnimatorStateInfo(0).IsName("Throw1"));   // A's low bombs
            bool citizen = false;
            foreach (var phase in new[] { eSecondMiniBossPhase.B_1, eSecondMiniBossPhase.B_2, eSecondMiniBossPhase.C_1, eSecondMiniBossPhase.D_1, eSecondMiniBossPhase.E_1 })
            {
                for (int i = 0; i < 600; i++) { Engine.Step(); citizen |= Flying(eBossProjectileType.CITIZEN) != null; }
                PassPhaseTrigger();
                Assert.Equal(phase, SecondStrategy.GetCurrentPhase());
            }
            Assert.True(citizen);

            int achieved = AchievementDataMgr.Instance.GetCurrentAchievementDataValue("ACHIEVE02");
            Assert.False(GameObject.Find("EndingParticle") != null);
            Engine.Step(20 * 60 + 90);   // the survive mode
            Assert.True(GameObject.Find("EndingParticle") != null);
            Assert.Equal(achieved + 1, AchievementDataMgr.Instance.GetCurrentAchievementDataValue("ACHIEVE02"));
            Assert.True(BossTests.StepUntil(() => GameObject.Find("EndPointCollider") != null, 300));

            var result = (GameObject)typeof(UIBonusRunner).GetField("win_BonusRunnerResult",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(UIBonusRunner.Instance);
            Assert.False(result.activeSelf);
            RunnerBody.SendMessage("OnTriggerEnter", GameObject.Find("EndPointCollider").GetComponent<Collider>());
            Engine.Step(200);
            Assert.True(result.activeSelf);
            Assert.Equal(PimmHP.MaxHP, PimmHP.NowHP);
        }
    }

    // Each bomb of the mini boss that reaches Pimm (not jumped) hurts him; they knock him out and the fail page opens.
    [Fact]
    public void SecondMiniBoss_ItsBombsReachingPimmKnockHimOut()
    {
        using (var game = new GameHost())
        {
            game.Load("CoreMechanicPhase4_MiniBoss_2", 30);
            for (int i = 0; i < 3000 && PimmHP.NowHP > 0; i++)
            {
                var bomb = Flying(eBossProjectileType.BOMB);
                if (bomb != null) bomb.SendMessage("OnTriggerEnter", RunnerBody);
                Engine.Step();
            }
            Assert.Equal(0f, PimmHP.NowHP);
            Assert.True(BossTests.StepUntil(() => FailPageOpen, 300));
        }
    }

    static PlayerCtrl3rdBossFightExt CagePimm { get { return PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrl3rdBossFightExt>(); } }

    // The third mini boss: the tower scrolls up and Pimm climbs with it until the boarded floor stops him; a swipe into a
    // boarded cage beside him taps it, a swipe right moves him a column, under the boards still; his swipes up tap them
    // (three break them) and he climbs on. At the top
    // the mini bosses take their last bags, whose clip vanishes the bombs: the seeds are paid out, Pimm climbs out and the
    // stage is cleared; its result screen moves on. (The climb to the boards played four times as fast, a quarter of the
    // way to the next cage a frame, within the half unit Pimm looks ahead; the rest of the minute's scroll ten times.)
    [Fact]
    public void ThirdMiniBoss_SwipesMovePimmThroughTheBoardsAndTheLastBagsClearTheStage()
    {
        using (var game = new GameHost())
        {
            game.Load("CoreMechanicPhase4_MiniBoss_3", 10);
            var pimm = CagePimm.transform;
            var boarded = ThirdBossFightObjects.Get().GetPlatform(11);
            Assert.Equal(eBossFightCage.BLOCK, boarded.Type);
            Time.timeScale = 4f;
            try
            {
                float stopped = 0f;
                Assert.True(BossTests.StepUntil(() =>
                {
                    stopped = pimm.position.y;
                    Engine.Step();
                    return stopped == pimm.position.y && ThirdMiniBossFightManager.Get().CameraMove.y > 0f;
                }, 200));
                Assert.True(stopped > 13f);   // climbed from the floor he started on to the one under the boards
                Engine.Step(10);
                Assert.Equal(stopped, pimm.position.y);
                Time.timeScale = 1f;
                Boss3Tests.Swipe(-60f, 0f);   // the cage on the left is boarded too: the swipe taps it
                Assert.Equal(0f, pimm.position.x);
                Boss3Tests.Swipe(60f, 0f);
                Assert.Equal(13f, pimm.position.x);
                for (int i = 0; i < 3; i++) Boss3Tests.Swipe(0f, 60f);
                Assert.Equal(eBossFightCage.EMPTY, boarded.Type);
                Assert.True(pimm.position.y > stopped);

                var counter = UICollectedSeed.Get();
                int seeds = counter.CurrentCollected;
                var result = UIFighterResult.Instance.win_ResultUIObj;
                Time.timeScale = 10f;
                Assert.True(BossTests.StepUntil(() => ThirdMiniBossFightManager.Get().HasLockInputAndMoveToCenter, 600));
                Assert.False(result.activeSelf);
                Assert.True(BossTests.StepUntil(() => result.activeSelf, 100));
                Assert.True(counter.CurrentCollected > seeds);   // the reward seeds are paid out
                Assert.False(GameObject.Find("BombBag") != null);
                Assert.True(PimmHP.NowHP > 0f);
                Assert.True(BossTests.StepUntil(() => SceneManager.GetActiveScene().name != "CoreMechanicPhase4_MiniBoss_3", 100));
            }
            finally { Time.timeScale = 1f; }
        }
    }

    // The mini bosses drop their bombs from above the view down the tower's columns (the first stage's down the middle,
    // where Pimm climbs); a bomb whose trigger meets his body hurts him by its damage and leaves him invincible a while.
    // (Played four times as fast.)
    [Fact]
    public void ThirdMiniBoss_ABombDroppedDownPimmsColumnHurtsHimWhereItMeetsHim()
    {
        using (var game = new GameHost())
        {
            game.Load("CoreMechanicPhase4_MiniBoss_3", 10);
            var pimm = CagePimm.transform;
            Time.timeScale = 4f;
            try
            {
                GameObject bomb = null;
                Assert.True(BossTests.StepUntil(() => (bomb = GameObject.Find("ThirdMiniBossBomb")) != null, 600));
                Assert.True(bomb.transform.position.y > pimm.position.y + 10f);
                Assert.True(BossTests.StepUntil(() => bomb.transform.position.y < pimm.position.y + 3f, 100));
                Assert.Equal(pimm.position.x, bomb.transform.position.x);
                float hp = PimmHP.NowHP;
                bomb.SendMessage("OnTriggerEnter", pimm.GetComponentInChildren<CapsuleCollider>());
                Assert.Equal(hp - 10f, PimmHP.NowHP);
                Assert.True(PlayerCtrlPhase4.Instance.IsInvincible);
                Assert.False(bomb.activeSelf);
            }
            finally { Time.timeScale = 1f; }
        }
    }

    // Left under the boarded floor, Pimm falls behind as the tower scrolls on: off the screen's bottom the fall hurts him
    // and puts him back on an emptied cage in view (played four times as fast). Swiped down again and again, he keeps
    // falling; the fall that takes his last HP knocks him out (his controller in this fight holds the hurt and the KO)
    // and his KO clip opens the fail page.
    [Fact]
    public void ThirdMiniBoss_FallingOffTheScreenHurtsPimmUntilHisHPIsGoneAndKnocksHimOut()
    {
        using (var game = new GameHost())
        {
            game.Load("CoreMechanicPhase4_MiniBoss_3", 10);
            Time.timeScale = 4f;
            try { Assert.True(BossTests.StepUntil(() => PimmHP.NowHP < PimmHP.MaxHP, 300)); }
            finally { Time.timeScale = 1f; }
            Assert.Equal(PimmHP.MaxHP - 10f, PimmHP.NowHP);
            var cage = ThirdBossFightObjects.Get().GetPlatform(CagePimm.StandPlatformIndex);
            Assert.Equal(eBossFightCage.EMPTY, cage.Type);
            Assert.True(PlayerCtrlPhase4.Instance.CostumeCtrl.GetCurrentCostume().GetMeshes(eBitCostumePart.ALL)[0].IsVisibleFrom(Camera.main));
            for (int i = 0; i < 80 && PimmHP.NowHP > 0f; i++)
            {
                Boss3Tests.Swipe(0f, -60f);
                Engine.Step(20);
            }
            Assert.Equal(0f, PimmHP.NowHP);
            Assert.True(BossTests.StepUntil(() => FailPageOpen, 200));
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
            Assert.True(PrototypePhase4Manager.Instance.BreakAllWoodPlanks);
            GameObject.Find("PlankDetect").SendMessage("OnTriggerEnter", collider.GetComponent<Collider>());
            Assert.Equal(allBroken, PrototypePhase4Manager.Instance.BreakAllWoodPlanks);
        }
    }
}
