/*
 * Holds the selected scene type and the feature switches in one object, created on first use of
 * Instance. Other code reads these values, for example the combat manager's checks on
 * NowSelectScene and CanSlowMotion. Creating the object subscribes it to the motion controller's
 * change event, and its finalizer removes that subscription.
 */
using UnityEngine;
using Ellerel.Parameter.CustomStructure;

/// <summary>
/// 主選單場景管理員，
/// 主要抽出Boolean的功能，功能名稱要與OOOO對應
/// 在此預設幾個Type，呈現某些功能之ON/OFF開關狀態
/// </summary>
public class SceneMenuMgr
{ 
    /// <summary>
    /// 目前要進入的場景種類，在機器進入Preload state時丟給 update bar 的script判斷是否要正常更新
    /// </summary>
    public SCENE_TYPE NowSelectScene = SCENE_TYPE.Combat_SwipeUpToThrow;

    /// <summary>
    /// Static, so these three are shared and do not depend on any instance.
    /// </summary>
    public static bool SHOW_DEBUG_PANEL = false;
    public static bool ENABLE_KEYBOARD_TEST_FUNCTION = false;
    public static bool ENABLE_LUNAR_CONSOLE = false;

    ///新手教學場景要進入前要先説故事
    public bool DoTutorialBeforeDemoScene = false;

    ///當成外部的參數設定物件
    public bool STABLE_BUILD_FEATURE = false;

    ///難度模式
    public bool DifficultMode = false;

    ///警告點按加速output 
    public bool DoubleTapToExecution = false;

    ///塗鴉加速output
    public bool ScribbleToExecution = false;

    ///確認是否直接從MainMenu進入遊戲
    public bool EnterMapFromMainMenu = false;

    ///兩極新側園hitbox
    public bool NewHitBox = false;

    public bool BackEnemy = false;

    ///測試plaeyr爆開font中間是否為灰色
    public bool TestFocusPCOnArmorEnemy = false;

    public bool TestUsingMOKUJINinTutorial = false;

    ///[切Player移動到A位置前一半的距離時，會follow-through]
    public bool DelayMultiWindup = false;

    public bool ProjectileFromPosD = true;

    public bool Projectile_Ori = false;

    ///允許使用slowMotion
    public bool CanSlowMotion = true;

    public bool NewPositionTest = true;

    /// Debug Mode下要使否支援塗鴉操作
    public bool TestMotionMoveButton = true;

    /// blocking state的時間
    public bool TestBlockingState = true;

    /// 允許使用滑動操作counter
    public bool TestUseSwipeToCounter = true;

    ///goodieBag
    public bool testGoodieBag = false;

    ///要不要使用體力槽
    public bool UsingStamina = false;

    ///不使用motion控制海綿
    public bool SwitchHandheldMode = false;

    ///來測試專案數值的一個bool值
    public bool ProgressPrototype = false;

    ///在Combo階段的Flags
    public ContinuedComboFlags ContinuedComboFlag;

    ///測試map（TownMapLayoutBuilder,TextAssetValueListBuilderActionList2，且連動exhibition pieces.
    public bool testMap = false;

    ///測試新World打開的方式
    public bool testNewWorldProgress = false;
    public bool testEnemyHPBar = true;

    public bool E3_DEMO = false;
    public int E3_DEMO_SpawnIdx = 0;

    public int testNewRunner_CatchCount = 0;
    public int testNewRunner_CatchLRGCarCount = 0;
    public int testNewRunner_FightCount = 0;
    public bool testNewRunner = true;

    private static SceneMenuMgr _Instance = null;

    /// <summary>
    /// The first read creates the object, and later reads return that same object.
    /// </summary>
    public static SceneMenuMgr Instance { get {
            if (_Instance == null) {
                _Instance = new SceneMenuMgr();
                if (_Instance == null) {
                    return null;
                }
            }
            return _Instance;
        }
    }     
    
    /// <summary>
    /// Private, so Instance is the only way to get an object.
    /// </summary>
    private SceneMenuMgr() {

        MotionController.ControllerChangedEvent += ControllerChanged;

    }

    /// <summary>
    /// Removes the handler added in the constructor.
    /// </summary>
    ~SceneMenuMgr()
    {
        MotionController.ControllerChangedEvent -= ControllerChanged;
    }

    private void ControllerChanged(bool isMotionEnable)
    {
    }
}
