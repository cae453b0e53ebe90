// The third boss fight: CoreMechanicPhase4_testFighterBoss_3 (the cage fight, then the runner and beat-up phases in
// the same scene as the strategy moves on) and the phases' own scenes (_RunnerPhase, _BeatupPhase). Each builder creates
// the scene's root objects; the prefabs the phases take from the pool are built here.
using Ellerel.CustomCamera;
using Ellerel.UI.CustomStructure;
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
        FighterPimmModel(model);
        var graph = new AnimatorStateGraph()
            .AddState("Idle", 0f, FighterLogic("ThirdBossFightIdle"))
            .AddState("GetHit", 0.5f, FighterLogic("ThirdBossFightGetHit"))
            .AddTransition(null, "GetHit", "DoGetHitNow")
            .AddTransition("GetHit", "Idle", "exit")
            .AddState("KO", 2f)   // his last hit plays, then his KO, whose clip opens the fail page
            .AddEvent("KO", 1.5f, "OpenGameOverUI")
            .AddTransition(null, "KO", "DoBeKO");
        model.GetComponent<Animator>().runtimeAnimatorController = graph;
        FighterSet(Add<CharacterStateMachine>(go), "_initialState", "ThirdBossFightIdle");
        var hp = Add<HPCtrl>(go);
        FighterCostume(Add<CostumeCtrl>(go), model.transform);
        var pimm = Add<PlayerCtrlPhase4>(go);
        pimm.PimmHPCtrl = hp;
        var ext = Add<PlayerCtrl3rdBossFightExt>(go);
        FighterSet(ext, "_defaultAnimatorController", graph);
        FighterSet(ext, "_phase3AnimatorController", Boss3PimmBeatUpAnimator());
        // The runner phase rides on the runner extension.
        var runner = Add<PlayerCtrlRunnerExt>(go);
        FighterSet(runner, "_animator", model.GetComponent<Animator>());
        FighterSet(runner, "_belowRaycast", Add<PlayerRunnerBelowRaycast>(model));
        go.transform.SetParent(Object.FindObjectOfType<LocatorManager>().GetLocator(eLocatorType.PLAYER_LOCATOR), false);
        go.SetActive(true);
        return pimm;
    }

    // Pimm's graph in the beat-up phase: the idle puts Pimm in its logic state, from which he attacks; his break attack,
    // his last hit at the boss's gates; the execution plays and its clip ends the fight.
    static AnimatorStateGraph Boss3PimmBeatUpAnimator()
    {
        var graph = new AnimatorStateGraph()
            .AddParameter("GlobalTimeScaleFactor", 1f)
            .AddLayerBehaviour(ScriptableObject.CreateInstance<CommonAnimationState>())   // each state's entry is told to the character
            .AddState("Idle", 0f, FighterLogic("ThirdBossFightBeatUpPhaseIdle"))
            .AddState("Execution", 3f, FighterLogic("ThirdBossFightBeatUpPhaseExecution"))
            .AddEvent("Execution", 2.5f, "Boss001s_EndingComplete")
            .AddTransition(null, "Execution", "DoExecution")
            // A failed timed attack hits him.
            .AddState("GetHit", 0.5f, FighterLogic("ThirdBossFightBeatUpPhaseGetHit"))
            .AddTransition(null, "GetHit", "DoGetHitNow")
            .AddTransition("GetHit", "Idle", "exit")
            .AddState("KO", 2f)   // after his last hit: the KO, whose clip opens the fail page
            .AddEvent("KO", 1.5f, "OpenGameOverUI")
            .AddTransition(null, "KO", "DoBeKO")
            // His break attack after three passed timed attacks: its hit knocks the boss into its guard.
            .AddState("BreakTIAAttack", 1f)
            .AddEvent("BreakTIAAttack", 0.5f, "BreakBossTIAAttack")
            .AddTransition(null, "BreakTIAAttack", "DoBreakTIAAttack")
            .AddTransition("BreakTIAAttack", "Idle", "exit")
            // At a damage gate his last hit on the dizzy boss (which plays the boss's own); at the last gate the
            // crush of the citizens follows, and he is put back on his locator.
            .AddState("DizzyLastHit", 2.5f)
            .AddEvent("DizzyLastHit", 0.5f, "Boss00303_TriggerBossLastHit")
            .AddTransition(null, "DizzyLastHit", "DoDizzyLastHit")
            .AddState("LastCrush", 3f)
            .AddEvent("LastCrush", 1f, "Boss00303_TriggerCitizensDoLastCrush")
            .AddEvent("LastCrush", 2.9f, "Boss00303_RestLocator")
            .AddTransition("DizzyLastHit", "LastCrush", "DoLastCrush", "exit")
            .AddTransition("DizzyLastHit", "Idle", "exit")
            .AddTransition("LastCrush", "Idle", "exit");
        // His six regular attacks (AttackType 0-5), each also as the perfect one, from the idle or chained on another
        // attack: the hit lands, then the window opens in which the next tap is perfect.
        var attacks = new System.Collections.Generic.List<string> { "Idle" };
        for (int i = 0; i < 6; i++)
            foreach (var perfect in new[] { false, true })
            {
                string state = "RegAtk_0" + (i + 1) + (perfect ? "_Perfect" : "");
                graph.AddState(state, 0.4f, FighterBools("ToRegularAttack=false", "PerfectAttack=false"))
                    .AddEvent(state, 0.05f, "HitInnerEnemy", "{\"intensity\":0,\"organ\":0}")
                    .AddEvent(state, 0.05f, "ReduceEnemyHP", "{}")
                    .AddEvent(state, 0.2f, "OpenAutoPerfectAttackTiming")
                    .AddTransition(state, "Idle", "exit");
                attacks.Add(state);
            }
        foreach (var from in attacks)
            for (int i = 1; i < attacks.Count; i++)
                if (attacks[i] != from)
                    graph.AddTransition(from, attacks[i], "ToRegularAttack", "AttackType=" + ((i - 1) / 2), "PerfectAttack=" + (i % 2 == 0 ? "true" : "false"));
        return graph;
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
        // The scaffold lowers once a citizen hangs on it, shakes under the citizens' jumps, and, detached, falls on the
        // boss (its clip's event counts the fall); pushed away, it rises and lowers again.
        var scaffoldAnimator = Add<Animator>(scaffold.gameObject);
        Add<MiscAniEventReceiver>(scaffold.gameObject);
        scaffoldAnimator.runtimeAnimatorController = new AnimatorStateGraph()
            .AddState("Up", 0f)
            .AddState("Lowered", 0f)
            .AddState("Shake", 0.3f)
            .AddState("Detach", 1.5f)
            .AddEvent("Detach", 1.2f, "Boss003_02_ScaffoldFalling")
            .AddState("PushAway", 1f)
            .AddTransition(null, "Detach", "DoDetach")
            .AddTransition(null, "PushAway", "DoScaffoldPushAway")
            .AddTransition(null, "Shake", "DoShake")
            .AddTransition("Shake", "Lowered", "exit")
            .AddTransition("Up", "Lowered", "DoNext", "GenericType=1")
            .AddTransition("PushAway", "Lowered", "DoNext", "GenericType=1");
        FighterSet(scaffold, "_animator", scaffoldAnimator);
        FighterSet(rotate, "_scaffoldObjectMgr", scaffold);
        // The crates stacked on the ring, each with the obstacle that hurts Pimm, and the citizens among them.
        FighterSet(rotate, "_cratePrefab", Engine.CreateAsset(() =>
        {
            var crate = new GameObject("Crate");
            var ctrl = Add<CrateCtrl>(crate);
            var obstacle = BossChild(crate.transform, "HurtObstacle").gameObject;
            obstacle.AddComponent<BoxCollider>().isTrigger = true;   // Pimm running into it
            var hurt = Add<HurtObstacle>(obstacle);
            FighterSet(hurt, "_decreaseHpAmount", 10);
            FighterSet(ctrl, "_hurtObstacle", hurt);
            FighterSet(ctrl, "_onCrateDestructionEffect", null);   // the break effect is art
            return crate;
        }));
        FighterSet(rotate, "_citizenPrefab", Engine.CreateAsset(() =>
        {
            var citizen = new GameObject("Boss003Phase002Citizen");
            var ctrl = Add<Boss003Phase002CitizenCtrl>(citizen);
            // Touched by Pimm, the citizen climbs to the scaffold's rope; there it counts as rescued, and it jumps with
            // the others once the scaffold is full, shaking it loose.
            var model = BossChild(citizen.transform, "Model").gameObject;
            Add<Animator>(model).runtimeAnimatorController = new AnimatorStateGraph()
                .AddState("Hanging", 0f)
                .AddState("Rescued", 0.5f)
                .AddEvent("Rescued", 0.4f, "CitizenMoveToRope")
                .AddTransition(null, "Rescued", "DoNext");
            Add<MiscAniEventReceiver>(model);
            FighterSet(ctrl, "_animator", model.GetComponent<Animator>());
            FighterSet(ctrl, "_offsensiveAnimatorController", new AnimatorStateGraph()
                .AddState("Climb", 0.5f)
                .AddEvent("Climb", 0.4f, "RescueCitizen")
                .AddState("OnScaffold", 0f)
                .AddState("Jump", 1f)
                .AddEvent("Jump", 0.3f, "CitizenShakeScaffold")
                .AddEvent("Jump", 0.8f, "CitizenDetachScaffold")
                .AddTransition("Climb", "OnScaffold", "exit")
                .AddTransition(null, "Jump", "Jump")
                .AddTransition("Jump", "OnScaffold", "exit"));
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
        FighterCostume(Add<CostumeCtrl>(go), model.transform);
        FighterMaterialEffects(model);
        // With no citizens (or too few crates) left on the ring, the boss resets: its clip drops a new set.
        model.GetComponent<Animator>().runtimeAnimatorController = new AnimatorStateGraph()
            .AddState("Idle", 0f)
            .AddState("Reset", 1f)
            .AddEvent("Reset", 0.5f, "Boss003_02_BreakAndRespawnAllCrates")
            .AddTransition(null, "Reset", "Reset")
            .AddTransition("Reset", "Idle", "exit");
        Add<MiscAniEventReceiver>(model);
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
            .AddLayer("Blocking").AddLayer("Dizzy")   // Boss003BeatUpPhaseCtrl.ANIMTOR_BLOCKING_LAYER, ANIMTOR_DIZZY_LAYER
            .AddState("Idle", 0f, FighterLogic("Boss003Phase03_Idle"))
            .AddState("Execution", 0f)
            .AddTransition(null, "Execution", "DoGetExecution")
            // The opening timed attack: its clip opens the pattern (a swipe up) the player answers.
            .AddState("InitialTIA", 1f)
            .AddEvent("InitialTIA", 0.5f, "OpenInitialTIAPattern")
            .AddTransition(null, "InitialTIA", "DoTimedInputAttack", "GenericType=0", "AttackType=0")
            .AddTransition("InitialTIA", "Idle", "exit")
            // Pimm's break attack knocks the boss into its guard (the blocking state); his hits break the guard (the
            // state moves the boss on to its dizzy beat-up), or its time runs out (back to idle).
            .AddState("GetHit_BreakTIA", 1f)
            .AddTransition(null, "GetHit_BreakTIA", "DoGetHitNow", "GenericType=1")
            .AddState("Blocking", 0f, FighterLogic("Boss003Phase03_Blocking"))
            .AddTransition("GetHit_BreakTIA", "Blocking", "exit")
            .AddState("Dizzy", 0f)
            .AddTransition("Blocking", "Dizzy", "DoNext", "ToBlockingState=false")
            .AddTransition("Blocking", "Idle", "Reset")
            .AddTransition("Dizzy", "Idle", "Reset")
            // At a damage gate Pimm's last hit (his clip plays it) ends the dizziness and the boss's idle starts its
            // attacks again; at the last gate the citizens crush the boss, which falls back into its guard.
            .AddState("Dizzy LastHit", 1.5f, FighterLogic("Boss003Phase03_Performace"))
            .AddState("LastCrush", 2.5f, FighterLogic("Boss003Phase03_Performace"))
            .AddTransition("Dizzy LastHit", "LastCrush", "DoLastCrush", "exit")
            .AddTransition("Dizzy LastHit", "Idle", "exit")
            .AddTransition("LastCrush", "Blocking", "exit");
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

    // The beat-up's opening timed attack (UIIAPatternDescription's "SingleSwipeUp"): one swipe up.
    [Prefab("UI/TIA/SingleSwipeUp")]
    static GameObject Boss3SingleSwipeUp()
    {
        return WidgetPattern("SingleSwipeUp", WidgetSwipe("SwipeUp", ePreciseSwipeType.SWIPE_UP));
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
                FighterSet(ctrl, "_onCageDestructionEffect", null);
                // The cages above a broken one fall into its place along these curves.
                FighterSet(ctrl, "_horizonFallingCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
                FighterSet(ctrl, "_verticalFallingCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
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
        MiniBossStage("StageB003");   // started directly: the boss's stage, as the map would set it (Scenes.Mini.cs)
        // The phases' own scenes hold the cage fight's boss too, ahead of the strategy: it starts first and makes the fight
        // manager while the key counter the manager labels still shows (the phase's entry hides it).
        var boss = strategy == eStrategy.THIRD_BOSS_FIGHT ? null : new GameObject("Boss003");
        // The strategy object comes first in the scene (so it is torn down, leaving its phase, while the camera
        // and the managers still stand); it wakes last, once the scene is built.
        var strategyObject = new GameObject("GameplayStrategy");
        strategyObject.SetActive(false);
        FighterPrefabs();
        Boss3Prefabs();
        RunnerPrefabs();
        BossFightCommon();
        // The beat-up's boss stands ahead of the camera (a plain layout: the scene's own place is not known).
        LocatorManager.Get().GetLocator(eLocatorType.THIRD_BOSS_FIGHT_BEATUP_PHASE_BOSS_LOCATOR).localPosition = new Vector3(0f, 0f, 30f);
        // The camera rides on the runner phase's own locator there.
        FighterSet(Object.FindObjectOfType<CameraCtrl>(), "_thirdBossRunnerPhaseLocator", new GameObject("ThirdBossRunnerPhaseCameraLocator").transform);
        FighterSet(Object.FindObjectOfType<SceneObjectManager>(), "_thirdBossFightRunnerStageScene", Engine.CreateAsset(Boss3RunnerStageScene));
        RunnerRoot<ObjectPoolManager>("ObjectPoolManager", pool => RunnerSet(pool, "_entries", new[]
        {
            RunnerPoolEntry(eObjetPoolType.RUNNER_SCOOTER_OBJECT, "Runner/Scooter"),
            RunnerPoolEntry(eObjetPoolType.MINUS_SEED_PARTICLES, "Runner/MinusSeedParticles"),   // a crate hitting Pimm costs a seed
            new ObjectPoolManager.PoolEntry { Type = eObjetPoolType.THIRD_BOSS_RUNNER_PHASE, Prefab = Engine.CreateAsset(Boss3RunnerPhaseBoss) },
            new ObjectPoolManager.PoolEntry { Type = eObjetPoolType.THIRD_BOSS_LAST_CRUSH_CITIZENS, Prefab = StagePrefab<Boss03Phase03Citizens>("Boss03Phase03Citizens") },
            StagePoolEntry(eObjetPoolType.GOODIE_BAG_V2, Engine.CreateAsset(StageGoodieBagV2)),
            new ObjectPoolManager.PoolEntry { Type = eObjetPoolType.THIRD_BOSS_BEATUP_PHASE, Prefab = Engine.CreateAsset(Boss3BeatUpPhaseBoss) },
            RunnerPoolEntry(eObjetPoolType.TIA_TUTORIAL_ICON, "UI/TIA/TIATutorialIcon"),   // Scenes.Widgets.cs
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
        Root<CitizenFollowManager>();   // the runner phase's crates tell it Pimm's hurt (no citizens follow him here)

        // The cage fight's boss (leaving the cage fight destroys it).
        {
            if (boss == null) boss = new GameObject("Boss003");
            boss.SetActive(false);
            Add<Animator>(boss).runtimeAnimatorController = new AnimatorStateGraph()
                .AddState("Idle", 0f, FighterLogic("Boss003_Idle"))
                .AddState("Attacking", 2f, FighterLogic("Boss003_Attacking"))
                // The regular attacks: the wind-up shows the very-danger hint, the hit breaks the cages aimed at.
                .AddState("RegularWindUp", 1f)
                .AddEvent("RegularWindUp", 0.9f, "Boss003_DequeueAttackAction")
                .AddState("RegularAttack", 1f)
                .AddEvent("RegularAttack", 0.3f, "Boss003_DequeueAttackAction")
                .AddTransition(null, "RegularWindUp", "DoRegularWindUp")
                .AddTransition("RegularWindUp", "RegularAttack", "exit")
                .AddTransition("RegularAttack", "Idle", "exit");
            FighterSet(Add<CharacterStateMachine>(boss), "_initialState", "Boss003_Idle");
            Add<CharacterAnimationStateInfo>(boss);
            FighterCostume(Add<CostumeCtrl>(boss), boss.transform);
            FighterMaterialEffects(boss);
            FighterRig(boss);
            Add<Boss003Ctrl>(boss);
            boss.SetActive(true);
        }
        // The execution button the player drags onto the boss.
        var execution = UnityEngine.Object.FindObjectOfType<UIExecution>();
        execution.dragExecuBtnCmp = Add<UIDragExecuBtn>(execution.btn_Execu);
        Root<Ellerel.Utility.CameraPanningInDragging>();

        FighterSet(Add<GameplayStrategy>(strategyObject), "_currentStrategyId", strategy);
        strategyObject.SetActive(true);
    }
}
