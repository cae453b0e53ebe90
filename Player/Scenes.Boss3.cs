// The third boss fight: CoreMechanicPhase4_testFighterBoss_3 (the cage fight, then the runner and beat-up phases in
// the same scene as the strategy moves on) and the phases' own scenes (_RunnerPhase, _BeatupPhase). Each builder creates
// the scene's root objects; the prefabs the phases take from the pool are built here.
using Ellerel.CustomCamera;
using Ellerel.Utility.CustomStructure;
using UnityEngine;

public static partial class Scenes
{
    // Pimm with the third boss fight's extension.
    static PlayerCtrlPhase4 Boss3Pimm()
    {
        var go = new GameObject("Pimm");
        go.SetActive(false);
        var model = new GameObject("PimmModel");
        model.tag = "Player";
        model.transform.SetParent(go.transform, false);
        model.AddComponent<CapsuleCollider>();
        new GameObject("Pim_WorldJoint").transform.SetParent(model.transform, false);
        Add<Animator>(model);
        FighterRig(model);
        Add<CharacterAnimationStateInfo>(model);
        FighterMaterialEffects(model);
        Add<TargetFacing>(model);
        Add<PimAniEventRecevier>(model);
        var graph = new AnimatorStateGraph()
            .AddState("Idle", 0f, FighterLogic("ThirdBossFightIdle"))
            .AddState("GetHit", 0.5f, FighterLogic("ThirdBossFightGetHit"))
            .AddTransition(null, "GetHit", "DoGetHitNow")
            .AddTransition("GetHit", "Idle", "exit");
        model.GetComponent<Animator>().runtimeAnimatorController = graph;
        FighterSet(Add<CharacterStateMachine>(go), "_initialState", "ThirdBossFightIdle");
        var hp = Add<HPCtrl>(go);
        FighterCostume(Add<CostumeCtrl>(go), model.transform);
        var pimm = Add<PlayerCtrlPhase4>(go);
        pimm.PimmHPCtrl = hp;
        var ext = Add<PlayerCtrl3rdBossFightExt>(go);
        FighterSet(ext, "_defaultAnimatorController", graph);
        // The beat-up phase's graph: the idle puts Pimm in its logic state; the execution plays and its clip ends
        // the fight.
        FighterSet(ext, "_phase3AnimatorController", new AnimatorStateGraph()
            .AddParameter("GlobalTimeScaleFactor", 1f)
            .AddState("Idle", 0f, FighterLogic("ThirdBossFightBeatUpPhaseIdle"))
            .AddState("Execution", 3f, FighterLogic("ThirdBossFightBeatUpPhaseExecution"))
            .AddEvent("Execution", 2.5f, "Boss001s_EndingComplete")
            .AddTransition(null, "Execution", "DoExecution"));
        // The runner phase rides on the runner extension.
        var runner = Add<PlayerCtrlRunnerExt>(go);
        FighterSet(runner, "_animator", model.GetComponent<Animator>());
        FighterSet(runner, "_belowRaycast", Add<PlayerRunnerBelowRaycast>(model));
        go.transform.SetParent(Object.FindObjectOfType<LocatorManager>().GetLocator(eLocatorType.PLAYER_LOCATOR), false);
        go.SetActive(true);
        return pimm;
    }

    static GameObject[] Boss3Children(GameObject parent, string name, int count)
    {
        var children = new GameObject[count];
        for (int i = 0; i < count; i++) children[i] = BossChild(parent.transform, name + i).gameObject;
        return children;
    }

    // The runner phase's stage: the rotating ring with its scaffold.
    static GameObject Boss3RunnerStageScene()
    {
        var go = new GameObject("ThirdBossFightRunnerStage");
        var rotate = Add<RotateSceneManager>(go);
        var scaffold = Add<ScaffoldObjectManager>(BossChild(go.transform, "Scaffold").gameObject);
        ((GameObject)RunnerGet(scaffold, "_ropePrefab")).AddComponent<Animator>();
        FighterSet(rotate, "_scaffoldObjectMgr", scaffold);
        // The crates stacked on the ring, each with the obstacle that hurts Pimm, and the citizens among them.
        FighterSet(rotate, "_cratePrefab", Engine.CreateAsset(() =>
        {
            var crate = new GameObject("Crate");
            FighterSet(Add<CrateCtrl>(crate), "_hurtObstacle", Add<HurtObstacle>(BossChild(crate.transform, "HurtObstacle").gameObject));
            return crate;
        }));
        FighterSet(rotate, "_citizenPrefab", Engine.CreateAsset(() =>
        {
            var citizen = new GameObject("Boss003Phase002Citizen");
            Add<Boss003Phase002CitizenCtrl>(citizen);
            return citizen;
        }));
        ((Transform)RunnerGet(rotate, "_root")).gameObject.AddComponent<SelfSpinScript>();
        return go;
    }

