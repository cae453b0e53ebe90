// Job 5 (widgets): the timed-input widgets of a fight, opened as the game opens them (UIIAPatterns.AddPattern on the TIA
// canvas from the pattern description, Initial, StartRunning) and answered by clicks on their buttons.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WidgetsTests
{
    // The fighter stage as the Player starts it (StageF001, small enemies), whatever an earlier test chose.
    static void LoadFight(GameHost game, int frames)
    {
        StageDataMgr.Instance.NowStageID = "Stage000";
        StageDataMgr.Instance.CurrentPlayStage = null;
        game.Load("CoreMechanicPhase4", frames);
    }

    // The pattern a fight opens, its result and the TIA points it gave, after clicks on the named button at those frames
    // (none: no click), stepped until it ends (at most 600 frames).
    static string Run(string pattern, string button, out float points, params int[] clickFrames)
    {
        string result = "none";
        var widget = UIIAPatterns.Get().AddPattern(pattern, HamsterdamUGUIManager.Get().ScreenSpaceCanvas);
        widget.OnSuccessfulEvents += () => result = "success";
        widget.OnFailEvents += () => result = "fail";
        TimedInputAttackManager.Get().ResetTIADegreePoint();
        widget.Initial();
        widget.StartRunning();
        for (int i = 0; i < 600 && result == "none"; i++)
        {
            if (clickFrames.Contains(i)) GameObject.Find(button).SendMessage("OnPointerClick");
            Engine.Step();
        }
        points = TimedInputAttackManager.Get().TIADegreePoint;
        return result;
    }

    // A small enemy's push-and-counter animation opens its timed tap (the animation event, as the Player sends it); a
    // click inside the window counts (the TIA counter and the small-enemy TIA stat); a click before it fails and
    // the enemy attacks at once. Either way the enemy stays at A.
    [Theory]
    [InlineData(70, true)]
    [InlineData(20, false)]
    public void EnemyOpensTimedTapAndTheClickCountsOnlyInItsWindow(int clickFrame, bool inWindow)
    {
        using (var game = new GameHost())
        {
            LoadFight(game, 60);
            var enemy = PrototypePhase4Manager.Instance.arrEnemy.First(e => e != null && e.EnemyType == eEnemyType.SMALL);
            enemy.AM.SendMessage("OpenPushAndCounterIAPattern", "{}");
            Assert.True(UIIAPatterns.Get().HasPatternRunning());

            var smallTIAs = AchievementDataMgr.Instance.dic_StatsData["STATS12"];
            int before = smallTIAs.CurrentValue;
            Engine.Step(clickFrame);
            GameObject.Find("TimedTapButton").SendMessage("OnPointerClick");
            bool enemyAttacks = enemy.AM.GetBool(HashIDs.ToRegularAttack);
            Engine.Step(30);

            Assert.False(UIIAPatterns.Get().HasPatternRunning());
            Assert.Null(GameObject.Find("Sml_TimedTapPattern_1(Clone)"));
            Assert.Equal(inWindow ? 1 : 0, PrototypePhase4Manager.Instance.NumberOfTIACounter);
            Assert.Equal(inWindow ? 1 : 0, smallTIAs.CurrentValue - before);
            Assert.Equal(!inWindow, enemyAttacks);
            Assert.Same(enemy, PrototypePhase4Manager.Instance.CurrentEnemyInA);
        }
    }

    // The timed tap opens 1 s after it starts, is perfect from 1.3 s and closes at 1.7 s.
    [Theory]
    [InlineData(30, "fail", 0f)]      // 0.5 s: before the window
    [InlineData(70, "success", 0.5f)] // 1.17 s: good
    [InlineData(90, "success", 1f)]   // 1.5 s: perfect
    [InlineData(-1, "fail", 0f)]      // no tap: the ring closes
    public void TimedTapCountsOnlyInsideItsWindow(int clickFrame, string expected, float expectedPoints)
    {
        using (var game = new GameHost())
        {
            LoadFight(game, 30);
            float points;
            Assert.Equal(expected, Run("Sml_TimedTapPattern_1", "TimedTapButton", out points, clickFrame));
            Assert.Equal(expectedPoints, points);
        }
    }

    // The frantic tap (a special attack) passes with its five clicks before its ring closes, and fails with fewer.
    [Theory]
    [InlineData(5, "success")]
    [InlineData(4, "fail")]
    public void FranticTapPassesOnlyWithAllItsClicksInTime(int clicks, string expected)
    {
        using (var game = new GameHost())
        {
            LoadFight(game, 30);
            float points;
            Assert.Equal(expected, Run("Sml_FranticPattern_1", "FranticTapButton", out points, Enumerable.Range(10, clicks).Select(i => i * 4).ToArray()));
        }
    }

    // The rail road (first time: the train at half speed) passes with a click while the train is within reach of each
    // station; a click while it is still far from the first one is ignored, and that station, left behind, fails it.
    [Theory]
    [InlineData(190, 370, "success")]
    [InlineData(100, 370, "fail")]
    public void RailRoadPassesOnlyWithAClickAtEachStation(int first, int second, string expected)
    {
        using (var game = new GameHost())
        {
            LoadFight(game, 30);
            StageDataMgr.Instance.AlreadyTeachTrailPattern = false;
            float points;
            Assert.Equal(expected, Run("Med_RailRoadPattern_1", "TrainButton", out points, first, second));
        }
    }

    [Fact]
    public void AttackQueueReadsInOrderAndPlayerActionsPopFirstInFirstOut()
    {
        var manager = TimedInputAttackManager.Get();
        manager.CreateAttackType(new List<int> { 1, 2, 999 });
        Assert.Equal(new[] { 1, 2, 999, -1 }, new[] { manager.PopQueueAttackType(), manager.PopQueueAttackType(), manager.PopQueueAttackType(), manager.PopQueueAttackType() });
        manager.CreateRandomAttackType();
        Assert.Equal(1, manager.PopQueueAttackType());
        manager.CleanQueueAttackType();
        Assert.Equal(-1, manager.PopQueueAttackType());

        int pops = 0;
        manager.PopPlayerActionEvent = () => pops++;
        manager.TryPopPlayerAction();
        manager.PushPlayerAction(1);
        manager.TryPopPlayerAction();
        manager.TryPopPlayerAction();
        manager.PopPlayerActionEvent = null;
        Assert.Equal(1, pops);
    }
}
