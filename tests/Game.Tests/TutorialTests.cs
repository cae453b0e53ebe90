// Tutorial: the tutorial lesson 1-1, the first stage of the world list (StageTut1-1_1, "Tut1-1" on the map),
// played in the fighter stage CoreMechanicPhase4: TutorialMgr and UITutorial's dialogues walk a new player through the
// attack (combo) step, the counter step, the multi-attack step and the try of attack and counter together to the
// lesson's end (the cutscene after it, the next stage opened); a wrong input repeats the step.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests : IDisposable
{
    // The menu's and the map's choices are static: the next test starts as the Player does.
    public void Dispose()
    {
        SceneMenuMgr.Instance.testMap = false;
        StageDataMgr.Instance.CurrentPlayStage = null;
        StageDataMgr.Instance.NowStageID = "Stage000";
        StageDataMgr.Instance.WorldProgression = 0;
        StageDataMgr.Instance.IsUnlockNextStage = false;   // a won lesson's walk to the stage it opened
    }

    static string Shown()
    {
        if (!UITutorial.Instance.grp_Msg.activeSelf) return null;
        return StringDataMgr.Instance.GetStringID(Stage.Get<TMPro.TextMeshProUGUI>(UITutorial.Instance, "lab_BtnMsg").text);
    }

    static string NextShown(int frames = 900)
    {
        for (int i = 0; i < frames && Shown() == null; i++) Engine.Step();
        Engine.Step(5);                                      // a paused dialogue takes its confirm once the pause is on
        return Shown();
    }

    static void Confirm()
    {
        Stage.Click("btn_Msg");
        Engine.Step(10);
    }

    static string Count(string field) { return Stage.Get<UnityEngine.UI.Text>(UITutorial.Instance, field).text; }

    static string Hint()
    {
        if (!Stage.Get<GameObject>(UITutorial.Instance, "grp_HintBar").activeSelf) return null;
        return Stage.Get<GameObject>(UITutorial.Instance, "txt_Hint").GetComponent<TMPro.TextMeshProUGUI>().text;
    }

    // A tap on the screen; Pimm's attack clip's hit event lands on the enemy in A.
    static void Attack()
    {
        foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Ended })
        {
            Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(300, 300), phase = phase });
            Engine.Step();
        }
        Input.SetTouches();
        Engine.Step(35);
    }

    // The player's counters: a tap on each enemy winding up, where it stands on the screen (once per wind-up, from that
    // point of its clip, by default the middle of the counter window), outside Grandpa's demos, until the step's goal
    // is met.
    static void CounterUntil(Func<bool> done, float at = 0.5f)
    {
        var tapped = new System.Collections.Generic.HashSet<EnemyCtrlPhase4>();
        for (int i = 0; i < 3000 && !done(); i++)
        {
            if (!UILetterBox.Instance.IsLetterboxing)
                foreach (var e in PrototypePhase4Manager.Instance.LstEnemySet.ToArray())
                {
                    if (!e.IsAbleToBeCounter) tapped.Remove(e);
                    else if (e.AM.GetCurrentAnimatorStateInfo(0).normalizedTime >= at && tapped.Add(e)) GameHost.TapOn(e.AM.transform.position);
                }
            Engine.Step();
        }
        Assert.True(done());
    }

    // A new player (no save): Play, then on the world map only the lesson is open; its Play enters the fight.
    static GameHost FromTheMap()
    {
        var game = new GameHost();
        game.Load("MenuScene", 1);
        GameObject.Find("btn_Language0").SendMessage("OnSubmit");   // the first run's language page
        Engine.Step();
        GameObject.Find("btn_Play").SendMessage("OnSubmit");
        Engine.Step(80);
        Assert.Equal("CoreMechanicPhase4_3DWorldMap", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { false, true }, new[] { StageDataMgr.Instance.LstGameStage[0].Locked, StageDataMgr.Instance.LstGameStage[1].Locked });
        Stage.Click("Tut1-1");
        Engine.Step();
        Stage.Click("btn_StagePlay");
        Engine.Step(100);
        Assert.Equal("CoreMechanicPhase4", SceneManager.GetActiveScene().name);
        Assert.Equal("StageTut1-1_1", StageDataMgr.Instance.NowStageID);
        return game;
    }

    // The lesson's start up to the player's own try of the attack step: the opening dialogues, then Grandpa's demo.
    static GameHost ToAttackStep()
    {
        var game = FromTheMap();
        Assert.Equal("Str_Tut1-1_1", Shown());
        Confirm();
        Confirm();                                          // Str_Tut1-1_2
        Confirm();                                          // Str_Tut1-1_3: the demo
        Assert.True(UILetterBox.Instance.IsLetterboxing);
        Assert.Null(GameObject.Find("btn_Msg"));            // the hidden dialogue's button is not there to click
        Assert.Equal("Str_Tut1-1_4", NextShown());          // after six demo attacks
        Confirm();
        Assert.True(UITutorialHand.Instance.win_HandGRP.activeSelf);   // the tapping hand
        return game;
    }

    // The attack step done (a combo of 10), then Grandpa's counter demo, up to the player's own counters.
    static GameHost ToCounterStep()
    {
        var game = ToAttackStep();
        for (int i = 0; i < 10; i++) Attack();
        Assert.Equal("10/10", Count("txt_ComboCount"));
        Assert.Equal("Str_Tut1-1_5", Shown());
        Confirm();
        Assert.Equal("StageTut1-1_2", StageDataMgr.Instance.NowStageID);
        Assert.Equal("Str_Tut1-1_6", NextShown());          // after the demo's counters
        Confirm();
        Assert.Equal(StringDataMgr.Instance.GetString("Str_TutHint_02"), Hint());
        return game;
    }

    [Fact]
    public void ANewPlayerEntersTheLessonFromTheMapAndWalksItsStepsToTheEnd()
    {
        using (ToCounterStep())
        {
            CounterUntil(() => TutorialMgr.Instance.SuccessCounterCount >= 3);
            Assert.Equal("Str_Tut1-1_7", NextShown());
            Confirm();
            Assert.Equal("StageTut1-1_3", StageDataMgr.Instance.NowStageID);
            Assert.Equal("Str_Tut1-1_7.2", NextShown());        // after Grandpa's multi-attack demo
            Confirm();
            CounterUntil(() => TutorialMgr.Instance.SuccessMultiCounterCount >= 1);   // both enemies of a multi attack
            Assert.Equal("1/3", Count("txt_SwipeCount"));
            CounterUntil(() => TutorialMgr.Instance.SuccessMultiCounterCount >= 3);
            Assert.Equal("Str_Tut1-1_8", NextShown());
            Confirm();
            Assert.Equal("Str_Tut1-1_9", NextShown(3000));
            Confirm();
            Assert.Equal("StageTut1-1_4", StageDataMgr.Instance.NowStageID);
            CounterUntil(() => TutorialMgr.Instance.SuccessTogetherCounterCount >= 6);
            Assert.Equal("Str_Tut1-1_10", NextShown());
            Confirm();
            Engine.Step(1800);                                  // the result page: the challenges it ticks, 8 s each
            Assert.Equal("03_aftertutorial", SceneManager.GetActiveScene().name);   // the lesson done: the cutscene after it
            Assert.Equal(1, HamsterSave.GetInt("WorldProgression"));
        }
    }

    // The multi-attack step's second enemy: a counter made in the counter step's last moments (after its third, before
    // its closing dialogue) throws its enemy into A, and the swap with the enemy at B_2 that the throw sets going comes
    // after the step's change has hidden it (the step's counters tapped a little before the window's middle, so the next
    // enemy's window opens before that dialogue). The new enemies keep one each at B_1, B_2 and B_3, and each multi
    // attack's enemies all wind up and are countered to the step's end.
    [Fact]
    public void AMultiAttacksSecondEnemyWindsUpAfterALateCounter()
    {
        using (ToCounterStep())
        {
            CounterUntil(() => TutorialMgr.Instance.SuccessCounterCount >= 3, 0.35f);
            CounterUntil(() => Shown() != null, 0.2f);           // the enemies winding up before the closing dialogue
            Assert.True(TutorialMgr.Instance.SuccessCounterCount > 3);
            Assert.Equal("Str_Tut1-1_7", NextShown());
            Confirm();
            Assert.Equal("Str_Tut1-1_7.2", NextShown());
            Confirm();
            var manager = PrototypePhase4Manager.Instance;
            Assert.Equal(new[] { "E_PostionB1_locator", "E_PostionB2_locator", "E_PostionB3_locator" }, manager.LstEnemySet.Select(e => e.OriginTransform.name).OrderBy(n => n));
            CounterUntil(() => TutorialMgr.Instance.SuccessMultiCounterCount >= 3);
            Assert.Equal("Str_Tut1-1_8", NextShown());
        }
    }

    // A counter made just before the counter step's closing dialogue (which comes 1.5 s, 90 frames, after the third
    // counter; this one is tapped 88 frames after it): its enemy's throw into A, an Invoke, is still due when the
    // dialogue pauses the fight, and the step's change hides that enemy. The throw does not come later (it made the
    // hidden enemy the one in A and swapped it with the new enemy at B_2: Grandpa's multi-attack demo counted nothing),
    // nor does the counter it ends hold back the next attack (the demo never came). The demo's multi attack counts, and
    // the step goes on to its end past a multi attack whose B_1 is left without a counter.
    [Fact]
    public void ACounterJustBeforeTheCounterStepsEndLeavesTheMultiAttackStepToItsEnd()
    {
        using (ToCounterStep())
        {
            CounterUntil(() => TutorialMgr.Instance.SuccessCounterCount >= 3, 0.35f);
            var manager = PrototypePhase4Manager.Instance;
            EnemyCtrlPhase4 late = null;
            for (int f = 0; f < 120 && Shown() == null; f++)
            {
                if (late == null && f >= 88 && (late = manager.LstEnemySet.FirstOrDefault(e => e.IsAbleToBeCounter)) != null) GameHost.TapOn(late.AM.transform.position);
                else Engine.Step();
            }
            Assert.Equal("Str_Tut1-1_7", NextShown());
            Assert.True(late.IsInvoking("CallToBeThrowEvent"));    // its throw still to come
            Confirm();
            Assert.Equal("Str_Tut1-1_7.2", NextShown());
            Assert.Equal(1, TutorialMgr.Instance.SuccessMultiCounterCount);   // the demo's multi attack
            Confirm();
            bool left = false;
            var tapped = new System.Collections.Generic.HashSet<EnemyCtrlPhase4>();
            for (int i = 0; i < 6000 && TutorialMgr.Instance.SuccessMultiCounterCount < 3; i++)
            {
                foreach (var e in manager.LstEnemySet.ToArray())
                {
                    if (!e.IsAbleToBeCounter) tapped.Remove(e);
                    else if (!left && e.OriginTransform.name == "E_PostionB1_locator") left = tapped.Add(e);   // this wind-up strikes Pimm
                    else if (e.AM.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.5f && tapped.Add(e)) GameHost.TapOn(e.AM.transform.position);
                }
                Engine.Step();
            }
            Assert.True(left);
            Assert.Equal("Str_Tut1-1_8", NextShown());
        }
    }

    // Lessons 1-3 (perfect attacks, then the KO) and 2-1 (blocking enemies and the charge attack), entered from the map
    // where the world list places them and played as a player would (taps in rhythm, counters, the KO icon dropped on
    // the enemy in A, charge attacks on a raised guard): each of Pimm's lines comes in turn and the stage is cleared.
    [Theory]
    [InlineData("Tut1-3", 4, 6)]
    [InlineData("Tut2-1", 7, 5)]
    public void TheOtherLessonsArePlayedFromTheMapToTheirEnds(string lesson, int progression, int lines)
    {
        using (var game = new GameHost())
        {
            // The save of a player who got there: 1-2 won with its 3 stars, which unlock the Red Light district.
            System.IO.File.WriteAllText(game.SaveFile, "i\tWorldProgression\t" + progression + "\ni\tGameStage2Star\t3\ni\tLanguage\t0\n");
            game.Load("MenuScene", 1);
            GameObject.Find("btn_Play").SendMessage("OnSubmit");
            Engine.Step(80);
            Stage.Click(lesson);
            Engine.Step();
            Stage.Click("btn_StagePlay");
            Engine.Step(100);
            var shown = new System.Collections.Generic.List<string>();
            string last = null;
            int shownAt = 0, pressedAt = 0;
            bool window = false;
            var manager = PrototypePhase4Manager.Instance;
            var tapped = new System.Collections.Generic.HashSet<EnemyCtrlPhase4>();   // countered once per wind-up
            for (int f = 0; f < 12000 && !UIFighterResult.Instance.grp_SuccessUIObj.activeSelf; f++)
            {
                var s = Shown();
                if (s != last && (last = s) != null) { shownAt = f; shown.Add(s); }
                if (s != null && f - shownAt == 20) Stage.Click("btn_Msg");
                bool press = false;
                if (s == null && !UILetterBox.Instance.IsLetterboxing)
                {
                    var inA = manager.CurrentEnemyInA;
                    bool charging = inA != null && inA.AM.GetBool("ToBlockingState");   // the finger held on a raised guard
                    bool windingUp = manager.LstEnemySet.Any(e => e.IsAbleToBeCounter);
                    var counter = manager.LstEnemySet.FirstOrDefault(e => e.IsAbleToBeCounter && e.AM.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.5f && !tapped.Contains(e));
                    tapped.RemoveWhere(e => !e.IsAbleToBeCounter);
                    if (counter != null && !charging)
                    {
                        tapped.Add(counter);
                        Input.SetKeys(new KeyCode[0]);
                        GameHost.TapOn(counter.AM.transform.position);
                        continue;
                    }
                    var ko = UIExecution.Instance.dragExecuBtnCmp;
                    if (ko.isActiveAndEnabled && manager.CanExecution && inA != null && !windingUp && f % 30 == 0 && !PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.PimExecution>())
                    {
                        Input.SetMousePosition(Camera.main.WorldToScreenPoint(inA.AM.transform.position));   // the icon dragged onto the enemy
                        ko.OnBeginDrag(null);
                        ko.OnDrag(null);
                        ko.OnEndDrag(null);
                    }
                    // Attacks: in rhythm (else now and then) in 1-3; in 2-1 charges on a raised guard, and plain taps on
                    // the enemy in A once the lesson goes on as a stage. None while an enemy winds up (its counter comes).
                    bool perfect = PlayerCtrlPhase4.Instance.IsPerfectAttackTiming;
                    if (lesson == "Tut1-3") press = (perfect && !window) || f - pressedAt >= 40;
                    else press = inA != null && (charging ? f % 90 < 75 : StageDataMgr.Instance.NowStageID == "StageTut2-1_2" && f % 30 == 0);
                    if (windingUp && !charging) press = false;
                    window = perfect;
                }
                Input.SetMousePosition(new Vector3(300, 300, 0));
                if (press) pressedAt = f;
                Input.SetKeys(press ? new[] { KeyCode.Mouse0 } : new KeyCode[0]);
                Engine.Step();
            }
            Input.SetKeys(new KeyCode[0]);
            Assert.Equal(Enumerable.Range(1, lines).Select(i => "Str_" + lesson + "_" + i), shown);
            Assert.True(UIFighterResult.Instance.grp_SuccessUIObj.activeSelf);
            Assert.Equal(progression + 1, HamsterSave.GetInt("WorldProgression"));   // the next stage opened
        }
    }

    // A wrong input starts the step over or leaves its goal where it was, with the hint shown again: a combo broken
    // off (the chain times out) counts back to 0; an enemy's attack let through adds no counter.
    [Theory]
    [InlineData("attack")]
    [InlineData("counter")]
    public void AWrongInputRepeatsTheStep(string step)
    {
        using (step == "attack" ? ToAttackStep() : ToCounterStep())
        {
            var stage = StageDataMgr.Instance.NowStageID;
            if (step == "attack")
            {
                for (int i = 0; i < 4; i++) Attack();
                Assert.Equal(4, TutorialMgr.Instance.ComboCount);
                Assert.Null(Hint());                                                // closed at combo 3
                Engine.Step(300);
                Assert.Equal("0/10", Count("txt_ComboCount"));
                Assert.Equal(StringDataMgr.Instance.GetString("Str_TutHint_01"), Hint());
                Assert.True(UITutorialHand.Instance.win_HandGRP.activeSelf);
            }
            else
            {
                CounterUntil(() => TutorialMgr.Instance.SuccessCounterCount == 1);
                Engine.Step(60);
                Assert.Null(Hint());
                var hp = PlayerCtrlPhase4.Instance.PimmHPCtrl;
                float before = hp.NowHP;
                for (int i = 0; i < 900 && hp.NowHP == before; i++) Engine.Step();   // no tap: the attack lands
                Engine.Step(60);
                Assert.True(hp.NowHP < before);
                Assert.Equal("1/3", Count("txt_SwipeCount"));
                Assert.Equal(StringDataMgr.Instance.GetString("Str_TutHint_02"), Hint());
            }
            Assert.Null(Shown());                                                   // the lesson does not move on
            Assert.Equal(stage, StageDataMgr.Instance.NowStageID);
        }
    }
}
