// Result: the fighter result screen at the end of a stage played from the map: its stars from the goals met,
// the seeds of the fight added to the player's, the progress kept in the save; the fail page and its tips.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ResultTests : IDisposable
{
    // The menu's and the map's choices are static: the next test starts as the Player does, straight into a scene.
    public void Dispose()
    {
        FighterTests.ResetMapChoices();
        StageDataMgr.Instance.CurrentCollectSeedsCount = 0;
    }

    // A fighter stage entered from the map as the menu and the map set it (GameHost.EnterFromMap).
    static GameStage EnterFromMap(GameHost game, string stageId, string savedCode)
    {
        var stage = game.EnterFromMap(stageId, savedCode);
        game.Load("CoreMechanicPhase4", 2);
        return stage;
    }

    // Stage 1-2 (goals: HP at least 50 %, done within 180 s, a combo of 10) won with full HP, quickly and no combo: each
    // enemy beaten plays its KO clip, whose end hands on to the fight manager (PrototypePhase4Manager.CheckBackendEnemy:
    // the next enemy, and after the last the goals, the progress, then the result screen).
    [Fact]
    public void AWonStageWithTwoGoalsMetGivesTwoStarsAddsTheSeedsAndOpensTheNextStageInTheSave()
    {
        using (var game = new GameHost())
        {
            var stage = EnterFromMap(game, "StageF004", "000");
            int seeds = StageDataMgr.Instance.CurrentCollectSeedsCount;
            UICollectedSeed.Get().Plus(12);   // the seeds picked up in the fight
            for (int i = 0; i < 900 && !UIFighterResult.Instance.win_ResultUIObj.activeSelf; i++)
            {
                foreach (var enemy in PrototypePhase4Manager.Instance.LstEnemySet.Where(e => !e.IsDead).ToList())
                    enemy.EnemyHPCtrl.ReduceHP(enemy.EnemyHPCtrl.NowHP);   // beaten
                Engine.Step();
            }
            Engine.Step(150);

            Assert.True(UIFighterResult.Instance.win_ResultUIObj.activeSelf);
            Assert.Equal(2, StarsShown());
            Assert.Equal(2, stage.GetStar);
            int index = StageDataMgr.Instance.LstGameStage.IndexOf(stage);
            Assert.Equal("110", HamsterSave.GetString("GameStage" + index + "CLGCode", "000"));
            Assert.Equal(2, HamsterSave.GetInt("GameStage" + index + "Star"));
            Assert.Equal(index + 1, HamsterSave.GetInt("WorldProgression"));
            Assert.Equal(seeds + 12, StageDataMgr.Instance.CurrentCollectSeedsCount);
            Assert.Equal(seeds + 12, HamsterSave.GetInt("CurrentCollectSeedsCount"));
        }
    }

    // Stage 1-2's large enemy is armed and can block: in A its guard goes up and taps only wear it down (the fight runs
    // through the enemy's and Pimm's animator graphs); held-and-released presses (charge attacks) break it, then taps hurt.
    [Fact]
    public void ALargeEnemysGuardTakesNoDamageUntilChargeAttacksBreakIt()
    {
        using (var game = new GameHost())
        {
            UnityEngine.Random.InitState(13);   // the large enemy among the first three
            EnterFromMap(game, "StageF004", "000");
            Input.SetMousePosition(new Vector3(960f, 540f, 0f));
            var large = PrototypePhase4Manager.Instance.LstEnemySet.First(e => e.EnemyType == eEnemyType.LARGE);
            for (int i = 0; i < 3000 && !large.AM.GetCurrentAnimatorStateInfo(0).IsName("Blocking"); i++) Engine.Step();
            Assert.True(large.AM.GetCurrentAnimatorStateInfo(0).IsName("Blocking"));
            float hp = large.EnemyHPCtrl.NowHP;

            Press(1, 3);   // taps
            Assert.Equal(hp, large.EnemyHPCtrl.NowHP);
            Assert.True(large.AM.GetBool(HashIDs.ToBlockingState));
            for (int i = 0; i < 4 && large.AM.GetBool(HashIDs.ToBlockingState); i++) Press(70, 1);   // charge attacks
            Assert.False(large.AM.GetBool(HashIDs.ToBlockingState));
            Press(1, 3);
            Assert.True(large.EnemyHPCtrl.NowHP < hp);
        }
    }

    // The pointer held down for the given frames, then let go (and the attack's clip played out), that many times.
    static void Press(int frames, int times)
    {
        for (int t = 0; t < times; t++)
        {
            Input.SetKeys(new[] { KeyCode.Mouse0 });
            Engine.Step(frames);
            Input.SetKeys(new KeyCode[0]);
            Engine.Step(40);
        }
    }

    static int StarsShown()
    {
        return Enumerable.Range(0, 3).Count(i => GameObject.Find("pic_GoalStar" + i) != null);
    }

    // The goals met in this run merge with the saved code: a star is new only for a goal met now and not before.
    [Theory]
    [InlineData("100", false, true, false, "110", 2)]
    [InlineData("000", false, false, false, "000", 0)]
    public void GoalsMetMergeWithTheSavedCodeIntoStars(string saved, bool first, bool second, bool third, string code, int stars)
    {
        using (var game = new GameHost())
        {
            var stage = EnterFromMap(game, "StageF004", saved);
            UIFighterResult.Instance.IsChallengeGet.Clear();
            UIFighterResult.Instance.IsChallengeGet.AddRange(new[] { first, second, third });
            UIFighterResult.Instance.StageClearUIOpen();
            Engine.Step(150);

            Assert.Equal(code, HamsterSave.GetString("GameStage" + StageDataMgr.Instance.LstGameStage.IndexOf(stage) + "CLGCode", "000"));
            Assert.Equal(code, stage.StageGoalDigitCode);
            Assert.Equal(stars, StarsShown());
        }
    }

    // A lost fight shows the fail page with the first tip; the next-tip button goes through the tips and wraps round.
    [Fact]
    public void FailPageShowsTheTipsInTurn()
    {
        using (var game = new GameHost())
        {
            EnterFromMap(game, "StageF004", "000");
            UIFighterResult.Instance.StageFailUIOpen();
            var tip = GameObject.Find("lab_Tip").GetComponent<TMPro.TextMeshProUGUI>();
            Assert.True(UIFighterResult.Instance.grp_FailUIObj.activeSelf);
            Assert.Equal(StringDataMgr.Instance.GetString("Str_Tip_01"), tip.text);
            GameObject.Find("btn_NextTip").SendMessage("OnPointerClick");
            Assert.Equal(StringDataMgr.Instance.GetString("Str_Tip_02"), tip.text);
            GameObject.Find("btn_NextTip").SendMessage("OnPointerClick");
            Assert.Equal(StringDataMgr.Instance.GetString("Str_Tip_01"), tip.text);
        }
    }
}
