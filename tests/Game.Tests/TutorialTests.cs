// Job 13 (tutorial): the tutorial lesson 1-1 played in the fighter stage CoreMechanicPhase4 (stage StageTut1-1_1):
// TutorialMgr and UITutorial's dialogues walk the player through the attack (combo) step, then the counter steps; and
// the older tutorial scene NewTutorialScene with the guided tutorial's step tracker.
using UnityEngine;
using Xunit;

public class TutorialTests
{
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

    // The player's counter: a tap on the head of the enemy winding up (its tap handler) while its clip holds the
    // counter window open.
    static void Counter()
    {
        for (int i = 0; i < 900; i++)
        {
            var enemy = PrototypePhase4Manager.Instance.LstEnemySet.Find(e => e.IsAbleToBeCounter);
            if (enemy != null && !UILetterBox.Instance.IsLetterboxing)
            {
                enemy.gameObject.SendMessage("SingleTapColliderButton", null, SendMessageOptions.DontRequireReceiver);
                Engine.Step(60);
                return;
            }
            Engine.Step();
        }
        Assert.Fail("no enemy wound up");
    }

    // The lesson's first part started straight into the fight (not from the map) on a fresh save.
    static GameHost Lesson()
    {
        var game = new GameHost();
        Random.InitState(1);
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
        Assert.Equal("10/10", Stage.Get<UnityEngine.UI.Text>(UITutorial.Instance, "txt_ComboCount").text);
        Assert.Equal("Str_Tut1-1_5", Shown());
        Assert.Equal(0f, Time.timeScale);                // the dialogue pauses the fight
        Confirm();
        Assert.Equal("StageTut1-1_2", StageDataMgr.Instance.NowStageID);
        Assert.Equal(new[] { "Tut_OnlyAttack_Sml", "Tut_OnlyAttack_Med", "Tut_OnlyAttack_Lrg" },
            PrototypePhase4Manager.Instance.LstEnemySet.ConvertAll(e => e.EnemyID));
        // Grandpa's demo: the hand swipes on the enemy winding up in B (thrown into A), then on its wind-up in A
        // (parried); neither attack lands.
        Assert.Equal("Str_Tut1-1_6", NextShown());
        Assert.Equal(PlayerCtrlPhase4.Instance.PimmHPCtrl.MaxHP, PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP);
        Confirm();
        Assert.Equal(StringDataMgr.Instance.GetString("Str_TutHint_02"), Hint());
        return game;
    }

    [Fact]
    public void TheLessonWalksFromTheComboStepThroughThreeCountersToTheMultiAttackStep()
    {
        using (ToCounterStep())
        {
            for (int i = 0; i < 3; i++) Counter();
            Assert.Equal("3/3", Stage.Get<UnityEngine.UI.Text>(UITutorial.Instance, "txt_SwipeCount").text);
            Assert.Equal("Str_Tut1-1_7", NextShown());
            Confirm();
            Assert.Equal("StageTut1-1_3", StageDataMgr.Instance.NowStageID);
            Assert.Equal(new[] { "Tut_OnlyMulti_Sml", "Tut_OnlyMulti_Med", "Tut_OnlyMulti_Lrg" },
                PrototypePhase4Manager.Instance.LstEnemySet.ConvertAll(e => e.EnemyID));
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
                Assert.Equal("0/10", Stage.Get<UnityEngine.UI.Text>(UITutorial.Instance, "txt_ComboCount").text);
                Assert.Equal(StringDataMgr.Instance.GetString("Str_TutHint_01"), Hint());
                Assert.True(UITutorialHand.Instance.win_HandGRP.activeSelf);
            }
            else
            {
                Counter();
                Assert.Null(Hint());
                var hp = PlayerCtrlPhase4.Instance.PimmHPCtrl;
                float before = hp.NowHP;
                for (int i = 0; i < 900 && hp.NowHP == before; i++) Engine.Step();   // no tap: the attack lands
                Engine.Step(60);
                Assert.True(hp.NowHP < before);
                Assert.Equal("1/3", Stage.Get<UnityEngine.UI.Text>(UITutorial.Instance, "txt_SwipeCount").text);
                Assert.Equal(StringDataMgr.Instance.GetString("Str_TutHint_02"), Hint());
            }
            Assert.Null(Shown());                                                   // the lesson does not move on
            Assert.Equal(stage, StageDataMgr.Instance.NowStageID);
        }
    }

    // The counter steps end on exactly their goal of the player's own counters (the demo's, in letterbox, don't
    // count); the last one's dialogue ends the tutorial on the result screen.
    [Theory]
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

    // NewTutorialScene spawns no stage enemies; in the guided tutorial's steps before ONE_HOP hits build no chain, from
    // ONE_HOP on (the combo steps) and outside the tutorial they do.
    [Theory]
    [InlineData(eTutorialState.REGULAR_ATK, 0)]
    [InlineData(eTutorialState.CLICK_PLAY_Round2, 0)]
    [InlineData(eTutorialState.BUILD_COMBO, 1)]
    [InlineData(eTutorialState.NONE, 1)]
    public void TheGuidedTutorialsEarlyStepsBuildNoChain(eTutorialState step, int chain)
    {
        using (var game = new GameHost())
        {
            game.Load("NewTutorialScene", 10);
            Assert.Empty(PrototypePhase4Manager.Instance.LstEnemySet);
            NewTutorialMgr.Instance.DoTutorial(step);
            ChainMgrPhase4.Instance.AddChain(eExecutionPointType.REGULAR_ATK);
            Assert.Equal(chain, ChainMgrPhase4.Instance.NowChainCount);
        }
    }
}
