// The mini boss scenes. The first (CoreMechanicPhase4_MiniBoss_1) is a boss fight: the mini boss throws citizens and
// bombs at Pimm. The second (CoreMechanicPhase4_MiniBoss_2) is the runner scene with the second mini boss strategy:
// its track is laid from the scene's mini boss chunks, one set per phase; a phase trigger on the track moves the
// fight on, the last phase's end chunk ends the track; the mini boss throws from its car. The third
// (CoreMechanicPhase4_MiniBoss_3) is the cage tower that Pimm climbs while the two mini bosses drop bombs.
using Ellerel.Manager.CustomStructure;
using Ellerel.Utility;
using Ellerel.Utility.CustomStructure;
using UnityEngine;

public static partial class Scenes
{
    // Started straight into a mini boss or boss scene (not from the map): the stage is set as the menu and the map's
    // stage and play buttons would set it: the fight's own stage (the first mini boss's 1-MiniBoss, the runner boss's
    // 2-10); the tables hold no stage of the second and third mini bosses, so a stage of their district stands for them.
    static void MiniBossStage(string stageId)
    {
        var stages = StageDataMgr.Instance;
        if (stages.CurrentPlayStage != null) return;
        SceneMenuMgr.Instance.ProgressPrototype = true;
        MapPlayedStage(stageId);   // the saved progress kept (Scenes.Map.cs)
    }

    // The first mini boss: a thrower itself, on its platform above the arena. Its throw clip shows the projectile
    // in hand, then throws the set; a caught citizen hurts it; the last one knocks it out and Pimm celebrates.
    [Scene("CoreMechanicPhase4_MiniBoss_1")]
    static void FirstMiniBossFight()
    {
        Boot();
        MiniBossStage("StageMiniB001");
        FighterPrefabs();
        BossFightCommon();
        var manager = BossFightManagerRoot(BossStateNames(
            "Character.State.Pim.BossFight.BossFightIdle",
            "Character.State.Pim.BossFight.BossFightAttacking",
            "Character.State.Pim.BossFight.BossFightBeatUp"));
        manager.UIHPBarPrefab_NEW = Engine.CreateAsset(FighterHPBar);
        Root<BossFightManager>();
        BossFightArena();
        BossProjectilePrefabs();
        FighterUI<UICageKeyCount>();
        BossFightPimm();

        var boss = new GameObject("MiniBoss001");
        boss.SetActive(false);
        var model = BossChild(boss.transform, "MiniBossGraphics").gameObject;
        var animator = Add<Animator>(model);
        animator.runtimeAnimatorController = new AnimatorStateGraph()
            .AddState("Idle", 0f)
            .AddState("Throw", 1f)
            .AddEvent("Throw", 0.3f, "Boss001_ShowProjectileInHand")
            .AddEvent("Throw", 0.6f, "Boss001_DoThrowProjectile")
            .AddState("GetHit", 1f)
            .AddState("LastHit", 2f)
            .AddEvent("LastHit", 0.5f, "MiniBoss001_DoPimCelebrating")
            .AddEvent("LastHit", 1f, "MiniBoss001_EnableEndingParticle")
            .AddTransition("Idle", "Throw", "DoThrow")
            .AddTransition(null, "LastHit", "DoLastHit")
            .AddTransition(null, "GetHit", "DoGetHitNow")
            .AddTransition(null, "Idle", "DoReset")
            .AddTransition("Throw", "Idle", "exit")
            .AddTransition("GetHit", "Idle", "exit");
        FighterRig(model);
        Add<EnemyAniEventRecevier>(model);
        FighterSet(Add<MiniBoss001Ctrl>(boss), "_animator", animator);
        boss.SetActive(true);

        FighterRoot<GameplayStrategy>(s => FighterSet(s, "_currentStrategyId", eStrategy.FIRST_MINI_BOSS_FIGHT));
    }

    static readonly eSecondMiniBossPhase[] MiniBoss2Phases =
    {
        eSecondMiniBossPhase.A_1, eSecondMiniBossPhase.B_1, eSecondMiniBossPhase.B_2,
        eSecondMiniBossPhase.C_1, eSecondMiniBossPhase.D_1, eSecondMiniBossPhase.E_1,
    };