    // The boss of the runner phase: its pooled copy also holds the fight's controller, switched off there.
    static GameObject Boss3RunnerPhaseBoss()
    {
        var go = new GameObject("Boss003RunnerPhase");
        var model = BossChild(go.transform, "Model").gameObject;
        Add<Animator>(model);
        Add<RigDictionary>(model);
        Add<Boss003Ctrl>(go);
        FighterSet(Add<Boss003RunnerPhaseCtrl>(go), "_animator", model.GetComponent<Animator>());
        return go;
    }

    // The boss of the beat-up phase: its animator below, its HP and state machine on the root.
    static GameObject Boss3BeatUpPhaseBoss()
    {
        var go = new GameObject("Boss003BeatUpPhase");
        var animator = Add<Animator>(go);
        animator.runtimeAnimatorController = new AnimatorStateGraph()
            .AddState("Idle", 0f, FighterLogic("Boss003Phase03_Idle"))
            .AddState("Execution", 0f)
            .AddTransition(null, "Execution", "DoGetExecution");
        // The body the execution button is dropped on.
        go.tag = "Boss";
        var body = go.AddComponent<BoxCollider>();
        body.center = new Vector3(0f, 10f, 0f);
        body.size = new Vector3(20f, 20f, 20f);
        FighterRig(go);
        Add<CharacterAnimationStateInfo>(go);
        FighterCostume(Add<CostumeCtrl>(go), go.transform);
        FighterMaterialEffects(go);
        Add<HPCtrl>(go);
        Add<Boss003Ctrl>(go);
        FighterSet(Add<CharacterStateMachine>(go), "_initialState", "Boss003Phase03_Idle");
        FighterSet(Add<Boss003BeatUpPhaseCtrl>(go), "_animator", animator);
        return go;
    }

    // The third boss's HP bar: the enemies' bar (with its blocking icon); its script writes the damage label.
    static GameObject Boss3HPBarPrefab()
    {
        var bar = FighterHPBar();
        var label = bar.transform.Find("lab_Damage").gameObject.AddComponent<TMPro.TextMeshProUGUI>();
        FighterSet(Add<UIEnemyHpBar>(bar), "_damageText", label);
        return bar;
    }

    static void Boss3Prefabs()
    {
        Resources.RegisterPrefab("Prefab/3rdBossFightObjects", () =>
        {
            var go = new GameObject("3rdBossFightObjects");
            var objects = Add<ThirdBossFightObjects>(go);
            // A cage: its boards, lock, door and the citizen inside, whose animator frees it.
            FighterSet(objects, "_cagePrefab", Engine.CreateAsset(() =>
            {
                var cage = new GameObject("BossFightCage");
                var box = cage.AddComponent<BoxCollider>();
                box.size = new Vector3(8f, 8f, 8f);
                var ctrl = Add<BossFightCageCtrl>(cage);
                ((GameObject)RunnerGet(ctrl, "_goCitizen")).AddComponent<Animator>();
                FighterSet(ctrl, "_onBlockedCageTapEffect", null);   // the tap effects are art
                FighterSet(ctrl, "_onBlockedCageTapDestructionEffect", null);
                // Pimm stands in front of the cage's floor.
                ((Transform)RunnerGet(ctrl, "_climbLocator")).localPosition = new Vector3(0f, -6f, -8.5f);
                return cage;
            }));
            // The nine hint cubes over the grid (A1..C3), each with its danger cube.
            var cubes = new Ellerel.Utility.CustomStructure.HintCube[9];
            for (int i = 0; i < 9; i++)
            {
                cubes[i] = new Ellerel.Utility.CustomStructure.HintCube();
                FighterSet(cubes[i], "_dangerCube", BossChild(go.transform, "DangerCube" + i).gameObject);
            }
            FighterSet(objects, "_hintCubes", cubes);
            FighterSet(objects, "_offset", new Vector2(10f, 10f));
            return go;
        });
        Resources.RegisterPrefab("Prefab/BossSwipeFX", () =>
        {
            var go = new GameObject("UIBossSwipeHint", typeof(RectTransform));
            // Its effects: three columns (smashes), three rows (swipes), nine cells (punches).
            var hint = Add<UIBossSwipeHint>(go);
            FighterSet(hint, "_verticals", Boss3Children(go, "Vertical", 3));
            FighterSet(hint, "_horizontals", Boss3Children(go, "Horizontal", 3));
            FighterSet(hint, "_grids", Boss3Children(go, "Grid", 9));
            return go;
        });
    }

    [Scene("CoreMechanicPhase4_testFighterBoss_3")]
    static void ThirdBossFight() { ThirdBossFightScene(eStrategy.THIRD_BOSS_FIGHT); }

    // The phases' own test scenes: the same arena, started in the runner or the beat-up phase.
    [Scene("CoreMechanicPhase4_testFighterBoss_3_RunnerPhase")]
    static void ThirdBossFightRunnerPhase() { ThirdBossFightScene(eStrategy.THIRD_BOSS_FIGHT_RUNNER_STAGE); }

