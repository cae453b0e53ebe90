// Boot: the Player's MenuScene boot loads every table into its manager and sets the saved language.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
    /// <summary>
    /// French is written into the save before the first load, and PlayerPrefs is then pointed at
    /// the saved file, so the boot has to read the language back from disk. Each lookup below
    /// checks one table's parsed fields through its manager's dictionary.
    /// </summary>
    [Fact]
    public void MenuSceneBootLoadsEveryTableAndTheSavedLanguage()
    {
        using (var game = new GameHost())
        {
            HamsterSave.SetInt("Language", (int)LANGUAGE.FRENCH);
            HamsterSave.Save();
            PlayerPrefs.FilePath = game.SaveFile;   // a restart of the Player reads the saved file again
            game.Load("MenuScene");

            // Uses Unity's object-to-bool conversion, which is false both for null and for a
            // destroyed object.
            Assert.True(GlobalManager.Instance);
            var enemy = EnemyDataMgr.Instance.dic_EnemyData["Lvl1_Lrg"];
            Assert.Equal(eEnemyType.LARGE, enemy.EnemyType);
            Assert.Equal(200, enemy.MaxHP);
            Assert.Equal(eWeaponType.SEWER_COVER, enemy.Weapon);
            Assert.True(enemy.CanBlock);
            var stage = StageDataMgr.Instance.dic_StageData["StageF001"];
            Assert.Equal("BattleF001", stage.UsingID);
            Assert.Equal(STAGE_TYPE.FIGHTER, stage.StageType);
            Assert.Contains("StageF011", StageDataMgr.Instance.dic_DistrictData["Red Light District"].LstStageID);
            Assert.Equal(2, StageDataMgr.Instance.dic_BattleData["BattleF001"].LstEnemyAppearChance.Count);
            Assert.Equal(60f, StageDataMgr.Instance.dic_RunnerData["Runner001"].RunningTime);
            Assert.Equal("Bronze", AchievementDataMgr.Instance.dic_AchievementData["ACHIEVE01"].LstAchievementLevel[0].LevelName);
            Assert.Equal("Str_STATS01", AchievementDataMgr.Instance.dic_StatsData["STATS01"].StringID);
            Assert.Equal("Move01.mp4", AchievementDataMgr.Instance.dic_MoveData["MOVE01"].VideoName);

            // Both the current language and a resolved string are checked, so a language that is
            // set but not applied to the string table still fails.
            Assert.Equal(LANGUAGE.FRENCH, StringDataMgr.Instance.CurrentLanguage);
            Assert.Equal("FR: Play", StringDataMgr.Instance.GetString("Str_Map_01"));
        }
    }
}

public class BootRuleTests
{
    /// <summary>
    /// Nothing is written to the save, so this covers the default when the Language key is missing.
    /// </summary>
    [Fact]
    public void WithoutASavedLanguageTheGameIsInEnglish()
    {
        using (var game = new GameHost())
        {
            game.Load("MenuScene");
            Assert.Equal(LANGUAGE.ENG, StringDataMgr.Instance.CurrentLanguage);
            Assert.Equal("Play", StringDataMgr.Instance.GetString("Str_Map_01"));
        }
    }

    [Fact]
    public void GlobalManagerStaysTheOnlyOneAcrossSceneLoads()
    {
        using (var game = new GameHost())
        {
            game.Load("MenuScene");
            var first = GlobalManager.Instance;
            int enemies = EnemyDataMgr.Instance.dic_EnemyData.Count;
            // The second load of the same scene must reuse the first GlobalManager, leave exactly
            // one in the scene and not add table rows again.
            game.Load("MenuScene");
            Assert.Same(first, GlobalManager.Instance);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<GlobalManager>());
            Assert.Equal(enemies, EnemyDataMgr.Instance.dic_EnemyData.Count);
        }
    }

    [Fact]
    public void DelayCallsFireAfterTheirDelayUnlessRemovedOrPaused()
    {
        using (var game = new GameHost())
        {
            game.Load("MenuScene", 1);
            int fired = 0, removed = 0;
            Action call = () => fired++, cancelled = () => removed++;
            // Both calls share the same 0.5 s delay, but the second is removed before any step
            // runs, so it must never fire.
            this.SetDelayCall(0.5f, call);
            this.SetDelayCall(0.5f, cancelled);
            this.RemoveDelayCall(cancelled);
            // The 29 steps at normal speed fall short of the delay, and the 10 steps at timeScale
            // 0 must add nothing, so only the last 2 steps push the total past 0.5 s.
            Engine.Step(29);
            Assert.Equal(0, fired);
            Time.timeScale = 0f;
            Engine.Step(10);
            Assert.Equal(0, fired);
            Time.timeScale = 1f;
            Engine.Step(2);
            Assert.Equal(1, fired);
            Assert.Equal(0, removed);
        }
    }
}