    [Scene("CoreMechanicPhase4_MiniBoss_2")]
    static void SecondMiniBossFight()
    {
        RunnerScene(eStrategy.SECOND_MINI_BOSS_FIGHT);
        MiniBossStage("StageF012");
        MiniBoss2Chunks();
        var chunks = new SecondMiniBossChunkStructure();
        RunnerSet(chunks, "_firstChunk", Resources.Load<GameObject>("Runner/Chunks/MiniBoss2_Start"));
        var phases = new SecondMiniBossPhase2ChunkStructure[MiniBoss2Phases.Length];
        for (int i = 0; i < phases.Length; i++)
        {
            phases[i] = new SecondMiniBossPhase2ChunkStructure();
            RunnerSet(phases[i], "_phase", MiniBoss2Phases[i]);
            var chunk = Resources.Load<GameObject>("Runner/Chunks/MiniBoss2_" + MiniBoss2Phases[i]);
            RunnerSet(phases[i], "_runnTimeChunk", MiniBoss2Phases[i] == eSecondMiniBossPhase.E_1
                ? new[] { chunk, Resources.Load<GameObject>("Runner/Chunks/MiniBoss2_End") } : new[] { chunk });
        }
        RunnerSet(chunks, "_phaseChunkSetting", phases);
        RunnerSet(Object.FindObjectOfType<SceneObjectManager>(), "_secondMiniBossChunks", chunks);

        // The mini boss in its car: a throw (DoThrow) plays the clip of its height (GenericType 0 ground .. 3 high), which
        // shows the bomb in hand and throws it at that height; its caught clip (DoNext) lights the ending particles.
        var boss = new GameObject("MiniBoss002");
        boss.SetActive(false);
        var animator = Add<Animator>(boss);
        var graph = new AnimatorStateGraph()
            .AddState("Drive", 0f)
            .AddState("Caught", 2f)
            .AddEvent("Caught", 1f, "EnableEndingParticleEffect")
            .AddTransition(null, "Caught", "DoNext");
        for (int height = 0; height < 4; height++)
            graph.AddState("Throw" + height, 1f)
                .AddEvent("Throw" + height, 0.3f, "ShowProjectileOnHand")
                .AddEvent("Throw" + height, 0.6f, "ThrowProjectile", "", height)
                .AddTransition("Drive", "Throw" + height, "DoThrow", "GenericType=" + height)
                .AddTransition("Throw" + height, "Drive", "exit");
        animator.runtimeAnimatorController = graph;
        FighterRig(boss);
        var car = BossChild(boss.transform, "Car").gameObject;
        var carAnimator = Add<Animator>(car);
        carAnimator.runtimeAnimatorController = new AnimatorStateGraph()
            .AddState("Drive", 0f)
            .AddState("Crash", 0f)
            .AddTransition("Drive", "Crash", "DoNext");
        var engine = BossChild(car.transform, "Engine").gameObject;
        var ctrl = Add<MiniBoss002Ctrl>(boss);
        RunnerSet(ctrl, "_animator", animator);
        RunnerSet(ctrl, "_carAnimator", carAnimator);
        RunnerSet(ctrl, "_positionConstraint", Add<PositionConstraint>(boss));
        RunnerSet(ctrl, "_whiteTrailSmokeEffect", BossChild(boss.transform, "WhiteTrailSmoke").gameObject);
        var ending = BossChild(boss.transform, "EndingParticle").gameObject;
        ending.SetActive(false);
        RunnerSet(ctrl, "_endingParticleEffect", ending);
        RunnerSet(ctrl, "_engineVisibleCollider", engine.AddComponent<BoxCollider>());
        boss.SetActive(true);
    }

    // The mini boss track: the start, then one chunk per phase; each holds a phase trigger (its trigger messenger hands
    // Pimm's entering on to EnterTrigger_SecondMiniBossGoToNextPhase) but the last phase's, which runs on until the
    // track's end chunk, with the end point, is laid.
    static void MiniBoss2Chunks()
    {
        Resources.RegisterPrefab("Runner/Chunks/MiniBoss2_Start", () => MiniBoss2Chunk("MiniBoss2_Start", "NextPhase"));
        foreach (var phase in MiniBoss2Phases)
        {
            string name = "MiniBoss2_" + phase;
            Resources.RegisterPrefab("Runner/Chunks/" + name, () => MiniBoss2Chunk(name, phase == eSecondMiniBossPhase.E_1 ? null : "NextPhase"));
        }
        Resources.RegisterPrefab("Runner/Chunks/MiniBoss2_End", () => MiniBoss2Chunk("MiniBoss2_End", "EndPointCollider"));
    }

    static GameObject MiniBoss2Chunk(string name, string part)
    {
        var go = new GameObject(name);
        if (part == null) return go;
        var trigger = BossChild(go.transform, part).gameObject;
        if (part == "NextPhase") DisposableTrigger(trigger, d => d.EnterTrigger_SecondMiniBossGoToNextPhase);   // Scenes.Story.cs
        else trigger.AddComponent<BoxCollider>().isTrigger = true;
        return go;
    }