    [Scene("CoreMechanicPhase4_testFighterBoss_3_BeatupPhase")]
    static void ThirdBossFightBeatUpPhase() { ThirdBossFightScene(eStrategy.THIRD_BOSS_FIGHT_BEAT_UP_STAGE); }

    static void ThirdBossFightScene(eStrategy strategy)
    {
        Boot();
        // The strategy object comes first in the scene (so it is torn down, leaving its phase, while the camera
        // and the managers still stand); it wakes last, once the scene is built.
        var strategyObject = new GameObject("GameplayStrategy");
        strategyObject.SetActive(false);
        FighterPrefabs();
        Boss3Prefabs();
        RunnerPrefabs();
        BossFightCommon();
        // The camera rides on the runner phase's own locator there.
        FighterSet(Object.FindObjectOfType<CameraCtrl>(), "_thirdBossRunnerPhaseLocator", new GameObject("ThirdBossRunnerPhaseCameraLocator").transform);
        FighterSet(Object.FindObjectOfType<SceneObjectManager>(), "_thirdBossFightRunnerStageScene", Engine.CreateAsset(Boss3RunnerStageScene));
        RunnerRoot<ObjectPoolManager>("ObjectPoolManager", pool => RunnerSet(pool, "_entries", new[]
        {
            RunnerPoolEntry(eObjetPoolType.RUNNER_SCOOTER_OBJECT, "Runner/Scooter"),
            new ObjectPoolManager.PoolEntry { Type = eObjetPoolType.THIRD_BOSS_RUNNER_PHASE, Prefab = Engine.CreateAsset(Boss3RunnerPhaseBoss) },
            new ObjectPoolManager.PoolEntry { Type = eObjetPoolType.THIRD_BOSS_LAST_CRUSH_CITIZENS, Prefab = StagePrefab<Boss03Phase03Citizens>("Boss03Phase03Citizens") },
            StagePoolEntry(eObjetPoolType.GOODIE_BAG_V2, StagePrefab<GoodieBagV2Ctrl>("GoodieBagV2")),
            new ObjectPoolManager.PoolEntry { Type = eObjetPoolType.THIRD_BOSS_BEATUP_PHASE, Prefab = Engine.CreateAsset(Boss3BeatUpPhaseBoss) },
        }));
        var manager = BossFightManagerRoot(BossStateNames(
            "Character.State.Pim.BossFight.ThirdBossFightIdle",
            "Character.State.Pim.BossFight.ThirdBossFightGetHit",
            "Character.State.Boss.Boss003_Idle",
            "Character.State.Boss.Boss003_Attacking",
            "Character.State.Boss.Boss003Phase03_Idle",
            "Character.State.Boss.Boss003Phase03_BeatUp",
            "Character.State.Boss.Boss003Phase03_Blocking",
            "Character.State.Boss.Boss003Phase03_Performace",
            "Character.State.Pim.BossFight.ThirdBossFightBeatUpPhaseIdle",
            "Character.State.Pim.BossFight.ThirdBossFightBeatUpPhaseBeatUp",
            "Character.State.Pim.BossFight.ThirdBossFightBeatUpPhaseGetHit",
            "Character.State.Pim.BossFight.ThirdBossFightBeatUpPhaseExecution"));
        manager.UIHPBarPrefab_NEW = Engine.CreateAsset(Boss3HPBarPrefab);
        // The key counter's label sits under its root.
        var keys = FighterUI<UICageKeyCount>();
        ((Component)RunnerGet(keys, "_text")).transform.SetParent(keys.RtRoot, false);
        var pimm = Boss3Pimm();
        RunnerRoot<Ellerel.CustomCamera.CameraCtrlRunnerExt>("CameraCtrlRunnerExt", c => RunnerSet(c, "_runnerExtCtrl", pimm.GetComponent<PlayerCtrlRunnerExt>()));

        // The cage fight's boss (the phases' own scenes start without it: leaving the cage fight destroys it).
        if (strategy == eStrategy.THIRD_BOSS_FIGHT)
        {
            var boss = new GameObject("Boss003");
            boss.SetActive(false);
            Add<Animator>(boss).runtimeAnimatorController = new AnimatorStateGraph()
                .AddState("Idle", 0f, FighterLogic("Boss003_Idle"))
                .AddState("Attacking", 2f, FighterLogic("Boss003_Attacking"));
            FighterSet(Add<CharacterStateMachine>(boss), "_initialState", "Boss003_Idle");
            Add<CharacterAnimationStateInfo>(boss);
            FighterCostume(Add<CostumeCtrl>(boss), boss.transform);
            FighterMaterialEffects(boss);
            FighterRig(boss);
            Add<Boss003Ctrl>(boss);
            boss.SetActive(true);
        }
        // The execution button the player drags onto the boss.
        var execution = UIExecution.Instance;
        execution.dragExecuBtnCmp = Add<UIDragExecuBtn>(execution.btn_Execu);
        Root<Ellerel.Utility.CameraPanningInDragging>();

        FighterSet(Add<GameplayStrategy>(strategyObject), "_currentStrategyId", strategy);
        strategyObject.SetActive(true);
    }
}
