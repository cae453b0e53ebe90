// Widgets: the timed-input widgets of a fight, opened by the enemies' timed-input attacks (or as the game opens
// them: UIIAPatterns.AddPattern on the TIA canvas from the pattern description, Initial, StartRunning) and answered by
// clicks on their buttons or pointer swipes.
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

    // The fight as the Player starts it with seed 25: an armed small enemy's timed-input attack winds up, its clip opens
    // the timed tap (the enemy's own flow). A click inside the window counts (TIA counter, small-enemy TIA stat) and
    // Pimm's counter hurts the enemy and gives its seeds, also after a tap on the fight while the widget is open (Pimm's
    // push holds; the tap's attack waits for it); a click before it fails and the enemy's attack hurts Pimm.
    [Theory]
    [InlineData(70, true, false)]
    [InlineData(70, true, true)]
    [InlineData(20, false, false)]
    public void AnEnemysWindUpOpensTheTimedTapAndTheClickCountsOnlyInItsWindow(int clickFrame, bool inWindow, bool tapOnTheFight)
    {
        using (var game = new GameHost())
        {
            UnityEngine.Random.InitState(25);
            LoadFight(game, 2);
            for (int i = 0; i < 600 && !UIIAPatterns.Get().HasPatternRunning(); i++) Engine.Step();
            var enemy = PrototypePhase4Manager.Instance.CurrentTargetEnemy;
            Assert.NotNull(GameObject.Find("Sml_TimedTapPattern_1(Clone)"));
            Assert.Equal(eEnemyAttackType.TIMED_INPUT_ATTACK, enemy.CurrentAttackType);

            var smallTIAs = AchievementDataMgr.Instance.dic_StatsData["STATS12"];
            int before = smallTIAs.CurrentValue;
            float enemyHP = enemy.EnemyHPCtrl.NowHP, pimmHP = PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP;
            int seeds = UICollectedSeed.Get().CurrentCollected;
            if (tapOnTheFight)
            {
                Input.SetMousePosition(new Vector3(960f, 540f, 0f));
                Input.SetKeys(new[] { KeyCode.Mouse0 });
                Engine.Step();
                Input.SetKeys(new KeyCode[0]);
            }
            Engine.Step(clickFrame - (tapOnTheFight ? 1 : 0));
            GameObject.Find("TimedTapButton").SendMessage("OnPointerClick");
            Engine.Step(90);

            Assert.False(UIIAPatterns.Get().HasPatternRunning());
            Assert.Equal(inWindow ? 1 : 0, PrototypePhase4Manager.Instance.NumberOfTIACounter);
            Assert.Equal(inWindow ? 1 : 0, smallTIAs.CurrentValue - before);
            Assert.Equal(inWindow, enemy.EnemyHPCtrl.NowHP < enemyHP);
            Assert.Equal(inWindow, UICollectedSeed.Get().CurrentCollected > seeds);
            Assert.Equal(!inWindow, PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP < pimmHP);
        }
    }

    // The fight with seed 23: the medium enemy's timed-input attack opens its rail road (first time: the train at half
    // speed). A click at each station passes it and Pimm's counter on the last one hurts the enemy; the enemy holds in
    // its attack while the train runs (no wind-up of its own); a station missed, first or second, fails it and the
    // enemy's attack costs Pimm the widget's damage (TIADmg). Passed, it is recorded taught: a second rail road in the
    // fight, opened as the game opens them, runs the train at full speed with no hint icon beside its stations and,
    // clicked at each station, passes too. No exception on the way.
    [Theory]
    [InlineData(true, true)]
    [InlineData(true, false)]
    [InlineData(false, false)]
    public void AMediumEnemysRailRoadPassedEndsInPimmsCounter(bool first, bool second)
    {
        using (var game = new GameHost())
        {
            UnityEngine.Random.InitState(23);
            LoadFight(game, 2);
            StageDataMgr.Instance.AlreadyTeachTrailPattern = false;
            var exceptions = new List<string>();
            Action<string, LogType> onLog = (text, type) => { if (type == LogType.Exception) exceptions.Add(text); };
            Debug.logged += onLog;
            for (int i = 0; i < 600 && !UIIAPatterns.Get().HasPatternRunning(); i++) Engine.Step();
            var enemy = PrototypePhase4Manager.Instance.CurrentTargetEnemy;
            Assert.Equal(eEnemyType.MEDIUM, enemy.EnemyType);
            Assert.NotNull(GameObject.Find("Med_RailRoadPattern_1(Clone)"));

            float enemyHP = enemy.EnemyHPCtrl.NowHP, pimmHP = PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP;
            foreach (var station in new[] { Tuple.Create(190, first), Tuple.Create(180, second) })
            {
                for (int i = 0; i < station.Item1 && UIIAPatterns.Get().HasPatternRunning(); i++, Engine.Step())
                    Assert.False(enemy.IsInState<Character.State.Enemy.EnemyRegularWindupA>());
                if (station.Item2) GameObject.Find("TrainButton").SendMessage("OnPointerClick");
            }
            for (int i = 0; i < 120 && UIIAPatterns.Get().HasPatternRunning(); i++) Engine.Step();
            Engine.Step(60);

            Assert.False(UIIAPatterns.Get().HasPatternRunning());
            Assert.Equal(second, enemy.EnemyHPCtrl.NowHP < enemyHP);
            Assert.Equal(second ? pimmHP : pimmHP - EnemyDataMgr.Instance.dic_EnemyData[enemy.EnemyID].TIADmg,
                PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP);
            Assert.Equal(second, StageDataMgr.Instance.AlreadyTeachTrailPattern);
            float points;
            if (second) Assert.Equal("success", Run("Med_RailRoadPattern_1", "TrainButton", out points, 110, 200));
            Debug.logged -= onLog;
            Assert.Empty(exceptions);
        }
    }

    // Stage 1-2 with seed 13: an armed large enemy's timed-input attack holds in A and opens its swipes (left, down, up).
    // Swiped in time, each counts and Pimm's counter on the last one hurts the enemy once (200 to 140); not swiped, the
    // first countdown fails the pattern and the enemy's attack hurts Pimm.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ALargeEnemysWindUpOpensItsSwipesAndOnlySwipesInTimeCount(bool swipe)
    {
        using (var game = new GameHost())
        {
            StageDataMgr.Instance.NowStageID = "StageF004";
            StageDataMgr.Instance.CurrentPlayStage = null;
            StageDataMgr.Instance.AlreadyTeachSwipePattern = true;
            UnityEngine.Random.InitState(13);
            game.Load("CoreMechanicPhase4", 2);
            for (int i = 0; i < 900 && !UIIAPatterns.Get().HasPatternRunning(); i++) Engine.Step();
            var enemy = PrototypePhase4Manager.Instance.CurrentTargetEnemy;
            Assert.Equal(eEnemyType.LARGE, enemy.EnemyType);
            Assert.NotNull(GameObject.Find("Lrg_SwipePattern_1(Clone)"));

            float enemyHP = enemy.EnemyHPCtrl.NowHP, pimmHP = PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP;
            foreach (var direction in swipe ? new[] { Vector2.left, Vector2.down, Vector2.up } : new Vector2[0])
            {
                Engine.Step(30);
                Drag(direction);
            }
            for (int i = 0; i < 300 && UIIAPatterns.Get().HasPatternRunning(); i++) Engine.Step();
            Engine.Step(60);

            Assert.Equal(swipe ? 3 : 0, PrototypePhase4Manager.Instance.NumberOfTIACounter);
            Assert.Equal(swipe ? enemyHP - 60 : enemyHP, enemy.EnemyHPCtrl.NowHP);
            Assert.Equal(!swipe, PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP < pimmHP);
        }
    }

    // The pointer held down while it moves 300 px that way, then let go.
    static void Drag(Vector2 direction)
    {
        for (int i = 0; i < 4; i++)
        {
            Input.SetMousePosition(new Vector3(960f, 540f, 0f) + (Vector3)(direction * 100f * i));
            Input.SetKeys(new[] { KeyCode.Mouse0 });
            Engine.Step();
        }
        Input.SetKeys(new KeyCode[0]);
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

    // A rail road left unclicked fails once, at its first station: the second one, left behind after it, fails nothing more.
    [Fact]
    public void AnUnclickedRailRoadFailsOnlyOnce()
    {
        using (var game = new GameHost())
        {
            LoadFight(game, 30);
            int fails = 0;
            var widget = UIIAPatterns.Get().AddPattern("Med_RailRoadPattern_1", HamsterdamUGUIManager.Get().ScreenSpaceCanvas);
            widget.OnFailEvents += () => fails++;
            widget.Initial();
            widget.StartRunning();
            Engine.Step(600);
            Assert.Equal(1, fails);
        }
    }

    // A large enemy's swipes (left, down, up; L D U R), each made that many frames after its widget starts: a swipe in
    // its direction within its 1.5 s passes it ("nice": half a point); a late one or one in another direction (ignored)
    // lets the countdown fail it. While the swipe is untaught its time is 1.8 times longer, until one has passed.
    [Theory]
    [InlineData("LDU", 20, true, "success", 1.5f)]
    [InlineData("LDU", 100, true, "fail", 0f)]
    [InlineData("R", 20, true, "fail", 0f)]
    [InlineData("LDU", 100, false, "fail", 0.5f)]
    public void SwipesPassOnlyInTheirDirectionBeforeTheirCountdownEnds(string swipes, int delay, bool taught, string expected, float expectedPoints)
    {
        using (var game = new GameHost())
        {
            LoadFight(game, 30);
            StageDataMgr.Instance.AlreadyTeachSwipePattern = taught;
            string result = "none";
            var widget = UIIAPatterns.Get().AddPattern("Lrg_SwipePattern_1", HamsterdamUGUIManager.Get().ScreenSpaceCanvas);
            widget.OnSuccessfulEvents += () => result = "success";
            widget.OnFailEvents += () => result = "fail";
            TimedInputAttackManager.Get().ResetTIADegreePoint();
            widget.Initial();
            widget.StartRunning();
            foreach (char swipe in swipes)
            {
                for (int i = 0; i < delay && result == "none"; i++) Engine.Step();
                if (result != "none") break;   // the fight takes the pattern away at its result
                Drag(swipe == 'L' ? Vector2.left : swipe == 'D' ? Vector2.down : swipe == 'U' ? Vector2.up : Vector2.right);
            }
            for (int i = 0; i < 600 && result == "none"; i++) Engine.Step();
            Assert.Equal(expected, result);
            Assert.Equal(expectedPoints, TimedInputAttackManager.Get().TIADegreePoint);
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
