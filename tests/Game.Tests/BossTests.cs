// Boss1 and boss3: the boss fights as the Player builds them (the mini bosses' are in MiniBossTests).
using System;
using Character.State.Boss;
using Character.State.Pim.BossFight;
using Ellerel.Character.CustomStructure;
using Ellerel.Utility.CustomStructure;
using UnityEngine;
using Xunit;

public class BossTests
{
    const string FirstBoss = "CoreMechanicPhase4_testFighterBoss";

    static Boss001Ctrl Boss { get { return Boss001Ctrl.Get(); } }

    // The first boss's scene, its throws and attacks drawn from a fixed sequence.
    static void LoadFirstBoss(GameHost game)
    {
        UnityEngine.Random.InitState(7);
        game.Load(FirstBoss, 10);
    }

    // A tap of the screen, in its middle: pressed one frame, released the next.
    static void Tap()
    {
        Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
        Input.SetKeys(new[] { KeyCode.Mouse0 });
        Engine.Step();
        Input.SetKeys(new KeyCode[0]);
        Engine.Step();
    }

    // The boss throws a citizen at the lane Pimm stands on, Pimm catches it and it flies back at the boss.
    static void CatchCitizen()
    {
        BossFightManager.Get().DoThrowProjectileFull(1, eBossProjectileType.CITIZEN);
        Engine.Step(150);
    }

    // Frames until the condition holds (at most max); false if it never did.
    internal static bool StepUntil(Func<bool> condition, int max)
    {
        for (int i = 0; i < max && !condition(); i++) Engine.Step();
        return condition();
    }

    // A swipe across the screen: down, moved sideways (60 pixels: a lane), up.
    internal static void Swipe(float dx)
    {
        var to = new Vector2(400f + dx, 300f);
        GameHost.Finger(2, new Vector2(400f, 300f), to, to);
    }

    internal static int Lane { get { return PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlBossFightExt>().CurrentLocIndex; } }

    // The boss laid down by three caught citizens, waiting for Pimm's hits.
    static void LayTheBossDown()
    {
        for (int i = 0; i < 3; i++) CatchCitizen();
        Assert.True(StepUntil(() => Boss.IsInState<Boss001_BeatUp>(), 200));
    }

    [Fact]
    public void FirstBoss_CaughtCitizensLayTheBossDownAndPimmsHitsBeatIt()
    {
        using (var game = new GameHost())
        {
            bool cleared = false;
            Action onClear = () => cleared = true;
            BossFightManager.OnGameClearEvent += onClear;
            try
            {
                LoadFirstBoss(game);
                SceneMenuMgr.Instance.ProgressPrototype = true;   // entered from the map
                Assert.True(Boss.IsInState<Boss001_Idle>());
                Assert.True(PlayerCtrlPhase4.Instance.IsInState<BossFightIdle>());
                float maxHP = Boss.HpCtrl.MaxHP;

                LayTheBossDown();
                Assert.True(PlayerCtrlPhase4.Instance.IsInState<BossFightAttacking>());

                Tap();
                Engine.Step(20);
                Assert.Equal(maxHP - PlayerCtrlPhase4.Instance.PimmAttackDamage, Boss.HpCtrl.NowHP);
                Assert.Equal(1, PrototypePhase4Manager.Instance.HitEnemyCounter);   // the clip's hit event

                // The last stand (what the keyboard test key does): one hit left.
                SceneMenuMgr.ENABLE_KEYBOARD_TEST_FUNCTION = true;
                try
                {
                    Input.SetKeys(new[] { KeyCode.Space });
                    Engine.Step();
                    Input.SetKeys(new KeyCode[0]);
                }
                finally { SceneMenuMgr.ENABLE_KEYBOARD_TEST_FUNCTION = false; }
                Assert.True(StepUntil(() => Boss.IsInState<Boss001_BeatUp>(), 200));
                Tap();
                Assert.True(StepUntil(() => cleared, 400));
                Assert.True(UIFighterResult.Instance.win_ResultUIObj.activeSelf);
                Assert.Equal(0f, Boss.HpCtrl.NowHP);
                Assert.True(Boss.IsDead);
                Assert.True(PrototypePhase4Manager.Instance.IsGameEnd);
            }
            finally { BossFightManager.OnGameClearEvent -= onClear; }
        }
    }