    // The third mini boss: Pimm climbs the cage tower as the stage camera scrolls up over it; the two mini bosses
    // drop bombs from the top. Near the end they take their last bags (DoNext), whose clip vanishes the bombs
    // (DoVanishBomb on the manager, as the clip's event sends it) and Pimm climbs out to the elevator.
    [Scene("CoreMechanicPhase4_MiniBoss_3")]
    static void ThirdMiniBossFight()
    {
        Boot();
        MiniBossStage("StageB003");
        var strategyObject = new GameObject("GameplayStrategy");
        strategyObject.SetActive(false);
        FighterPrefabs();
        RunnerPrefabs();
        BossFightCommon();
        // The key counter as in the cage fight: its label sits under its root.
        var keys = FighterUI<UICageKeyCount>();
        ((Component)RunnerGet(keys, "_text")).transform.SetParent(keys.RtRoot, false);
        MiniBoss3Objects();
        BossFightArena();
        RunnerRoot<ObjectPoolManager>("ObjectPoolManager", pool => RunnerSet(pool, "_entries", new[]
        {
            new ObjectPoolManager.PoolEntry { Type = eObjetPoolType.THIRD_MINI_BOSS_PROJECTILE, Prefab = Engine.CreateAsset(MiniBoss3Bomb) },
            new ObjectPoolManager.PoolEntry { Type = eObjetPoolType.SPRITE_ANIM_FINGER_TAP, Prefab = Engine.CreateAsset(() =>
            {
                var go = new GameObject("FingerTap");
                go.AddComponent<SpriteRenderer>();
                // The finger's frames (blank sprites): it flips through them while the hint shows.
                var frames = new Sprite[2];
                for (int i = 0; i < frames.Length; i++) frames[i] = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
                FighterSet(Add<CustomSpriteRendererAnimation>(go), "_sprites", frames);
                return go;
            }) },
        }));
        BossFightManagerRoot(BossStateNames(
            "Character.State.Pim.BossFight.ThirdBossFightIdle",
            "Character.State.Pim.BossFight.ThirdBossFightGetHit"));
        MapEntryPanel();   // the countdown
        Root<UILowScreenCautionBar>();
        Root<UIJailerOutOfScreenAlarm>();
        // Pimm with the third boss fight's extension; the ending hands him to the boss fight extension's dummy state.
        var pimm = Boss3Pimm();
        pimm.gameObject.SetActive(false);
        // His controller in the mini boss fight (the strategy swaps it in) holds the third boss fight's idle, hurt and KO.
        FighterSet(pimm.GetComponent<PlayerCtrl3rdBossFightExt>(), "_3rdMiniBosstAnimatorController", pimm.GetComponentInChildren<Animator>(true).runtimeAnimatorController);
        FighterSet(Add<PlayerCtrlBossFightExt>(pimm.gameObject), "_defaultAnimatorController", pimm.GetComponentInChildren<Animator>(true).runtimeAnimatorController);
        pimm.gameObject.SetActive(true);
        RunnerRoot<Ellerel.CustomCamera.CameraCtrlRunnerExt>("CameraCtrlRunnerExt", c => RunnerSet(c, "_runnerExtCtrl", pimm.GetComponent<PlayerCtrlRunnerExt>()));

        // The stage camera (the fight camera gives way to it) and the manager with the two mini bosses above.
        var stage = new GameObject("StageCamera");
        stage.tag = "MainCamera";
        var camera = stage.AddComponent<Camera>();
        // It looks at the tower from the front (its scroll moves it up from y 0), with about five floors in view.
        stage.transform.position = new Vector3(0f, 0f, -52f);
        // The plank detector rides with the stage camera: a cage passing through it with its planks (or its citizen)
        // still there fails the break-all-planks challenge.
        var planks = BossChild(stage.transform, "PlankDetect").gameObject;
        planks.AddComponent<BoxCollider>().isTrigger = true;
        Add<ThirdMiniBossPlankDetect>(planks);
        var manager = new GameObject("ThirdMiniBossFightManager");
        manager.SetActive(false);
        var ctrl = Add<ThirdMiniBossFightManager>(manager);
        RunnerSet(ctrl, "_stageCamera", camera);
        var bosses = new Animator[2];
        var bags = new GameObject[2];
        for (int i = 0; i < bosses.Length; i++)
        {
            // The first mini boss is the manager's own object, so its last bag's clip event (DoVanishBomb, with its
            // animator) reaches the manager.
            var boss = i == 0 ? manager : BossChild(manager.transform, "MiniBoss003_" + i).gameObject;
            bosses[i] = Add<Animator>(boss);
            var graph = new AnimatorStateGraph()
                .AddState("Throwing", 0f)
                .AddState("LastBag", 2f)
                .AddTransition("Throwing", "LastBag", "DoNext");
            if (i == 0)
                System.Array.Find(graph.animationClips, c => c.name == "LastBag").AddEvent(
                    new AnimationEvent { time = 1.5f, functionName = "DoVanishBomb", objectReferenceParameter = bosses[i] });
            bosses[i].runtimeAnimatorController = graph;
            bags[i] = BossChild(boss.transform, "BombBag").gameObject;
        }
        RunnerSet(ctrl, "_miniBossAnimators", bosses);
        RunnerSet(ctrl, "_bombBags", bags);
        // Where the mini bosses drop their bombs: riding on the stage camera, just above the top of the view at Pimm's
        // depth, so the bombs fall down the columns (x -15, 0, 15) past him.
        var drop = BossChild(stage.transform, "HighCenterPoint");
        drop.localPosition = new Vector3(0f, 30f, 43.5f);
        RunnerSet(ctrl, "_highCenterPoint", drop);
        // The elevator Pimm climbs out to, right of the tower's top floors.
        RunnerSet(ctrl, "_elevatorGoal", BossChild(manager.transform, "ElevatorGoal"));
        ((Transform)RunnerGet(ctrl, "_elevatorGoal")).position = new Vector3(26f, 351f, -8.5f);
        manager.SetActive(true);

        FighterSet(Add<GameplayStrategy>(strategyObject), "_currentStrategyId", eStrategy.THIRD_MINI_BOSS_FIGHT);
        strategyObject.SetActive(true);
    }

