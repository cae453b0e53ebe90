// Menu: the main menu in the saved language; Play shows the loading page and loads the world map through
// LoadSceneManager; the first run's language picker; Quit.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Sends OnSubmit with DontRequireReceiver, so clicking a button without a handler does nothing
    /// silently; only a missing object throws, since Find then returns null.
    /// </summary>
    static void Click(string button) { GameObject.Find(button).SendMessage("OnSubmit", null, SendMessageOptions.DontRequireReceiver); }

    /// <summary>
    /// Reads a private TextMeshProUGUI field of the menu singleton by reflection; if the field is
    /// renamed, GetField returns null and the call throws.
    /// </summary>
    static string Label(string field)
    {
        var f = typeof(UIMenu_Stable).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        return ((TMPro.TextMeshProUGUI)f.GetValue(UIMenu_Stable.Instance)).text;
    }

    [Fact]
    public void PlayShowsTheLoadingPageThenLoadsTheWorldMapOnce()
    {
        using (var game = new GameHost())
        {
            // Marking the first language pick as done keeps the picker closed, so the Play button
            // can be reached right after the load.
            HamsterSave.SetInt("FirstLanguageSelect", 1);
            HamsterSave.SetInt("Language", (int)LANGUAGE.FRENCH);
            game.Load("MenuScene");
            Assert.Equal("FR: Play", Label("lab_Play"));
            Assert.Equal("FR: Quit", Label("lab_Quit"));

            var loads = new List<string>();
            System.Action<Scene, LoadSceneMode> loaded = (s, m) => loads.Add(s.name);
            // SceneManager.sceneLoaded is static, so the handler is removed in finally to keep it
            // from counting loads in later tests.
            SceneManager.sceneLoaded += loaded;
            try
            {
                Click("btn_Play");
                Engine.Step();
                Assert.True(UILoadingPage.Instance.win_LoadingPage.activeSelf);
                Click("btn_Play");   // a second press while loading queues nothing
                Engine.Step(70);
            }
            finally { SceneManager.sceneLoaded -= loaded; }

            // A single entry shows that the second press queued no extra load.
            Assert.Equal(new[] { "CoreMechanicPhase4_3DWorldMap" }, loads);
            Assert.Equal("CoreMechanicPhase4_3DWorldMap", Engine.ActiveScene);
            Assert.True(GlobalManager.Instance);
            Assert.Equal("Stage000", StageDataMgr.Instance.NowStageID);
            Assert.True(SceneMenuMgr.Instance.EnterMapFromMainMenu);
        }
    }

    [Fact]
    public void TheFirstRunPicksALanguageThatSticksAndLaterRunsOnlyShowTheTip()
    {
        using (var game = new GameHost())
        {
            // With an empty save the picker opens, and the controller tip stays hidden until a
            // language is chosen.
            game.Load("MenuScene");
            Assert.True(UILanguageSetting.Instance.win_LanguageSetting.activeSelf);
            Assert.False(UIMenu_Stable.Instance.ControllerRecommend.activeSelf);

            // Picking a language applies it at once, relabels the menu, closes the picker and
            // shows the tip, which the 241 steps must then hide.
            Click("btn_Language4");
            Assert.Equal(LANGUAGE.GERMAN, StringDataMgr.Instance.CurrentLanguage);
            Assert.Equal("DE: Play", Label("lab_Play"));
            Assert.False(UILanguageSetting.Instance.win_LanguageSetting.activeSelf);
            Assert.True(UIMenu_Stable.Instance.ControllerRecommend.activeSelf);
            Engine.Step(241);
            Assert.False(UIMenu_Stable.Instance.ControllerRecommend.activeSelf);

            // Saving before the restart lets the second load find the pick, so it skips the picker
            // and goes straight to the tip.
            HamsterSave.Save();
            PlayerPrefs.FilePath = game.SaveFile;   // restart
            game.Load("MenuScene");
            Assert.False(UILanguageSetting.Instance.win_LanguageSetting.activeSelf);
            Assert.True(UIMenu_Stable.Instance.ControllerRecommend.activeSelf);
            Assert.Equal("DE: Quit", Label("lab_Quit"));
        }
    }

    [Fact]
    public void QuitQuitsTheGame()
    {
        using (var game = new GameHost())
        {
            game.Load("MenuScene");
            Click("btn_Quit");
            Assert.True(Engine.QuitRequested);
        }
    }

    [Fact]
    public void LoadSceneManagerCallsTheLeavingSceneHandlersOnceBeforeTheLoad()
    {
        using (var game = new GameHost())
        {
            game.Load("MenuScene");
            int calls = 0;
            // The handler checks the active scene, so it fails if it runs after the load; the two
            // back-to-back requests must still call it only once.
            LoadSceneManager.DoBeforeGoToNextSceneEvent += () => { calls++; Assert.Equal("MenuScene", Engine.ActiveScene); };
            LoadSceneManager.Instance.LoadScene("MenuScene");
            LoadSceneManager.Instance.LoadScene("MenuScene");
            Engine.Step();
            Assert.Equal(1, calls);
        }
    }
}
