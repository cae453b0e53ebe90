// Settings: the map's settings window changes the language of every text on it, keeps the volume and the
// quality in the save, and shows the fail panel for a wrong backer code.
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    static void Click(string path) { GameObject.Find(path).SendMessage("OnSubmit", null, SendMessageOptions.DontRequireReceiver); }

    /// <summary>
    /// Looks up both public and non-public instance fields on the runtime type, so it can reach the
    /// window's private labels and buttons by name.
    /// </summary>
    static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    [Fact]
    public void NextLanguageChangesEveryTextAndVolumeAndQualityStayAfterARestart()
    {
        using (var game = new GameHost())
        {
            game.Load("CoreMechanicPhase4_3DWorldMap");
            Click("UIProgressMenu/btn_Setting");
            Assert.True(UISettingMenu.Instance.win_SettingMenu.activeSelf);
            Assert.Equal("Settings", Field<TextMeshProUGUI>(UISettingMenu.Instance, "lab_Title").text);

            // The save starts empty, so English is current and one press moves to Traditional
            // Chinese; the language label shows the native name without the test prefix.
            Click("btn_NextLanguage");
            Assert.Equal(LANGUAGE.TRADITIONAL_CHINESE, StringDataMgr.Instance.CurrentLanguage);
            Assert.Equal("繁體中文", Field<TextMeshProUGUI>(UISettingMenu.Instance, "lab_CurrentLanguage").text);
            // Inactive children are included, and that label and empty texts are dropped because
            // they carry no translation.
            var texts = UISettingMenu.Instance.GetComponentsInChildren<TextMeshProUGUI>(true)
                .Concat(UIProgressMenu.Instance.GetComponentsInChildren<TextMeshProUGUI>(true))
                .Where(t => t.name != "lab_CurrentLanguage" && t.text != "").ToList();
            // The count guard keeps Assert.All from passing on an empty list.
            Assert.True(texts.Count > 40);
            Assert.All(texts, t => Assert.Contains("ZH-TW: ", t.text));

            // The slider is set directly rather than dragged, so the test relies on the value
            // change itself being saved.
            UISettingMenu.Instance.sli_SFX.value = 0.25f;
            Click("btn_Quality0");   // low
            Assert.Equal(2, QualitySettings.GetQualityLevel());
            var outlines = Field<GameObject[]>(UISettingMenu.Instance, "btn_QualityOutline");
            // Only the first outline is lit, which marks the low button as selected.
            Assert.Equal(new[] { true, false, false }, outlines.Select(o => o.activeSelf));
            Click("UISettingMenu/btn_Close");
            Assert.False(UISettingMenu.Instance.win_SettingMenu.activeSelf);

            // No HamsterSave.Save runs in this test, so the settings window has to write the
            // volume, quality and language itself.
            PlayerPrefs.FilePath = game.SaveFile;   // restart
            game.Load("CoreMechanicPhase4_3DWorldMap");
            Assert.Equal(0.25f, UISettingMenu.Instance.sli_SFX.value);
            Assert.Equal(2, QualitySettings.GetQualityLevel());
            Assert.Equal(LANGUAGE.TRADITIONAL_CHINESE, (LANGUAGE)HamsterSave.GetInt("Language"));
        }
    }

    [Fact]
    public void AWrongBackerCodeShowsTheFailPanelAndUnlocksNothing()
    {
        using (var game = new GameHost())
        {
            game.Load("CoreMechanicPhase4_3DWorldMap");
            Click("UIProgressMenu/btn_Setting");
            var input = Field<TMP_InputField>(UISettingMenu.Instance, "ipt_InputField");
            // Any text that is not a valid code must show the fail panel, hide the success panel
            // and leave the set locked.
            input.text = "NOT-A-CODE";
            Click("btn_SubmitCode");

            Assert.True(Field<GameObject>(UISettingMenu.Instance, "grp_UnlockFail").activeSelf);
            Assert.False(Field<GameObject>(UISettingMenu.Instance, "grp_UnlockSuccess").activeSelf);
            Assert.False(DLCManager.Get().HasDLC(eDLCType.KICKSTARTER_SET));
            // After 121 steps the fail panel hides again and the input field is cleared.
            Engine.Step(121);
            Assert.False(Field<GameObject>(UISettingMenu.Instance, "grp_UnlockFail").activeSelf);
            Assert.Equal("", input.text);
        }
    }

    [Fact]
    public void TheKickstarterUnlockShowsTheBackerItemsAndKeepsTheSetInTheSave()
    {
        using (var game = new GameHost())
        {
            game.Load("MenuScene", 1);
            try
            {
                ItemDataMgr.Instance.UnlockKickstartersItem();
                Assert.True(ItemDataMgr.Instance.ShowKickstarterItem);
                // Pointing PlayerPrefs at the saved file checks that the unlock was written to
                // disk and is not only held in memory.
                PlayerPrefs.FilePath = game.SaveFile;
                Assert.True(DLCManager.Get().HasDLC(eDLCType.KICKSTARTER_SET));
            }
            finally { ItemDataMgr.Instance.ShowKickstarterItem = false; }
        }
    }
}