    // The boss's hand attack: its clip's hit event lands the hand on the lanes of the attack type; Pimm loses the
    // attack's damage when he stands under it and is not invincible.
    [Theory]
    [InlineData(eBoss001AttackType.RIGHT_HAND_A_0, false, false)]
    [InlineData(eBoss001AttackType.LEFT_HAND_A_1, false, true)]
    [InlineData(eBoss001AttackType.DOUBLE_HAND_A_12, false, true)]
    [InlineData(eBoss001AttackType.LEFT_HAND_A_1, true, false)]
    public void FirstBoss_TheHandHitsPimmOnlyOnTheAttackedLane(eBoss001AttackType type, bool invincible, bool hit)
    {
        using (var game = new GameHost())
        {
            LoadFirstBoss(game);
            var pimmHP = PlayerCtrlPhase4.Instance.PimmHPCtrl;
            if (invincible) PlayerCtrlPhase4.Instance.EnableInvincible(5f);
            // The wind-up as the boss's attack loop starts it (Pimm stands in the middle lane).
            Boss.Animator.SetInteger(HashIDs.GenericType, (int)type);
            Boss.Animator.SetTrigger(HashIDs.DoRegularWindUp);
            Engine.Step(80);
            Assert.True(Boss.IsInState<Boss001_Attacking>());
            float damage = HamsterdamParameter.Instance.UsingParam.Boss1Parameter.AttackDamage;
            Assert.Equal(pimmHP.MaxHP - (hit ? damage : 0f), pimmHP.NowHP);
        }
    }

    // Projectiles on Pimm's lane: a bomb hits him (he is beaten up, then back to idle), a shaped object (a T shows its T
    // model) is dodged back at the boss and hurts it.
    [Theory]
    [InlineData(eBossProjectileType.BOMB, 10f, 0)]
    [InlineData(eBossProjectileType.T_SHAPE_OBJECT, 0f, 1)]
    public void FirstBoss_ABombOnPimmsLaneHitsHimAShapeIsSentBackAtTheBoss(eBossProjectileType type, float pimmDamage, int bossHits)
    {
        using (var game = new GameHost())
        {
            LoadFirstBoss(game);
            BossFightManager.Get().DoThrowProjectileFull(1, type);
            Assert.True(StepUntil(() => UnityEngine.Object.FindObjectOfType<BombCtrl>() != null, 60));
            var tShape = UnityEngine.Object.FindObjectOfType<BombCtrl>().transform.Find("_tShapeObject").gameObject;
            Assert.Equal(type == eBossProjectileType.T_SHAPE_OBJECT, tShape.activeSelf);
            Assert.True(StepUntil(() => PlayerCtrlPhase4.Instance.IsInState<BossFightBeatUp>(), 90) == (pimmDamage > 0f));
            Engine.Step(60);
            Assert.True(PlayerCtrlPhase4.Instance.IsInState<BossFightIdle>());
            var pimmHP = PlayerCtrlPhase4.Instance.PimmHPCtrl;
            Assert.Equal(pimmHP.MaxHP - pimmDamage, pimmHP.NowHP);
            Assert.Equal(bossHits, Boss.GetHitByBomb);
        }
    }

    // Each caught citizen hurts the boss and stays on it; the third lays it down, letting the citizens go. Left alone
    // in the beat-up, the boss revives after ReviveLatencyInBeatUpState in its regular mode.
    [Theory]
    [InlineData(2, false)]
    [InlineData(3, false)]
    [InlineData(3, true)]
    public void FirstBoss_CaughtCitizensHurtTheBossTheThirdLaysItDownUntilItRevives(int catches, bool waitForRevive)
    {
        using (var game = new GameHost())
        {
            LoadFirstBoss(game);
            for (int i = 0; i < catches; i++) CatchCitizen();
            Assert.True(StepUntil(() => catches < 3 ? !Boss.IsInState<Boss001_GetHurt>() : Boss.IsInState<Boss001_BeatUp>(), 200));
            Engine.Step(60);   // the let-go citizens' clip hides them
            if (waitForRevive)
                Engine.Step((int)(HamsterdamParameter.Instance.UsingParam.Boss1Parameter.ReviveLatencyInBeatUpState * 60f) + 10);
            bool down = catches >= 3 && !waitForRevive;
            Assert.Equal(down, Boss.IsInState<Boss001_BeatUp>());
            Assert.Equal(!down, Boss.IsInState<Boss001_Idle>() || Boss.IsInState<Boss001_Attacking>());
            Assert.Equal(catches < 3 ? catches : 0, Array.FindAll(Boss.GetComponentsInChildren<BossFightCitizen>(true), c => c.gameObject.activeSelf).Length);
            Assert.Equal(down, PlayerCtrlPhase4.Instance.IsInState<BossFightAttacking>());
            Assert.Equal(Boss.HpCtrl.MaxHP, Boss.HpCtrl.NowHP);
            Assert.False(Boss.IsInFuryMode);
        }
    }

