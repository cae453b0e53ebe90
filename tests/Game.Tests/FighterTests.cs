// Job 4 (fighter): the core combat of the fighter stage CoreMechanicPhase4 as the Player builds it. The animation
// events (wind-up end, hit, attack end, KO) are sent to the animated models by name, as the engine would.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class FighterTests
{
    // The stage started from the Player (StageF001), with the random sequence fixed so the enemies' choices repeat.
    static GameHost Fight(int seed)
    {
        var game = new GameHost();
        StageDataMgr.Instance.NowStageID = "Stage000";
        StageDataMgr.Instance.CurrentPlayStage = null;
        UnityEngine.Random.InitState(seed);
        game.Load("CoreMechanicPhase4", 2);
        return game;
    }

    static PrototypePhase4Manager Manager { get { return PrototypePhase4Manager.Instance; } }
    static PlayerCtrlPhase4 Pimm { get { return PlayerCtrlPhase4.Instance; } }

    // The first enemy that winds up, within the given frames.
    static EnemyCtrlPhase4 NextWindUp(int frames = 600)
    {
        for (int i = 0; i < frames; i++)
        {
            var enemy = Manager.LstEnemySet.FirstOrDefault(e => e.IsInState<Character.State.Enemy.EnemyWindUp>());
            if (enemy != null) return enemy;
            Engine.Step();
        }
        return null;
    }

    static void Event(GameObject model, string name, string argument = null)
    {
        model.SendMessage(name, argument, SendMessageOptions.DontRequireReceiver);
        Engine.Step();
    }

    // The wound-up enemy's attack plays through unparried: it hits Pimm and ends in position A.
    static void Attack(EnemyCtrlPhase4 enemy)
    {
        Event(enemy.AM.gameObject, "RegularWindUpB_End");
        Event(enemy.AM.gameObject, "HitPimm");
        Event(enemy.AM.gameObject, "RegularAttackB_End");
        Engine.Step(60);
    }

    // A tap on the screen, then Pimm's attack clip hits the enemy in A.
    static void TapAttack()
    {
        Input.SetKeys(new[] { KeyCode.Mouse0 });
        Engine.Step();
        Input.SetKeys(new KeyCode[0]);
        Engine.Step();
        Event(Pimm.AM.gameObject, "HitInnerEnemy", "{\"intensity\":0,\"organ\":0}");
        Event(Pimm.AM.gameObject, "ReduceEnemyHP");
        Engine.Step(30);
    }

    [Fact]
    public void EnemiesHurtPimmWhenNotParriedAreBeatenByTapsAndTheStageIsWon()
    {
        using (var game = Fight(2))
        {
            Assert.Equal(3, Manager.LstEnemySet.Count);
            Assert.Equal(100, Pimm.PimmHPCtrl.NowHP);

            var first = NextWindUp();
            Attack(first);
            Assert.Equal(90, Pimm.PimmHPCtrl.NowHP);
            Assert.Same(first, Manager.CurrentEnemyInA);

            float before = first.EnemyHPCtrl.NowHP;
            TapAttack();
            Assert.True(first.EnemyHPCtrl.NowHP < before);
            Assert.Equal(1, ChainMgrPhase4.Instance.NowChainCount);

            for (int round = 0; round < 20 && !Manager.IsGameEnd; round++)
            {
                var enemy = Manager.CurrentEnemyInA;
                if (enemy == null) { enemy = NextWindUp(); Assert.NotNull(enemy); Attack(enemy); continue; }
                for (int i = 0; i < 15 && !enemy.IsDead; i++) TapAttack();
                Assert.True(enemy.IsDead);
                Event(enemy.AM.gameObject, "DeadShow");   // the KO clip's event
                Engine.Step(120);
            }
            Assert.True(Manager.IsGameEnd);
            Assert.Empty(Manager.LstEnemySet);
            Assert.True(Pimm.PimmHPCtrl.NowHP > 0);
        }
    }

    // A tap on the wound-up enemy (its tap handler, as the touch on its head calls it) counters it only while its
    // clip keeps the counter window open: it is thrown into position A and its attack never lands.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ATapCountersAWindUpOnlyInsideItsCounterWindow(bool windowOpen)
    {
        using (var game = Fight(2))
        {
            var enemy = NextWindUp();
            Event(enemy.AM.gameObject, windowOpen ? "SetEnableToBeCounter" : "SetDisableToBeCounter");
            enemy.gameObject.SendMessage("SingleTapColliderButton", null, SendMessageOptions.DontRequireReceiver);
            Engine.Step(30);

            Assert.Equal(windowOpen, enemy == Manager.CurrentEnemyInA);
            Assert.Equal(windowOpen, enemy.IsInState<Character.State.Enemy.InnerIdle>());
            if (!windowOpen) Attack(enemy);
            Assert.Equal(windowOpen ? 100 : 90, Pimm.PimmHPCtrl.NowHP);
        }
    }

    [Fact]
    public void PimmsHPRunningOutEndsTheStageInALoss()
    {
        using (var game = Fight(2))
        {
            Pimm.PimmHPCtrl.ReduceHP(95, 0f);
            Attack(NextWindUp());

            Assert.Equal(0, Pimm.PimmHPCtrl.NowHP);
            Assert.True(Manager.IsGameEnd);
            Assert.True(Pimm.IsInState<Character.State.Pim.PimDeath>());
            Assert.Equal(3, Manager.LstEnemySet.Count);
        }
    }
}
