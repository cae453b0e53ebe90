// Worldmap and shop: the world map opens the stages of the saved progress and enters the chosen one (its
// fight, a fighter stage with its entry); the map's shop sells items for seeds, equips them on Pimm, and an equipped item
// changes its fight value.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public abstract class MapTestBase : System.IDisposable
{
    // The menu's switches and Pimm's outfit are kept across scenes (and tests): back to a plain start.
    public void Dispose()
    {
        FighterTests.ResetMapChoices();
        System.Array.Clear(ItemDataMgr.Instance.NowEquiped, 0, ItemDataMgr.Instance.NowEquiped.Length);
    }

    // A click as the event system sends it to the object at that path.
    protected static void Click(string path)
    {
        GameObject.Find(path).SendMessage("OnPointerClick");
        Engine.Step();
    }

    protected static void Save(int progression, int seeds)
    {
        HamsterSave.SetInt("WorldProgression", progression);
        HamsterSave.SetInt("CurrentCollectSeedsCount", seeds);
        HamsterSave.Save();
    }
}

public class MapWorldTests : MapTestBase
{
    static string[] Open() { return StageDataMgr.Instance.LstGameStage.Where(s => !s.Locked).Select(s => s.Stage.StageNumber).ToArray(); }

    [Fact]
    public void SavedProgressOpensTheNextStageAndEnteringItLoadsItsScene()
    {
        using (var game = new GameHost())
        {
            Engine.RegisterScene("CoreMechanicPhase4", () => { });   // the stage itself is the fighter job's
            Save(2, 0);                                  // the tutorial (Tut1-1) and 1-1 cleared
            game.Load("CoreMechanicPhase4_3DWorldMap");
            Assert.Equal(new[] { "Tut1-1", "1-1", "1-2" }, Open());   // 1-2 open, 1-3 locked

            Click("1-3");
            Assert.False(UIMap.Instance.win_StageInfo.activeSelf);
            Click("1-2");
            Assert.True(UIMap.Instance.win_StageInfo.activeSelf);
            Click("btn_StagePlay");
            Engine.Step(2);

            Assert.Equal("CoreMechanicPhase4", SceneManager.GetActiveScene().name);
            Assert.Equal("StageF004", StageDataMgr.Instance.NowStageID);
            Assert.Equal("1-2", HamsterSave.GetString("LatestPlayedStageString"));
        }
    }

    // With the progress at lesson 2-1, the first stage of the Red Light District (3 stars to unlock), the header shows
    // the saved stars.
    [Theory]
    [InlineData(0, 0, false)]   // neither its stars nor its unlock: locked
    [InlineData(3, 0, true)]    // its stars
    [InlineData(0, 1, true)]    // its unlock kept in the save (the debug unlock-all writes it)
    public void ADistrictOpensOnlyWithItsUnlock(int stars, int unlock, bool open)
    {
        using (var game = new GameHost())
        {
            Save(7, 0);
            HamsterSave.SetInt("GameStage2Star", stars);
            HamsterSave.SetInt("UnlockWorld2", unlock);
            game.Load("CoreMechanicPhase4_3DWorldMap");
            Assert.Equal(open, Open().Contains("Tut2-1"));
            Assert.Equal(stars.ToString(), GameObject.Find("lab_MyStarsNow").GetComponent<Text>().text);
        }
    }

    [Theory]
    [InlineData(true, "btn_UnlockAllProgression", 14)]  // every stage open
    [InlineData(true, "btn_ResetProgression", 1)]       // back to the first stage (the tutorial)
    [InlineData(false, "btn_UnlockAllProgression", 3)]  // outside the menu's test map the debug actions do nothing
    public void DebugResetAndUnlockChangeWhatIsOpen(bool testMap, string button, int open)
    {
        using (var game = new GameHost())
        {
            Save(2, 0);
            SceneMenuMgr.Instance.testMap = testMap;
            game.Load("CoreMechanicPhase4_3DWorldMap");
            Click(button);
            if (testMap) Click("UIHeader/btn_OK");

            Assert.Equal(open, Open().Length);
        }
    }
}