    // A hit that would take the beaten-up boss past a fury gate stops at the gate and revives the boss in that mode;
    // once in super fury every hit goes through.
    [Theory]
    [InlineData(0.52f, false, 0.5f, true, false)]
    [InlineData(0.12f, true, 0.1f, true, true)]
    [InlineData(0.8f, false, -1f, false, false)]
    public void FirstBoss_AHitPastAFuryGateStopsThereAndRevivesTheBossInFury(float ratio, bool inFury, float hpAfter, bool fury, bool superFury)
    {
        using (var game = new GameHost())
        {
            LoadFirstBoss(game);
            LayTheBossDown();
            if (inFury) Boss.EnableFuryMode();
            Boss.SetHPRatio(ratio);
            float before = Boss.HpCtrl.NowHP;
            Tap();
            Engine.Step(20);

            float expected = hpAfter < 0f ? before - PlayerCtrlPhase4.Instance.PimmAttackDamage : hpAfter * Boss.HpCtrl.MaxHP;
            Assert.Equal(expected, Boss.HpCtrl.NowHP, 3);
            Assert.Equal(fury, Boss.IsInFuryMode);
            Assert.Equal(superFury, Boss.IsInSuperFuryMode);
            Assert.Equal(hpAfter >= 0f, Boss.IsInState<Boss001_Idle>());
        }
    }

    // Pimm swipes from lane to lane; a lane holding the boss's hand or a broken platform can't be entered.
    [Theory]
    [InlineData(eBossFightPlaneStatus.DEFAULT, 2)]
    [InlineData(eBossFightPlaneStatus.HAS_BOSS_HAND, 1)]
    [InlineData(eBossFightPlaneStatus.PLATFORM_BREAK, 1)]
    public void FirstBoss_PimmSwipesIntoALaneUnlessTheBossHandOrABreakHoldsIt(eBossFightPlaneStatus status, int lane)
    {
        using (var game = new GameHost())
        {
            LoadFirstBoss(game);
            Assert.Equal(1, Lane);
            BossFightManager.Get().PlaneDatas[2].SetStatus(status);
            Swipe(60f);
            Assert.Equal(lane, Lane);
            Swipe(-60f);
            Swipe(-60f);
            Assert.Equal(0, Lane);
        }
    }

    // A fury phase opens with hand attacks; after EnableFuryThrowModeLatency the throwers start their sequence.
    [Fact]
    public void FirstBoss_TheFuryPhaseTurnsToThrowingAfterItsLatency()
    {
        using (var game = new GameHost())
        {
            LoadFirstBoss(game);
            LayTheBossDown();
            Boss.SetHPRatio(0.52f);
            Tap();
            Engine.Step(20);
            Assert.True(Boss.IsInFuryMode);
            var arena = UnityEngine.Object.FindObjectOfType<BossFightObjects>();
            var throwers = UnityEngine.Object.FindObjectsOfType<Boss001ProjectileThrowerCtrl>();
            float latency = HamsterdamParameter.Instance.UsingParam.Boss1Parameter.EnableFuryThrowModeLatency;
            Engine.Step((int)(latency * 60f) - 60);
            Assert.DoesNotContain(throwers, t => t.IsInThrowingAnimation);
            Assert.True(StepUntil(() => Array.Exists(throwers, t => t.IsInThrowingAnimation), 200));
        }
    }

    // A lost boss fight: Pimm's last hit (a blow, a bomb) plays, then his KO, whose clip opens the fail page (the first
    // boss; the third boss's cage fight, whose Pimm the third mini boss has too, and its beat-up).
    [Theory]
    [InlineData(FirstBoss)]
    [InlineData("CoreMechanicPhase4_testFighterBoss_3")]
    [InlineData("CoreMechanicPhase4_testFighterBoss_3_BeatupPhase")]
    public void ALostBossFightEndsInPimmsKOAndItsFailPage(string scene)
    {
        using (new Boss3Tests.KeepMenuState())
        using (var game = new GameHost())
        {
            game.Load(scene, 200);
            var pimm = PlayerCtrlPhase4.Instance;
            pimm.PimmHPCtrl.ReduceHP(pimm.PimmHPCtrl.NowHP, 0f);
            Engine.Step(150);

            Assert.True(PrototypePhase4Manager.Instance.IsGameEnd);
            Assert.True(pimm.AM.GetCurrentAnimatorStateInfo(0).IsName("KO"));
            Assert.True(UIFighterResult.Instance.win_ResultUIObj.activeSelf);
            Assert.True(UIFighterResult.Instance.grp_FailUIObj.activeSelf);
        }
    }
}
