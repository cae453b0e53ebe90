// Achievements: the counts of the save and their tiers in the map's achievements window; the move list.
using TMPro;
using UnityEngine;
using Xunit;

public class AchievementsTests
{
    /// <summary>
    /// SendMessage with DontRequireReceiver raises no error when nothing handles OnSubmit, so a
    /// click on the wrong object shows up only in the asserts that follow.
    /// </summary>
    static void Click(string path) { GameObject.Find(path).SendMessage("OnSubmit", null, SendMessageOptions.DontRequireReceiver); }

    /// <summary>
    /// Reads the TextMeshProUGUI text of the child at the slash-separated path under the row.
    /// </summary>
    static string Text(GameObject row, string path) { return row.transform.Find(path).GetComponent<TextMeshProUGUI>().text; }

    [Fact]
    public void AStatPastATierTargetMovesTheAchievementToTheNextTierInTheWindow()
    {
        // ACHIEVE01 is seeded one short of its first target, so a single increment later crosses
        // it.
        using (var game = new GameHost())
        {
            HamsterSave.SetInt("ACHIEVE01", 9);
            HamsterSave.SetInt("STATS01", 3725);
            HamsterSave.SetInt("STATS02", 7);
            AchievementDataMgr.Instance.dic_AchievementData.Clear();   // a fresh start: the boot loads the tables
            AchievementDataMgr.Instance.dic_StatsData.Clear();         // and the save's counts
            game.Load("CoreMechanicPhase4_3DWorldMap");

            Click("UIProgressMenu/btn_Achievement");
            var row = UIAchievement.Instance.grp_AchievementItem[0];
            Assert.True(UIAchievement.Instance.win_Achievement.activeSelf);
            // At 9 of 10 the row shows Bronze, with its first progress mark still off.
            Assert.Equal("9/10", Text(row, "grp_AchievementName/grp_AchievementStatus/lab_Count"));
            Assert.Equal("Bronze", Text(row, "grp_AchievementName/grp_AchievementStatus/lab_AchievementTier"));
            Assert.False(row.transform.Find("grp_AchievementProgress/img_AchievementProgressBG/img_AchievementProgress").gameObject.activeSelf);
            // 01:02:05 is 3725 read as seconds (3600 + 120 + 5); the second stat shows its plain
            // count.
            Assert.Equal("01:02:05", Text(UIAchievement.Instance.grp_StatsItem[0], "lab_Count"));
            Assert.Equal("7", Text(UIAchievement.Instance.grp_StatsItem[1], "lab_Count"));

            Click("UIAchievement/btn_Close");
            // Advances the host by 60 steps before the window is expected to be closed.
            Engine.Step(60);
            Assert.False(UIAchievement.Instance.win_Achievement.activeSelf);
            AchievementDataMgr.Instance.SetAchievementDataValue("ACHIEVE01");   // what a fight calls
            Click("UIProgressMenu/btn_Achievement");

            // The row object fetched before the close must now show 10 against the next target of
            // 50 and the Silver tier, with its first mark lit.
            Assert.Equal("10/50", Text(row, "grp_AchievementName/grp_AchievementStatus/lab_Count"));
            Assert.Equal("Silver", Text(row, "grp_AchievementName/grp_AchievementStatus/lab_AchievementTier"));
            Assert.True(row.transform.Find("grp_AchievementProgress/img_AchievementProgressBG/img_AchievementProgress").gameObject.activeSelf);
            PlayerPrefs.FilePath = game.SaveFile;   // kept in the save
            // Because PlayerPrefs now points at the game's save file, this read sees the 10 that
            // the increment wrote there.
            Assert.Equal(10, HamsterSave.GetInt("ACHIEVE01"));
        }
    }

    [Fact]
    public void PastTheLastTargetTheCountStandsAloneAndAllThreeMarksLight()
    {
        using (var game = new GameHost())
        {
            HamsterSave.SetInt("ACHIEVE02", 100);
            // The value is loaded through InitEachAchievementValue here, rather than by clearing
            // the tables as in the test above.
            AchievementDataMgr.Instance.InitEachAchievementValue();
            game.Load("CoreMechanicPhase4_3DWorldMap");
            Click("UIProgressMenu/btn_Achievement");
            var row = UIAchievement.Instance.grp_AchievementItem[1];
            // Past the last target, the count has no "/target" part and the tier stays Gold.
            Assert.Equal("100", Text(row, "grp_AchievementName/grp_AchievementStatus/lab_Count"));
            Assert.Equal("Gold", Text(row, "grp_AchievementName/grp_AchievementStatus/lab_AchievementTier"));
            // The three marks are siblings named with Unity's duplicate suffixes (none, " (1)" and
            // " (2)"), and each must be lit.
            foreach (var mark in new[] { "", " (1)", " (2)" })
                Assert.True(row.transform.Find("grp_AchievementProgress/img_AchievementProgressBG" + mark + "/img_AchievementProgress").gameObject.activeSelf);
        }
    }

    [Theory]
    [InlineData("STATS03", 12)]   // a count adds up
    [InlineData("STATS08", 5)]    // a best chain keeps the latest value
    public void StatsAddUpExceptTheChainsThatKeepTheLatest(string id, int expected)
    {
        using (var game = new GameHost())
        {
            game.Load("MenuScene", 1);
            AchievementDataMgr.Instance.InitEachStatsValue();
            // After updates of 7 and then 5, an adding stat ends at 12 and a kept-latest stat ends
            // at 5, both in memory and in the save file.
            AchievementDataMgr.Instance.SetStatsDataValue(id, 7);
            AchievementDataMgr.Instance.SetStatsDataValue(id, 5);
            Assert.Equal(expected, AchievementDataMgr.Instance.GetCurrentStatsDataValue(id));
            PlayerPrefs.FilePath = game.SaveFile;
            Assert.Equal(expected, HamsterSave.GetInt(id));
        }
    }

    [Fact]
    public void TheMoveListNamesTheMovesAndShowsAnOpenMoveButNotALockedOne()
    {
        using (var game = new GameHost())
        {
            // The expected strings come from the same table through GetString, so the test does
            // not depend on their wording.
            StringDataMgr.Instance.SetLanguage(LANGUAGE.ENG);
            game.Load("CoreMechanicPhase4_3DWorldMap");
            Click("UIProgressMenu/btn_MoveList");
            Assert.True(UIMoveList.Instance.win_MoveList.activeSelf);
            Assert.Equal(StringDataMgr.Instance.GetString("Str_Name_MOVE02"), Text(GameObject.Find("btn_View1"), "pic_btnTop/lab_Unlock"));

            Click("btn_View1");
            // lab_TechniqueName is a non-public instance field, so it is read by reflection; the
            // same label is checked again after the locked click.
            var technique = (TextMeshProUGUI)typeof(UIMoveList).GetField("lab_TechniqueName", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(UIMoveList.Instance);
            Assert.Equal(StringDataMgr.Instance.GetString("Str_Paw_MOVE02"), technique.text);
            var video = UIMoveList.Instance.GetComponentInChildren<UnityEngine.Video.VideoPlayer>();
            Assert.EndsWith("/MoveListVideo/Move02.mp4", video.url);

            Click("btn_View7");   // from the eighth move on the moves are locked
            // After the locked button, the name and the video still show MOVE02, so clicking a
            // locked move changes neither.
            Assert.Equal(StringDataMgr.Instance.GetString("Str_Paw_MOVE02"), technique.text);
            Assert.EndsWith("/MoveListVideo/Move02.mp4", video.url);
        }
    }
}
