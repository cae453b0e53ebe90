// Debug, the legacy core-mechanic prototype (ProgressionPrototype): the player's trigger entering the battle
// area calls the encounter's enemy to attack; its attack clip hurts Pimm, and Pimm's attack of the kind that beats the
// enemy's guard (a light one on a dodging enemy, a heavy one on a blocking enemy) hurts the enemy.
// The legacy projectile mode (CoreMechanicPhase_POSD): the thrower at D_1 throws a brick at Pimm.
using System.Reflection;
using UnityEngine;
using Xunit;

public class LegacyTests
{
    static int Field(object target, string name)
    {
        return (int)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    // The scene loaded, the battle area entered and the enemy's attack played by its clips: wind-up, attack, the hit
    // on Pimm, back in A with its guard up.
    static EnemyCtrl EnemyAttacked()
    {
        GameObject.Find("PlayerTrigger").SendMessage("OnTriggerEnter", GameObject.Find("BattleArea").GetComponent<Collider>());
        Engine.Step(70);   // the first attack is called a second after the battle starts
        var enemy = GameObject.Find("Armature").GetComponent<EnemyCtrl>();
        Assert.Same(enemy, PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy);
        for (int f = 0; f < 600 && PrototypeCoreMechanicMgr.Instance.CurrentEnemyInA == null; f++) Engine.Step();
        return enemy;
    }

    // Pimm's attack on a key; its clip plays the hit in the frames after.
    static void Attack(KeyCode key, int after = 40)
    {
        Input.SetKeys(new[] { key });
        Engine.Step();
        Input.SetKeys(new KeyCode[0]);
        Engine.Step(after);
    }

    [Fact]
    public void PrototypeEnemyAttackHurtsPimmAndPimmsAttackHurtsTheEnemy()
    {
        using (var game = new GameHost())
        {
            game.Load("ProgressionPrototype");
            var enemy = EnemyAttacked();
            Assert.Equal(80, PlayerCtrl.Instance.HP);
            Assert.Same(enemy, PrototypeCoreMechanicMgr.Instance.CurrentEnemyInA);

            bool dodging = enemy.NowState == eEnemyState.DODGE;
            Attack(dodging ? KeyCode.LeftArrow : KeyCode.RightArrow);
            Assert.Equal(65, Field(enemy, dodging ? "DodgeHP" : "BlockHP"));
        }
    }

    // The wrong kind of attack for the guard (heavy on a dodging enemy, light on a blocking one) takes nothing off it.
    [Theory]
    [InlineData(eEnemyState.DODGE, KeyCode.RightArrow, "DodgeHP")]
    [InlineData(eEnemyState.BLOCK, KeyCode.LeftArrow, "BlockHP")]
    public void TheGuardStopsTheOtherKindOfAttack(eEnemyState guard, KeyCode key, string hp)
    {
        using (var game = new GameHost())
        {
            game.Load("ProgressionPrototype");
            var enemy = EnemyAttacked();
            enemy.ChangeState(guard);
            Attack(key);
            Assert.Equal(100, Field(enemy, hp));
        }
    }

    static void UpArrowTwice()
    {
        Attack(KeyCode.UpArrow, 1);
        Attack(KeyCode.UpArrow, 1);
    }

    // UpArrow pressed twice in one warning: the wind-up's throw, then the attack in A's dodge, each counted once.
    [Fact]
    public void ASecondUpArrowNeitherThrowsNorDodgesAgain()
    {
        using (var game = new GameHost())
        {
            game.Load("ProgressionPrototype");
            GameObject.Find("PlayerTrigger").SendMessage("OnTriggerEnter", GameObject.Find("BattleArea").GetComponent<Collider>());
            var mgr = PrototypeCoreMechanicMgr.Instance;
            for (int f = 0; f < 300 && !mgr.EnemyPrepareToAttack; f++) Engine.Step();
            int chain = ChainMgr.Instance.NowChainCount;
            UpArrowTwice();
            Assert.Equal(chain + 1, ChainMgr.Instance.NowChainCount);
            for (int f = 0; f < 600 && !mgr.IsPimCanDodge; f++) Engine.Step();
            UpArrowTwice();
            Assert.Equal(chain + 2, ChainMgr.Instance.NowChainCount);
        }
    }

    // The legacy projectile mode (CoreMechanicPhase_POSD): the strategy puts the thrower at D_1; countered enemies come
    // into A, and with one there an attack call may be the thrower's projectile: its throw clip makes and throws the
    // brick, which hits Pimm.
    [Fact]
    public void ProjectileModeThrowerThrowsABrickThatHitsPimm()
    {
        using (var game = new GameHost())
        {
            Random.InitState(9);
            game.Load("CoreMechanicPhase_POSD");
            var tapped = new System.Collections.Generic.HashSet<EnemyCtrlPhase4>();
            for (int f = 0; f < 3000 && !BrickDetect.Instance.IsThrowBrickNow; f++)
            {
                foreach (var e in Object.FindObjectsOfType<EnemyCtrlPhase4>())   // a tap on each wind-up, late in its counter window
                    if (!e.IsAbleToBeCounter) tapped.Remove(e);
                    else if (e.AM.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.7f && tapped.Add(e)) GameHost.TapOn(e.AM.transform.position);
                Engine.Step();
            }
            Assert.True(BrickDetect.Instance.IsThrowBrickNow);
            Assert.NotNull(PrototypePhase4Manager.Instance.CurrentEnemyInA);
            float hp = PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP;
            for (int f = 0; f < 120 && BrickDetect.Instance.IsThrowBrickNow; f++) Engine.Step();   // the throw clip
            Assert.Equal(hp - 15, PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP);
            Assert.False(BrickDetect.Instance.IsThrowBrickNow);
        }
    }
}