public class MapStageTests : MapTestBase
{
    static void Play(int progression, string stage)
    {
        Save(progression, 0);
        SceneMenuMgr.Instance.testMap = true;            // entered from the menu's Play
        SceneMenuMgr.Instance.ProgressPrototype = true;
        SceneManager.LoadScene("CoreMechanicPhase4_3DWorldMap");
        Engine.Step(3);
        Click(stage);
        Click("btn_StagePlay");
        Engine.Step(2);
    }

    // Steps until an enemy's attack has hurt Pimm; false when none did in the given frames.
    static bool PimmIsHit(int frames)
    {
        for (int i = 0; i < frames; i++, Engine.Step())
            if (PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP < 100) return true;
        return false;
    }

    // A boss stage plays the fight of its boss (the stage's UsingID) with that stage.
    [Theory]
    [InlineData(13, "3-10", "CoreMechanicPhase4_testFighterBoss_3", "StageB003", eStrategy.THIRD_BOSS_FIGHT)]
    [InlineData(10, "2-10", "CoreMechanicPhase4_testRunnerBoss", "StageB002", eStrategy.RUNNER_BOSS_FIGHT)]
    [InlineData(5, "1-MiniBoss", "CoreMechanicPhase4_MiniBoss_1", "StageMiniB001", eStrategy.FIRST_MINI_BOSS_FIGHT)]
    public void ABossStagePlaysTheFightOfItsBoss(int progression, string stage, string scene, string stageId, eStrategy fight)
    {
        using (var game = new GameHost())
        {
            HamsterSave.SetInt("GameStage2Star", 3);     // 1-2's stars unlock Red Light
            Play(progression, stage);
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
            Assert.Equal(stageId, StageDataMgr.Instance.CurrentPlayStage.Stage.StageID);
            Assert.Equal(fight, GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId);
        }
    }

    // Pimm walks to the chosen stage: the map's buttons wait while he walks and take the next click once he stands on
    // it. A win that opened the next stage has him walk there from the stage he won when the map opens.
    [Fact]
    public void PimmWalksToTheChosenStageAndTheMapWaitsForHim()
    {
        using (var game = new GameHost())
        {
            Save(3, 0);
            game.Load("CoreMechanicPhase4_3DWorldMap");
            Click("1-3");                                // Pimm stands on 1-1 on a first visit
            var walk = MapPimmRunningCtrl.Instance;
            Assert.True(walk.IsRunning);
            Click("btn_StageClose");
            Click("1-2");
            Click("UIProgressMenu/btn_Store");
            Assert.False(UIMap.Instance.win_StageInfo.activeSelf);
            Assert.False(UIShop.Instance.win_Shop.activeSelf);
            Engine.Step(30);
            Assert.False(walk.IsRunning);
            Assert.Equal("1-3", walk.currentPimmStageString);
            Click("1-2");
            Assert.True(UIMap.Instance.win_StageInfo.activeSelf);
            Assert.True(walk.IsRunning);
            Engine.Step(30);
            Assert.Equal(new Vector3(20f, 0f, 0f), GameObject.Find("ModelRoot").transform.position);   // 1-2's way point

            StageDataMgr.Instance.IsUnlockNextStage = true;   // 1-2 won: 1-3 opened
            SceneManager.LoadScene("CoreMechanicPhase4_3DWorldMap");
            Engine.Step(3);
            Assert.True(MapPimmRunningCtrl.Instance.IsRunning);
            Engine.Step(30);
            Assert.Equal("1-3", MapPimmRunningCtrl.Instance.currentPimmStageString);
            Assert.False(MapPimmRunningCtrl.Instance.IsRunning);
        }
    }

