// Job 1 (boot): the Player's MenuScene boot loads every table into its manager and sets the saved language.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void MenuSceneBootLoadsEveryTableAndTheSavedLanguage()
    {
        using (var game = new GameHost())
        {
            HamsterSave.SetInt("Language", (int)LANGUAGE.FRENCH);
            HamsterSave.Save();
            PlayerPrefs.FilePath = game.SaveFile;   // a restart of the Player reads the saved file again
            game.Load("MenuScene");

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

            Assert.Equal(LANGUAGE.FRENCH, StringDataMgr.Instance.CurrentLanguage);
            Assert.Equal("FR: Play", StringDataMgr.Instance.GetString("Str_Map_01"));
        }
    }
}
