// Debug: the animation test scene runs its test strategy on keys; the debug panel's button shows its widgets
// and each toggle and slider changes the value it names; the battle ring promotes an enemy on the metronome's beat.
using System;
using UnityEngine;
using Xunit;

public class DebugTests
{
    static GameHost TestScene()
    {
        var game = new GameHost();
        game.Load("CoreMechanicPhase4_testAnimation", 40);
        return game;
    }

    // A click on the active object at that path, as the event system sends it.
    static void Click(string path)
    {
        var go = GameObject.Find(path);
        Assert.True(go != null, path + " is not active");
        go.SendMessage("OnPointerClick", null);
    }

    // The panel's button pressed once: a scene starts with the panel closed.
    static void OpenPanel()
    {
        Click("ToggleDebugPanelButton");
        Assert.True(ToggleDebugPanelButton.IsPanelActive);
    }

    static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);
    }

    [Fact]
    public void TestSceneRunsItsStrategyOnItsKeys()
    {
        using (TestScene())
        {
            Assert.IsType<TestAnimationStrategy>(GameplayStrategy.Get().GetCurrentStrategy());
            Input.SetKeys(new[] { KeyCode.Alpha4 });   // the strategy's key: Pimm down to 10 HP
            Engine.Step();
            Input.SetKeys(new KeyCode[0]);
            Engine.Step();
            Assert.Equal(10f, PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP);
            Input.SetKeys(new[] { KeyCode.Alpha5 });   // the enemies' treasure-goblin glow plays
            Engine.Step();
            Input.SetKeys(new KeyCode[0]);
            Engine.Step(10);
            var big = GameObject.Find("EnemyLrg_ph4(Clone)").GetComponent<EnemyCtrlPhase4>().AM.GetComponent<MaterialEffects>();
            Assert.True(Field<float>(big.GetMaterialEffect("TreasureGoblinEffect"), "_progressValue") > 0f);
        }
    }

    // What each toggle names, read as text.
    static string Read(string widget)
    {
        switch (widget)
        {
            case "DebugInfiniteHPToggle": return PlayerCtrlPhase4.Instance.PimmHPCtrl.MaxHP + " saved " + HamsterSave.GetInt("Test_InfinityHp");
            case "DebugShowFPSToggle": return DebugShowFPSToggle.Enable.ToString();
            case "DebugTimeScaleSlider": return Time.timeScale.ToString();
            case "DebugMinimizeCostOfKOToggle": return UIKOResource.Instance.MaxResourceValue.ToString();
            case "DebugSceneObjectsToggle": return SceneObjectManager.Get().SceneObjectRoot.gameObject.activeSelf.ToString();
            case "DebugMaterialEffectsToggle": return PlayerCtrlPhase4.Instance.AM.GetComponent<MaterialEffects>().enabled.ToString();
            case "DebugWeakEnemyToggle":
                var enemy = PrototypePhase4Manager.Instance.LstEnemySet[0].EnemyHPCtrl;
                enemy.InitHP();
                return (enemy.NowHP == 20f).ToString();
        }
        throw new ArgumentException(widget);
    }

    [Theory]
    [InlineData("DebugInfiniteHPToggle", "3.4028235E+38 saved 1", "3.4028235E+38 saved 0")]   // off only saves 0
    [InlineData("DebugShowFPSToggle", "True", "False")]
    [InlineData("DebugTimeScaleSlider", "0.25", "1")]          // on: the slider's value is the whole time scale
    [InlineData("DebugMinimizeCostOfKOToggle", "1", "5")]      // off: the cost it had before
    [InlineData("DebugSceneObjectsToggle", "True", "False")]
    [InlineData("DebugMaterialEffectsToggle", "True", "False")]
    [InlineData("DebugWeakEnemyToggle", "True", "False")]      // enemies start at 20 HP
    public void EachToggleChangesTheValueItNames(string widget, string on, string off)
    {
        using (TestScene())
        {
            DebugShowFPSToggle.Enable = false;
            UIKOResource.Instance.MaxResourceValue = 5;
            OpenPanel();
            if (widget == "DebugTimeScaleSlider")
                Field<UnityEngine.UI.Slider>(UnityEngine.Object.FindObjectOfType<DebugTimeScaleSlider>(), "_valueSlider").value = 0.25f;
            Click(widget + "/_toggle");
            Assert.Equal(on, Read(widget));
            Click(widget + "/_toggle");
            Assert.Equal(off, Read(widget));
        }
    }

    [Theory]
    [InlineData("DebugMusicVolumeSlider", "vca:/MUSIC", "Music Vol: 0.25")]
    [InlineData("DebugSFXVolumeSlider", "vca:/SFX", "SFX Vol: 0.25")]
    public void VolumeSlidersSetTheirBus(string widget, string vca, string label)
    {
        using (TestScene())
        {
            OpenPanel();
            var slider = GameObject.Find(widget + "/_valueSlider").GetComponent<UnityEngine.UI.Slider>();
            slider.value = 0.25f;
            float volume, final;
            FMODUnity.RuntimeManager.GetVCA(vca).getVolume(out volume, out final);
            Assert.Equal(0.25f, volume);
            Assert.Equal(label, GameObject.Find(widget + "/_label").GetComponent<UnityEngine.UI.Text>().text);
        }
    }

    [Fact]
    public void ThePanelButtonHidesTheWidgetsAgainButKeepsTheFPSShownWhenAsked()
    {
        using (TestScene())
        {
            DebugShowFPSToggle.Enable = false;
            OpenPanel();
            Click("DebugShowFPSToggle/_toggle");
            Click("ToggleDebugPanelButton");
            Assert.Null(GameObject.Find("DebugShowFPSToggle"));
            Assert.NotNull(GameObject.Find("DebugFPSInfo"));
            DebugShowFPSToggle.Enable = false;
        }
    }

    // The panel's pop-up button opens the detailed control panel, which shows the target enemy; its button moves on to
    // the next one.
    [Fact]
    public void DetailedPanelShowsTheTargetEnemyAndItsButtonPicksTheNext()
    {
        using (TestScene())
        {
            OpenPanel();
            Click("DebugDetailedControllPopUIToggle/_button");
            Engine.Step();
            var info = GameObject.Find("DebugDetailedControllPanel/_enemyInfoText").GetComponent<UnityEngine.UI.Text>();
            Assert.StartsWith("Target: EnemySml_ph4(Clone)(E_PostionB1)", info.text);
            Click("DebugDetailedControllPanel/_chooseNextEnemyButton");
            Engine.Step();
            Assert.StartsWith("Target: EnemyMed_ph4(Clone)(E_PostionB2)", info.text);
        }
    }

    [Fact]
    public void ReloadButtonLoadsTheSceneAgain()
    {
        using (TestScene())
        {
            var pimm = PlayerCtrlPhase4.Instance;
            OpenPanel();
            Click("DebugReloadCurrentScene/_button");
            Engine.Step(200);
            Assert.True(PlayerCtrlPhase4.Instance != null && PlayerCtrlPhase4.Instance != pimm);
            Assert.Equal("CoreMechanicPhase4_testAnimation", Application.loadedLevelName);
            Assert.IsType<TestAnimationStrategy>(GameplayStrategy.Get().GetCurrentStrategy());
            OpenPanel();   // the reloaded scene's panel opens on one press
            Assert.NotNull(GameObject.Find("DebugInfiniteHPToggle"));
        }
    }

    // The audio test panel's game speed: its slider and its text field set the base time scale, clamped to 0..1.
    [Theory]
    [InlineData("slider", "0.5", 0.5f)]
    [InlineData("field", "0.25", 0.25f)]
    [InlineData("field", "2", 1f)]      // the panel can slow the game, not speed it up
    [InlineData("field", "-", 1f)]      // not a number yet: ignored
    public void AudioTestPanelSetsTheGameSpeed(string control, string value, float scale)
    {
        using (TestScene())
        {
            try
            {
                var misc = Field<object>(UnityEngine.Object.FindObjectOfType<UIAudioTestManager>(), "_miscControl");
                var slider = Field<UnityEngine.UI.Slider>(misc, "_timeScaleSlider");
                var field = Field<UnityEngine.UI.InputField>(misc, "_timeScaleInputField");
                if (control == "slider") slider.value = float.Parse(value);
                else field.text = value;
                Assert.Equal(scale, Time.timeScale);
                if (control == "slider") Assert.Equal(value, field.text);
            }
            finally { Timer.SetBaseTimeScale(1f); }
        }
    }

    // The legacy fight mode, picked by the strategy id (as set in the inspector), takes over the fight stage.
    [Fact]
    public void LegacyModeTakesOverTheFightWhenItsIdIsSet()
    {
        using (Stage.Fighter())
        {
            typeof(BaseStrategySelector).GetField("_currentStrategyId", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(GameplayStrategy.Get(), eStrategy.LEGACY_PROJECTILE_PHASE_4);
            Engine.Step(2);
            Assert.IsType<LegacyProjectilePhase4Strategy>(GameplayStrategy.Get().GetCurrentStrategy());
            Assert.Equal(HamsterdamParameter.Instance.UsingParam.ExecutionResourcesParameter.ExecutionResourcesThreshold, UIKOResource.Instance.MaxResourceValue);
            Assert.True(SceneMenuMgr.Instance.NewPositionTest);
        }
    }

    // The battle ring: on each major beat (4 steps of 60/70 s) the level manager promotes one enemy to attack, which
    // the ring hands out once.
    [Fact]
    public void RingPromotesAnEnemyOnTheMajorBeat()
    {
        using (var game = new GameHost())
        {
            game.Load("BattleRing", 200);
            Assert.Null(PrototypeBattleRingLevelManager.GetNextPrepareAttackEnemy());
            Engine.Step(20);
            var enemy = PrototypeBattleRingLevelManager.GetNextPrepareAttackEnemy();
            Assert.NotNull(enemy);
            Assert.Null(PrototypeBattleRingLevelManager.GetNextPrepareAttackEnemy());
        }
    }
}