    // 1-2 opens with the fighter entry: its goals, Pimm riding in, no attack until a tap; the tap starts the countdown
    // and the fight. The pause menu's restart starts the fight again (its countdown, then the attacks).
    [Fact]
    public void AFighterStageOpensWithItsEntryAndARestartStartsTheFightAgain()
    {
        using (var game = new GameHost())
        {
            Play(5, "1-2");
            Assert.Equal("CoreMechanicPhase4", SceneManager.GetActiveScene().name);
            Assert.False(PimmIsHit(600));
            Assert.Equal("Finish with at least 50% health", GameObject.Find("Challenge0/Message").GetComponent<TMPro.TextMeshProUGUI>().text);

            Input.SetMousePosition(new Vector3(960f, 540f, 0f));
            Input.SetKeys(new[] { KeyCode.Mouse0 });
            Engine.Step();
            Input.SetKeys(new KeyCode[0]);
            Assert.True(PimmIsHit(900));

            Click("_pauseButton");
            Click("btn_Restart");
            Engine.Step(120);
            Assert.Equal(100, PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP);   // the stage started again
            Assert.True(PimmIsHit(900));
        }
    }
}

public class MapShopTests : MapTestBase
{
    static void OpenShop(int progression, int seeds)
    {
        Save(progression, seeds);
        SceneMenuMgr.Instance.testMap = true;            // entered from the menu's Play
        SceneMenuMgr.Instance.ProgressPrototype = true;
        SceneManager.LoadScene("CoreMechanicPhase4_3DWorldMap");
        Engine.Step(3);
        Click("btn_Store");
    }

    [Fact]
    public void BuyingTakesSeedsAndEquipsTooFewSeedsIsRefused()
    {
        using (var game = new GameHost())
        {
            OpenShop(3, 100);
            Click("btn_Right");            // HAT_001, 30 seeds
            Click("btn_Buy");
            Assert.Equal(70, StageDataMgr.Instance.CurrentCollectSeedsCount);
            Assert.True(ItemDataMgr.Instance.dic_ItemData["HAT_001"].IsBuy);
            Assert.Equal("HAT_001", ItemDataMgr.Instance.NowEquiped[0].ItemID);

            Click("btn_Right");            // HAT_007, 120 seeds
            Click("btn_Buy");
            Assert.Equal(70, StageDataMgr.Instance.CurrentCollectSeedsCount);
            Assert.False(ItemDataMgr.Instance.dic_ItemData["HAT_007"].IsBuy);

            Click("UIShop/btn_Back");      // the map's Pimm wears the hat; the save keeps it all
            var head = GameObject.Find("ModelRoot/Player_ph4/PlayerGraphics/Head").transform;
            Assert.True(head.Find("hat_001").gameObject.activeSelf);
            Assert.Equal("HAT_001", HamsterSave.GetString("EquippedItem0"));
            Assert.Equal(70, HamsterSave.GetInt("CurrentCollectSeedsCount"));
            Assert.Equal(1, HamsterSave.GetInt("HAT_001"));
        }
    }

    [Theory]
    [InlineData(2, 29, false)]   // one seed short
    [InlineData(2, 30, true)]    // exactly the price: bought, none left
    [InlineData(1, 100, false)]  // not unlocked yet (only the tutorial cleared, not its stage 1-1)
    public void AnItemIsSoldOnlyWhenUnlockedAndAffordable(int progression, int seeds, bool bought)
    {
        using (var game = new GameHost())
        {
            OpenShop(progression, seeds);
            Click("btn_Right");            // HAT_001, 30 seeds, unlocked by clearing 1-1
            if (GameObject.Find("btn_Buy") != null) Click("btn_Buy");

            Assert.Equal(bought, ItemDataMgr.Instance.dic_ItemData["HAT_001"].IsBuy);
            Assert.Equal(bought ? 0 : seeds, StageDataMgr.Instance.CurrentCollectSeedsCount);
        }
    }

    [Fact]
    public void TheEquippedBigHatDoublesPimmsHealthInTheFight()
    {
        using (var game = new GameHost())
        {
            OpenShop(3, 200);
            Click("btn_Right");
            Click("btn_Right");            // HAT_007 Big Hat: more maximum health
            Click("btn_Buy");
            Click("UIShop/btn_Back");
            Click("1-1");
            Click("btn_StagePlay");
            Engine.Step(10);

            Assert.Equal("CoreMechanicPhase4", SceneManager.GetActiveScene().name);
            Assert.Equal(2f * HamsterdamParameter.Instance.UsingParam.PimmHP, PlayerCtrlPhase4.Instance.PimmHPCtrl.MaxHP);
        }
    }
}
