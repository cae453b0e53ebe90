// Job 13 (tutorial): the tutorial lesson 1-1, the first stage of the world list (StageTut1-1_1, "Tut1-1" on the map),
// played in the fighter stage CoreMechanicPhase4: TutorialMgr and UITutorial's dialogues walk a new player through the
// attack (combo) step, the counter step, the multi-attack step and the try of attack and counter together to the
// lesson's end (the cutscene after it, the next stage opened); a wrong input repeats the step.
using System;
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

    // The player's counters: a tap on each enemy winding up, where it stands on the screen (once per wind-up, from the
    // middle of the clip's counter window), outside Grandpa's demos, until the step's goal is met.
    static void CounterUntil(Func<bool> done)
    {
        var tapped = new System.Collections.Generic.HashSet<EnemyCtrlPhase4>();
        for (int i = 0; i < 3000 && !done(); i++)
        {
            if (!UILetterBox.Instance.IsLetterboxing)
                foreach (var e in PrototypePhase4Manager.Instance.LstEnemySet.ToArray())
                {
                    if (!e.IsAbleToBeCounter) tapped.Remove(e);
                    else if (e.AM.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.5f && tapped.Add(e)) GameHost.TapOn(e.AM.transform.position);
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
            Engine.Step(600);
            Assert.Equal("03_aftertutorial", SceneManager.GetActiveScene().name);   // the lesson done: the cutscene after it
            Assert.Equal(1, HamsterSave.GetInt("WorldProgression"));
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
