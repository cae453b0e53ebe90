// Job 13 (tutorial): the tutorial lesson 1-1 played in the fighter stage CoreMechanicPhase4 (stage StageTut1-1_1):
// TutorialMgr and UITutorial's dialogues walk the player through the attack (combo) step, then the counter steps.
using UnityEngine;
using Xunit;

public class TutorialTests
{
    static string Shown()
    {
        if (!UITutorial.Instance.grp_Msg.activeSelf) return null;
        return StringDataMgr.Instance.GetStringID(Stage.Get<TMPro.TextMeshProUGUI>(UITutorial.Instance, "lab_BtnMsg").text);
    }

    static void Confirm()
    {
        Stage.Click("btn_Msg");
        Engine.Step(10);
    }

    // A tap on the screen; when Pimm swings, his attack animation's hit event lands on the enemy in A.
    static void Attack()
    {
        foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Ended })
        {
            Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(300, 300), phase = phase });
            Engine.Step();
        }
        Input.SetTouches();
        Engine.Step(5);
        if (PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.PimRegularAttack>())
            GameObject.Find("PlayerGraphics").SendMessage("HitInnerEnemy", "{\"intensity\":0,\"organ\":1}");
        Engine.Step(30);
    }

    // The lesson's first part started straight into the fight (not from the map) on a fresh save.
    static GameHost Lesson()
    {
        var game = new GameHost();
        game.Load("MenuScene", 1);
        SceneMenuMgr.Instance.testMap = false;
        StageDataMgr.Instance.WorldProgression = 0;
        StageDataMgr.Instance.NowStageID = "StageTut1-1_1";
        StageDataMgr.Instance.CurrentPlayStage = null;
        game.Load("CoreMechanicPhase4", 10);
        return game;
    }

    // The lesson up to the player's own try of the attack step: the opening dialogues, then Grandpa's attack demo.
    static GameHost ToAttackStep()
    {
        var game = Lesson();
        Engine.Step(100);
        Assert.Equal("Str_Tut1-1_1", Shown());
        Confirm();
        Assert.Equal("Str_Tut1-1_2", Shown());
        Confirm();
        Confirm();                                          // Str_Tut1-1_3: the demo
        Assert.True(UILetterBox.Instance.IsLetterboxing);
        for (int i = 0; i < 400 && Shown() == null; i++) Engine.Step();
        Assert.Equal("Str_Tut1-1_4", Shown());              // after six demo attacks
        Confirm();
        return game;
    }

    [Fact]
    public void AComboOfTenEndsTheAttackStepAndStartsTheCounterStep()
    {
        using (ToAttackStep())
        {
            Assert.True(UITutorialHand.Instance.win_HandGRP.activeSelf);   // the tapping hand
            for (int i = 0; i < 10; i++) Attack();
            Assert.Equal("10/10", Stage.Get<UnityEngine.UI.Text>(UITutorial.Instance, "txt_ComboCount").text);
            Assert.Equal("Str_Tut1-1_5", Shown());
            Assert.Equal(0f, Time.timeScale);                // the dialogue pauses the fight

            Confirm();
            Assert.Equal("StageTut1-1_2", StageDataMgr.Instance.NowStageID);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(new[] { "Tut_OnlyAttack_Sml", "Tut_OnlyAttack_Med", "Tut_OnlyAttack_Lrg" },
                PrototypePhase4Manager.Instance.LstEnemySet.ConvertAll(e => e.EnemyID));
            Engine.Step(60);
            Assert.True(UILetterBox.Instance.IsLetterboxing);                // Grandpa's counter demo
            Assert.True(UITutorialHand.Instance.win_HandGRP.activeSelf);    // the hand swipes on the winding-up enemy
        }
    }

    // A combo broken off (the chain times out) starts the step over: count back to 0, hint and hand shown again.
    [Fact]
    public void ABrokenComboRepeatsTheAttackStep()
    {
        using (ToAttackStep())
        {
            for (int i = 0; i < 4; i++) Attack();
            Assert.Equal(4, TutorialMgr.Instance.ComboCount);
            Assert.False(Stage.Get<GameObject>(UITutorial.Instance, "grp_HintBar").activeSelf);   // closed at combo 3
            Engine.Step(300);

            Assert.Equal(0, TutorialMgr.Instance.ComboCount);
            Assert.Equal("0/10", Stage.Get<UnityEngine.UI.Text>(UITutorial.Instance, "txt_ComboCount").text);
            Assert.True(Stage.Get<GameObject>(UITutorial.Instance, "grp_HintBar").activeSelf);
            Assert.Equal(StringDataMgr.Instance.GetString("Str_TutHint_01"), Stage.Get<GameObject>(UITutorial.Instance, "txt_Hint").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.True(UITutorialHand.Instance.win_HandGRP.activeSelf);
            Assert.Null(Shown());                                              // the lesson does not move on
            Assert.Equal("StageTut1-1_1", StageDataMgr.Instance.NowStageID);
        }
    }

    // The counter steps end on exactly their goal of the player's own counters (the demo's, in letterbox, don't
    // count); the last one's dialogue ends the tutorial on the result screen.
    [Theory]
    [InlineData("StageTut1-1_2", 3, false, "Str_Tut1-1_7")]
    [InlineData("StageTut1-1_2", 2, false, null)]
    [InlineData("StageTut1-1_2", 3, true, null)]
    [InlineData("StageTut1-1_4", 6, false, "Str_Tut1-1_10")]
    public void CounterStepsEndOnTheirGoal(string part, int counters, bool demo, string next)
    {
        using (Lesson())
        {
            Engine.Step(100);
            StageDataMgr.Instance.NowStageID = part;          // as the lesson moves on
            Confirm();                                        // the opening dialogue, done with
            if (demo) UILetterBox.Instance.Active();
            for (int i = 0; i < counters; i++) TutorialMgr.Instance.CheckCounter_v6();   // each counter of an enemy
            Engine.Step(100);
            Assert.Equal(next, Shown());
            if (next == null) return;
            Confirm();                                        // the paused fight goes on
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(next == "Str_Tut1-1_10", UIFighterResult.Instance.grp_SuccessUIObj.activeSelf);
        }
    }
}
