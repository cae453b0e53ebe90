// Tutorial, transition and audio, of the "story" part.
using System.Collections.Generic;
using System.Reflection;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using Xunit;

public class StoryAudioTests
{
    static float Volume(string vca)
    {
        float v, final;
        RuntimeManager.GetVCA(vca).getVolume(out v, out final);
        return v;
    }

    // The manager's playing loop sounds: event name -> FMOD path.
    internal static Dictionary<string, string> PlayingLoops()
    {
        var map = (IDictionary<string, EventInstance>)typeof(FMODAudioManager)
            .GetField("_loopSoundEventMap", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(FMODAudioManager.Get());
        var playing = new Dictionary<string, string>();
        foreach (var pair in map)
        {
            PLAYBACK_STATE state; EventDescription desc; string path;
            pair.Value.getPlaybackState(out state);
            pair.Value.getDescription(out desc);
            desc.getPath(out path);
            if (state == PLAYBACK_STATE.PLAYING) playing[pair.Key] = path;
        }
        return playing;
    }

    [Fact]
    public void AVolumeChangeReachesTheVcaIsKeptAndAStageStartsItsMusic()
    {
        using (var game = new GameHost())
        {
            game.Load("CoreMechanicPhase4_3DWorldMap");
            var settings = GameObject.Find("UISettingMenu");
            settings.SendMessage("MusicChanged", 0.4f);               // the settings window's music slider
            Assert.Equal(0.4f, Volume("vca:/MUSIC"));
            Assert.Equal(0.4f, HamsterSave.GetFloat("MusicSettingValue"));

            // The game starts again (FMOD back at full volume): the settings window applies the kept setting.
            Engine.Reset();
            RuntimeManager.GetVCA("vca:/MUSIC").setVolume(1f);
            game.Load("CoreMechanicPhase4_3DWorldMap");
            Assert.Equal(0.4f, Volume("vca:/MUSIC"));

            game.Load("CoreMechanicPhase4_testRunnerStage");
            Assert.Equal("event:/Music/Runner", PlayingLoops()["music.runner"]);
        }
    }

    // First start: no setting yet -> 1 and the flag is set; later the saved value; an explicit value wins and is saved.
    [Theory]
    [InlineData(false, 0f, null, 1f)]
    [InlineData(true, 0.25f, null, 0.25f)]
    [InlineData(true, 0.25f, 0.75f, 0.75f)]
    public void SfxVolumeComesFromTheSavedSetting(bool hasSetting, float saved, float? given, float expected)
    {
        using (new GameHost())
        {
            if (hasSetting) { HamsterSave.SetInt("HasDefaultSfxVolum", 1); HamsterSave.SetFloat("SfxSettingValue", saved); }
            FMODAudioManager.Get().SetSfxVolume(given);
            Assert.Equal(expected, Volume("vca:/SFX"));
            Assert.Equal(expected, HamsterSave.GetFloat("SfxSettingValue"));
            Assert.Equal(1, HamsterSave.GetInt("HasDefaultSfxVolum"));
        }
    }

    [Fact]
    public void LoopSoundsStartOnceRestartAfterStopAndUnknownOneShotsPlayNothing()
    {
        using (new GameHost())
        {
            var audio = FMODAudioManager.Get();
            audio.PlayLoopSound("music.fight.canal");
            audio.SetParameter("music.fight.canal", "Intensity", 3f);
            audio.PlayLoopSound("music.fight.canal");                 // already playing: the same instance goes on
            audio.SetMainCoreFightMusic("music.fight.canal");
            Assert.Equal(3f, audio.GetParameterOnMainCoreFightMusic("Intensity"));

            audio.StopLoopSound("music.fight.canal");
            Assert.DoesNotContain("music.fight.canal", PlayingLoops().Keys);
            audio.PlayLoopSound("music.fight.canal");                 // stopped: a fresh instance starts
            Assert.Equal("event:/Music/Fight/Canal", PlayingLoops()["music.fight.canal"]);
            Assert.Equal(0f, audio.GetParameterOnMainCoreFightMusic("Intensity"));

            Assert.Null(audio.PlayOneShot("no.such.event"));
            Assert.True(audio.PlayOneShot("ui.button_click").Value.isValid());
        }
    }

    [Fact]
    public void AudioManagerPlaysARandomHitSoundOnItsSoundSource()
    {
        using (new GameHost())
        {
            var go = new GameObject("AudioManager");
            go.SetActive(false);
            var audio = go.AddComponent<AudioManager>();
            var source = go.AddComponent<AudioSource>();
            var clip = new AudioClip();
            typeof(AudioManager).GetField("_soundSource", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(audio, source);
            typeof(AudioManager).GetField("_hitSounds", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(audio, new[] { clip });
            go.SetActive(true);

            AudioManager.Get().PlayRndHitSound();
            Assert.Same(clip, source.clip);
            Assert.True(source.isPlaying);
            AudioManager.Get().PlaySound("no_such_sfx");              // no sfx description: nothing changes
            Assert.Same(clip, source.clip);
        }
    }
}

public class StoryTransitionTests
{
    static eStrategy Strategy() { return GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId; }

    // Pimm rides the street at the transition controller's speed; his body entering the switch trigger hands on, through
    // the trigger's messenger, to the runner part, which lays the stage's track. The end credits scroll back to the menu.
    [Fact]
    public void TheSwitchTriggerHandsTheRideOnToTheRunnerPartAndTheCreditsReturnToTheMenu()
    {
        using (var game = new GameHost())
        {
            game.Load("CoreMechanicPhase4_testTransition");
            Assert.Equal(eStrategy.TRANSITION, Strategy());
            var pimm = PlayerCtrlPhase4.Instance.transform;
            Engine.Step(60);
            Assert.True(pimm.position.z > 30f);                                     // about 40 units a second
            var toRunner = GameObject.Find("TriggerSwitchToRunner(Clone)");

            toRunner.SendMessage("OnTriggerEnter", pimm.GetComponentInChildren<CapsuleCollider>());   // Pimm rides into it
            Engine.Step(2);
            Assert.Equal(eStrategy.TEST_RUNNER, Strategy());
            Assert.True(toRunner == null);                                          // the street is cleared
            Assert.NotNull(GameObject.Find("Chunk_Canal_01(Clone)"));              // the first chunk of 1-3's track

            game.Load("EndCredits");
            Engine.Step(1810);                                                      // the 30 s scroll
            Assert.Equal("MenuScene", Engine.ActiveScene);
        }
    }

    // A fight lost (Pimm's HP ran out) enters the transition on the fail branch.
    [Fact]
    public void ATransitionAfterALostFightTakesTheFailBranch()
    {
        using (var game = new GameHost())
        {
            game.Load("CoreMechanicPhase4_testTransition");
            var ext = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlTransitionExt>();
            PlayerCtrlPhase4.Instance.GetComponent<HPCtrl>().ReduceHP(1000f);
            GameplayStrategy.Get().SwitchToTransition();
            Assert.True(ext.Animator.GetBool(HashIDs.DoCombatFail));
        }
    }

    // A tap skips the cutscene: the next scene loads.
    [Fact]
    public void ATapSkipsTheCutsceneToTheNextScene()
    {
        using (var game = new GameHost())
        {
            CinemaDirectorObject.LoadSceneOnComplete = "CoreMechanicPhase4_3DWorldMap";
            game.Load("03_aftertutorial", 2);
            Input.SetKeys(new[] { KeyCode.Mouse0 });
            Engine.Step(5);
            Input.SetKeys(new KeyCode[0]);
            Assert.Equal("CoreMechanicPhase4_3DWorldMap", Engine.ActiveScene);
            CinemaDirectorObject.LoadSceneOnComplete = "MenuScene";
        }
    }
}
