// Fighter: the core combat of the fighter stage CoreMechanicPhase4 as the Player builds it. The animator graphs'
// clip events drive the fight (wind-ups, attacks, hits, KOs); the test types what a player does: taps, and a tap on a
// wound-up enemy where it stands on the screen.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class FighterTests : IDisposable
{
    // The stage started from the Player (StageF001, as the menu and map would have set it), the random sequence fixed.
    static GameHost Fight(int seed)
    {
        var game = new GameHost();
        StageDataMgr.Instance.NowStageID = "Stage000";   // as the Player starts
        StageDataMgr.Instance.CurrentPlayStage = null;
        HamsterSave.SetInt("WorldProgression", 1);   // the saved progress: 1-1 is the next stage
        UnityEngine.Random.InitState(seed);
        game.Load("CoreMechanicPhase4", 2);
        Input.SetMousePosition(new Vector3(960f, 540f, 0f));
        return game;
    }

    // The direct start sets the map's choices, which are static: the next test starts as the Player does.
    public void Dispose() { ResetMapChoices(); }

    internal static void ResetMapChoices()
    {
        SceneMenuMgr.Instance.testMap = false;
        SceneMenuMgr.Instance.ProgressPrototype = false;
        StageDataMgr.Instance.CurrentPlayStage = null;
        StageDataMgr.Instance.NowStageID = "Stage000";
        StageDataMgr.Instance.WorldProgression = 0;
        StageDataMgr.Instance.IsUnlockNextStage = false;   // a win's walk to the stage it opened
    }

    static PrototypePhase4Manager Manager { get { return PrototypePhase4Manager.Instance; } }
    static PlayerCtrlPhase4 Pimm { get { return PlayerCtrlPhase4.Instance; } }

    static bool Plays(EnemyCtrlPhase4 enemy, string state)
    {
        return enemy.AM.GetCurrentAnimatorStateInfo(0).IsName(state);
    }

    // The first enemy whose wind-up clip has played to the given time, within the given frames.
    static EnemyCtrlPhase4 WindUp(float time, int frames = 900)
    {
        for (int i = 0; i < frames; i++, Engine.Step())
        {
            var enemy = Manager.LstEnemySet.FirstOrDefault(e => (Plays(e, "WindUp") || Plays(e, "WindUpA")) && e.AM.GetCurrentAnimatorStateInfo(0).normalizedTime >= time);
            if (enemy != null) return enemy;
        }
        return null;
    }

    // A tap on the enemy where it stands on the screen.
    static void Counter(EnemyCtrlPhase4 enemy)
    {
        GameHost.TapOn(enemy.AM.transform.position);
    }

    [Fact]
    public void AFightPlayedWithTapsAndCountersHurtsBothSidesEndsInAWinAndOpensTheNextStage()
    {
        using (var game = Fight(3))
        {
            Assert.Equal(3, Manager.LstEnemySet.Count);
            Assert.Equal(100, Pimm.PimmHPCtrl.NowHP);

            // The first wind-up is not countered: its attack hits Pimm.
            WindUp(0.5f);
            Engine.Step(100);
            Assert.True(Pimm.PimmHPCtrl.NowHP < 100);

            // Then: a tap every 20 frames while an enemy is in A, a counter at the middle of each wind-up.
            bool enemyHurt = false, resultShown = false;
            for (int frame = 0; frame < 4000 && !resultShown; frame++)
            {
                Input.SetKeys(frame % 20 == 0 && Manager.CurrentEnemyInA != null ? new[] { KeyCode.Mouse0 } : new KeyCode[0]);
                foreach (var e in Manager.LstEnemySet.Where(e => (Plays(e, "WindUp") || Plays(e, "WindUpA")) && e.IsAbleToBeCounter).ToList())
                    if (Math.Abs(e.AM.GetCurrentAnimatorStateInfo(0).normalizedTime - 0.5f) < 0.009f) Counter(e);
                Engine.Step();
                enemyHurt |= Manager.LstEnemySet.Any(e => !e.IsDead && e.EnemyHPCtrl.NowHP < e.EnemyHPCtrl.MaxHP);
                resultShown = UIFighterResult.Instance.win_ResultUIObj.activeSelf;
            }

            Assert.True(enemyHurt);
            Assert.True(Manager.IsGameEnd);
            Assert.Empty(Manager.LstEnemySet);   // all KO'd
            Assert.True(Pimm.PimmHPCtrl.NowHP > 0);
            Assert.True(resultShown);
            Assert.True(UIFighterResult.Instance.grp_SuccessUIObj.activeSelf);
            var stage = StageDataMgr.Instance.CurrentPlayStage;
            Assert.Equal("StageF001", stage.Stage.StageID);
            Assert.Equal(StageDataMgr.Instance.LstGameStage.IndexOf(stage) + 1, HamsterSave.GetInt("WorldProgression"));   // the next stage opened in the save
        }
    }

    // An enemy's hit on Pimm plays the default hit effect, which the engine plays on awake: there from the hit for its
    // duration (a burst of 0.5 s whose particles live 0.5 s), then gone.
    [Fact]
    public void AHitsEffectIsThereForItsDuration()
    {
        using (var game = Fight(3))
        {
            WindUp(0.5f);
            Assert.True(BossTests.StepUntil(() => Pimm.PimmHPCtrl.NowHP < 100, 100));
            Assert.NotNull(GameObject.Find("GetHitEffect_01(Clone)"));
            Engine.Step(55);
            Assert.NotNull(GameObject.Find("GetHitEffect_01(Clone)"));
            Engine.Step(10);
            Assert.Null(GameObject.Find("GetHitEffect_01(Clone)"));
        }
    }

    // A stage of each district, played as the map sets it, starts its fight: its music and its background's ambiance
    // play, its enemies spawn and attack at its district's pace.
    [Theory]
    [InlineData("StageF001", "event:/Music/Fight/Canal", "event:/Ambience/Canal")]
    [InlineData("StageF011", "event:/Music/Fight/RedLight", "event:/Ambience/RedLight")]
    [InlineData("StageF021", "event:/Music/Fight/MarloEarly", "event:/Ambience/Marlo")]
    public void AStageOfEachDistrictStartsItsFight(string stageId, string music, string ambiance)
    {
        using (var game = new GameHost())
        {
            game.Load("MenuScene");
            var stage = StageDataMgr.Instance.LstGameStage.First(s => s.Stage.StageID == stageId);
            StageDataMgr.Instance.NowStageID = stageId;
            StageDataMgr.Instance.CurrentStageString = stage.Stage.StageNumber;
            StageDataMgr.Instance.CurrentPlayStage = stage;
            game.Load("CoreMechanicPhase4", 200);

            var loops = StoryAudioTests.PlayingLoops().Values;
            Assert.Contains(music, loops);
            Assert.Contains(ambiance, loops);
            Assert.NotEmpty(Manager.LstEnemySet);
            var strategy = (PrototypePhase4Strategy)GameplayStrategy.Get().GetCurrentStrategy();
            strategy.TryCallNextOuterEnemyAttack();   // an attack, and the next one after its district's pause
            Assert.True(strategy.HasDelayCall(strategy.TryCallNextOuterEnemyAttack));
        }
    }

    // A tap on the wound-up enemy (where it stands on the screen) counters it only while its clip keeps the counter
    // window open: it is thrown into position A and its attack never lands; outside the window, or tapped on another
    // enemy, the attack hits Pimm.
    [Theory]
    [InlineData(0.5f, true, true)]
    [InlineData(0.9f, true, false)]
    [InlineData(0.5f, false, false)]
    public void ATapCountersAWindUpOnlyInsideItsCounterWindow(float time, bool onIt, bool countered)
    {
        using (var game = Fight(3))
        {
            var enemy = WindUp(time);
            Counter(onIt ? enemy : Manager.GetOuterEnemies().First(e => e != enemy));
            Engine.Step(30);
            Assert.Equal(countered, enemy == Manager.CurrentEnemyInA && enemy.IsInState<Character.State.Enemy.InnerIdle>());
            Engine.Step(60);   // the wind-up and attack have played
            Assert.Equal(countered ? 100 : 92, Pimm.PimmHPCtrl.NowHP);
        }
    }

    // The pad's left stick pushed toward a winding-up enemy's place in B (left: B_1, up: B_2, right: B_3) counters it;
    // pushed the other way, its attack hits Pimm.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ThePadsStickCountersTheWindUpItPointsAt(bool toward)
    {
        using (var game = Fight(3))
        {
            var enemy = WindUp(0.5f);
            var way = new[] { Vector2.left, Vector2.up, Vector2.right }[Array.IndexOf(Manager.arrEnemy, enemy)] * (toward ? 1f : -1f);
            Input.SetAxis("LeftStickX", way.x);
            Input.SetAxis("LeftStickY", way.y);
            Engine.Step();
            Input.SetAxis("LeftStickX", 0f);
            Input.SetAxis("LeftStickY", 0f);
            Engine.Step(30);
            Assert.Equal(toward, enemy == Manager.CurrentEnemyInA && enemy.IsInState<Character.State.Enemy.InnerIdle>());
            Engine.Step(60);
            Assert.Equal(toward ? 100 : 92, Pimm.PimmHPCtrl.NowHP);
        }
    }

    // A special attack opens its frantic tap: passed (clicks, or a pad's X, until it closes), Pimm's break attack strikes
    // the enemy into position A, hurts it by its table's damage (a small enemy in Canal: 20) and its attack never lands;
    // failed (no click), the attack hurts Pimm.
    [Theory]
    [InlineData(true, false)]
    [InlineData(true, true)]
    [InlineData(false, false)]
    public void APassedSpecialAttackEndsInPimmsBreakAttackAndAFailedOneHurtsPimm(bool passed, bool pad)
    {
        using (var game = Fight(1))
        {
            StageDataMgr.Instance.AlreadyTeachFranticButton = true;   // its taught length, whichever case runs first
            Engine.Step(200);
            var enemy = Manager.GetOuterEnemies().First();
            Manager.SetSpecialAttackEnemy(enemy);   // as the strategy chooses it
            enemy.SpecialAttackWindup();
            float enemyHP = enemy.EnemyHPCtrl.NowHP;
            for (int i = 0; i < 200 && !enemy.IsAbleToBeCounter; i++) Engine.Step();
            for (int i = 0; passed && i < 20 && GameObject.Find("FranticTapButton") != null; i++, Engine.Step(4))
            {
                if (!pad) GameObject.Find("FranticTapButton").SendMessage("OnPointerClick");
                else { Input.SetKeys(new[] { KeyCode.JoystickButton2 }); Engine.Step(); Input.SetKeys(new KeyCode[0]); }
            }
            Engine.Step(60);
            Assert.Equal(passed ? 1 : 0, enemy.SpecialGetHitCount);
            if (passed) Assert.Same(enemy, Manager.CurrentEnemyInA);   // Pimm's taps now strike it
            if (passed) Assert.Same(Manager.AttackPositionA, enemy.transform.parent);   // moved there
            Assert.Equal(passed ? enemyHP - 20 : enemyHP, enemy.EnemyHPCtrl.NowHP);
            Engine.Step(150);
            Assert.Equal(passed, Pimm.PimmHPCtrl.NowHP == 100);
        }
    }

    // Pimm's HP running out ends the stage in a loss; his KO clip opens the fail page.
    [Fact]
    public void PimmsHPRunningOutEndsTheStageInALossWithTheFailPage()
    {
        using (var game = Fight(3))
        {
            Pimm.PimmHPCtrl.ReduceHP(95, 0f);
            WindUp(0.5f);
            Engine.Step(200);

            Assert.Equal(0, Pimm.PimmHPCtrl.NowHP);
            Assert.True(Manager.IsGameEnd);
            Assert.True(Pimm.IsInState<Character.State.Pim.PimDeath>());
            Assert.Equal(3, Manager.LstEnemySet.Count);
            Assert.True(UIFighterResult.Instance.grp_FailUIObj.activeSelf);
        }
    }

    // A small enemy's timed-input attack as the knockout: its clip's fail event (after the hit) leaves Pimm in his KO,
    // whose clip opens the fail page; the enemies, told to go idle over him, attack no more.
    [Fact]
    public void AKnockoutByATimedInputAttackStaysAKOAndOpensTheFailPage()
    {
        using (var game = Fight(25))
        {
            for (int i = 0; i < 600 && !UIIAPatterns.Get().HasPatternRunning(); i++) Engine.Step();
            Assert.NotNull(GameObject.Find("Sml_TimedTapPattern_1(Clone)"));
            Pimm.PimmHPCtrl.ReduceHP(Pimm.PimmHPCtrl.NowHP - 1, 0f);
            Engine.Step(200);   // no click: the widget fails, the enemy's attack knocks Pimm out

            Assert.Equal(0, Pimm.PimmHPCtrl.NowHP);
            Assert.True(Pimm.AM.GetCurrentAnimatorStateInfo(0).IsName("KO"));
            Assert.True(UIFighterResult.Instance.grp_FailUIObj.activeSelf);
            Engine.Step(600);
            Assert.True(Pimm.AM.GetCurrentAnimatorStateInfo(0).IsName("KO"));
            Assert.All(Manager.LstEnemySet, e => Assert.True(Plays(e, "PimDeadIdle")));
        }
    }
}