    // The tower of cages (three a floor), loaded by the strategy; each mini boss cage holds its planks, which the
    // plank detector watches.
    static void MiniBoss3Objects()
    {
        Resources.RegisterPrefab("Prefab/3rdBossFightObjects", () =>
        {
            var go = new GameObject("3rdBossFightObjects");
            var objects = Add<ThirdBossFightObjects>(go);
            // The columns at x -13, 0 and 13, where Pimm's moves snap; a floor every 13 (the step of his moves).
            FighterSet(objects, "_offset", new Vector2(13f, 13f));
            ((Transform)RunnerGet(objects, "_originReference")).position = new Vector3(-13f, 0f, 0f);
            FighterSet(objects, "_miniBossCagePrefab", Engine.CreateAsset(() =>
            {
                var cage = new GameObject("MiniBossCage");
                // The cage's walls, floor, roof and front (15 wide on the floors' 13, so they overlap the next cages'):
                // Pimm's rays, from 6 above him at the cages' depth, meet the next cage's wall before his own, and his
                // look ahead from where he stands meets the front.
                foreach (var wall in new[] { new Bounds(new Vector3(-6.75f, 6.5f, 0f), new Vector3(1.5f, 15f, 10f)),
                    new Bounds(new Vector3(6.75f, 6.5f, 0f), new Vector3(1.5f, 15f, 10f)), new Bounds(new Vector3(0f, -0.25f, 0f), new Vector3(15f, 1.5f, 10f)),
                    new Bounds(new Vector3(0f, 13.25f, 0f), new Vector3(15f, 1.5f, 10f)), new Bounds(new Vector3(0f, 6.5f, -4.25f), new Vector3(15f, 15f, 1.5f)) })
                {
                    var box = cage.AddComponent<BoxCollider>();
                    box.center = wall.center;
                    box.size = wall.size;
                }
                var ctrl = Add<BossFightCageCtrl>(cage);
                FighterRig(cage);
                FighterSet(ctrl, "_onBlockedCageTapEffect", null);
                FighterSet(ctrl, "_onBlockedCageTapDestructionEffect", null);
                ((GameObject)RunnerGet(ctrl, "_goCitizen")).AddComponent<Animator>();
                var model = ((Animator)RunnerGet(ctrl, "_animator")).transform;
                BossChild(model, "Cage_base").gameObject.AddComponent<MeshRenderer>();
                ((Transform)RunnerGet(ctrl, "_climbLocator")).localPosition = new Vector3(0f, 0f, -8.5f);   // Pimm before the cage
                var plank = BossChild(cage.transform, "Collider").gameObject;
                plank.AddComponent<BoxCollider>().isTrigger = true;
                return cage;
            }));
            var cubes = new HintCube[9];
            for (int i = 0; i < 9; i++)
            {
                cubes[i] = new HintCube();
                FighterSet(cubes[i], "_dangerCube", BossChild(go.transform, "DangerCube" + i).gameObject);
            }
            FighterSet(objects, "_hintCubes", cubes);
            return go;
        });
    }

    static GameObject MiniBoss3Bomb()
    {
        var go = new GameObject("ThirdMiniBossBomb");
        var bomb = Add<RunnerBossProjectileObject>(go);
        RunnerSet(bomb, "_onHitPimmEffect", null);   // no hit effect art
        // Its trigger's messenger hands what the bomb meets on to it: Pimm's body, and the bomb hurts him.
        go.AddComponent<SphereCollider>().isTrigger = true;
        RunnerMessenger(go, bomb.OnBodyTriggerEnter);
        return go;
    }
}
