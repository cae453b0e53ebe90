// The boss fight scenes: the first boss (CoreMechanicPhase4_testFighterBoss; the first mini boss's scene is in
// Scenes.Mini.cs). Each builder creates the scene's root objects; the animator graphs stand for the
// controller assets (their states put the characters in their logic states, their clips' events are sent on time).
using UnityEngine;

public static partial class Scenes
{
    // The managers and UI every fight scene holds.
    static void BossFightCommon()
    {
        Root<UnityEngine.EventSystems.EventSystem>();
        FighterRoot<HamsterdamParameter>(p => p.UsingParam = Resources.Load<ParameterDescription>("Descriptions/FighterParameterDescription"));
        Root<MotionController>();
        Root<LocatorManager>();
        Root<SceneObjectManager>();
        FightCamera(null);
        FightEffects();
        Root<HamsterdamUGUIManager>();
        FighterUI<UILifeMeter>();
        FighterUI<UIExecution>();
        FighterUI<UIKOResource>();
        Root<UIResolutionMgr>();
        FighterUI<UIBossHP>();
        Root<ChainMgrPhase4>();
        ResultScreen();
        // The seed counter sits in its HUD group, which the result screen hides.
        FighterUI<UICollectedSeed>().transform.SetParent(new GameObject("grp_CollectedSeed", typeof(RectTransform)).transform, false);
        Root<StateChangeCallbackManager>();
        // The fights' hints start hidden; the fight's code opens them.
        FighterUI<UITutorialOtherStage>(ui =>
        {
            foreach (var hint in new[] { "grp_Runner", "grp_MiniBoss3" })
                ((GameObject)MapField(ui, hint)).SetActive(false);
        });
        FighterUI<UILetterBox>();
        FighterUI<UIChaincount>();
        Root<TutorialMgr>();
        StageTutorialUI();
        StagePauseMenu();
    }

    // Pimm: the player's controller with its state machine and HP on the root, the animated model as a child.
    static PlayerCtrlPhase4 BossFightPimm()
    {
        var go = new GameObject("Pimm");
        go.SetActive(false);
        var model = new GameObject("PimmModel");
        model.transform.SetParent(go.transform, false);
        FighterPimmModel(model);
        var graph = BossFightPimmAnimator();
        model.GetComponent<Animator>().runtimeAnimatorController = graph;
        FighterSet(Add<CharacterStateMachine>(go), "_initialState", "BossFightIdle");
        var hp = Add<HPCtrl>(go);
        FighterCostume(Add<CostumeCtrl>(go), model.transform);
        var pimm = Add<PlayerCtrlPhase4>(go);
        pimm.PimmHPCtrl = hp;
        FighterSet(Add<PlayerCtrlBossFightExt>(go), "_defaultAnimatorController", graph);
        go.SetActive(true);
        return pimm;
    }

    // The names the animator states and state machines give for the game's logic states (the scene's
    // StateNameDescription asset), each full type under its namespace.
    static StateNameDescription BossStateNames(params string[] fullTypes)
    {
        var description = ScriptableObject.CreateInstance<StateNameDescription>();
        var pairs = new Ellerel.Character.CustomStructure.StateNamePair[fullTypes.Length];
        for (int i = 0; i < fullTypes.Length; i++)
            pairs[i] = new Ellerel.Character.CustomStructure.StateNamePair { Name = fullTypes[i].Substring(fullTypes[i].LastIndexOf('.') + 1), FullType = fullTypes[i] };
        FighterSet(description, "_stateNamePair", pairs);
        return description;
    }

    // The fight manager with the scene's state names.
    static PrototypePhase4Manager BossFightManagerRoot(StateNameDescription names)
    {
        var go = new GameObject("PrototypePhase4Manager");
        go.SetActive(false);
        var manager = Add<PrototypePhase4Manager>(go);
        FighterSet(manager, "_stateNameDescription", names);
        manager.UIHPBarPrefab = Engine.CreateAsset(BossHPBarPrefab);
        go.SetActive(true);
        return manager;
    }

    // The boss's HP bar prefab: its background and the damage labels the boss writes to.
    static GameObject BossHPBarPrefab()
    {
        var bar = new GameObject("UIHPBar");
        new GameObject("pic_BarBG").transform.SetParent(bar.transform, false);
        var damage = new GameObject("lab_Damage");
        damage.transform.SetParent(bar.transform, false);
        damage.AddComponent<TMPro.TextMeshProUGUI>();
        var outline = new GameObject("lab_Damage_outline");
        outline.transform.SetParent(damage.transform, false);
        outline.AddComponent<TMPro.TextMeshProUGUI>();
        var fx = new GameObject("Text FX Anim");
        fx.transform.SetParent(damage.transform, false);
        var bonus = new GameObject("lab_Damage_Bonus");
        bonus.transform.SetParent(fx.transform, false);
        bonus.AddComponent<TMPro.TextMeshProUGUI>();
        return bar;
    }

    // Pimm's animator graph in the boss fights: the idle (moving between lanes) and the attacking idle put him in
    // their logic states on a reset; a tap attack plays once and resets its request, its hit lands mid-clip; a hit
    // plays and goes back to idle; a caught citizen is thrown; the last hit of a fight ends it.
    static AnimatorStateGraph BossFightPimmAnimator()
    {
        return new AnimatorStateGraph()
            .AddState("Idle", 0f, FighterLogic("BossFightIdle"))
            .AddState("AttackIdle", 0f, FighterLogic("BossFightAttacking"))
            .AddState("RegularAttack", 0.4f, FighterBools("ToRegularAttack=false"))
            .AddEvent("RegularAttack", 0.15f, "HitInnerEnemy", "{\"intensity\":0,\"organ\":0}")
            .AddEvent("RegularAttack", 0.2f, "ReduceEnemyHP")
            .AddState("Move", 0.1f)
            .AddEvent("Move", 0.05f, "TransitionEnd")
            .AddState("GetHit", 0.5f)
            .AddState("ThrowCitizen", 0.5f)
            .AddState("LastHit", 1f, FighterBools("ToExecu=false"))
            .AddEvent("LastHit", 0.8f, "Boss001_LastHit")
            .AddState("KO", 2f)
            .AddEvent("KO", 1.5f, "OpenGameOverUI")   // a lost fight: the fail page
            .AddState("Celebrate", 2f)
            .AddEvent("Celebrate", 1.5f, "Boss001s_EndingComplete")
            .AddTransition(null, "KO", "DoBeKO")
            .AddTransition(null, "Celebrate", "DoCelebrate")
            .AddTransition(null, "LastHit", "ToExecu")
            .AddTransition(null, "Idle", "Reset", "IdleType=0")
            .AddTransition(null, "AttackIdle", "Reset", "IdleType=1")
            .AddTransition(null, "GetHit", "DoGetHitNow")
            .AddTransition(null, "ThrowCitizen", "DoThrow")
            .AddTransition("Idle", "Move", "DoMove")
            .AddTransition("AttackIdle", "RegularAttack", "ToRegularAttack")
            .AddTransition("Move", "Idle", "exit")
            .AddTransition("GetHit", "Idle", "exit", "IdleType=0")
            .AddTransition("GetHit", "AttackIdle", "exit", "IdleType=1")
            .AddTransition("ThrowCitizen", "Idle", "exit")
            .AddTransition("RegularAttack", "AttackIdle", "exit");
    }

    // The arena of the first boss: nine platforms with their hint planes (A1..C3), the three throwing points with
    // the thrower prefab, and the smash shadows.
    static BossFightObjects BossFightArena()
    {
        return FighterRoot<BossFightObjects>(arena =>
        {
            var planes = new Ellerel.Utility.CustomStructure.HintPlane[9];
            var platforms = new GameObject[9];
            for (int i = 0; i < 9; i++)
            {
                planes[i] = new Ellerel.Utility.CustomStructure.HintPlane();
                FighterSet(planes[i], "_regularPlane", BossChild(arena, "RegularPlane" + i).gameObject);
                FighterSet(planes[i], "_dangerPlane", BossChild(arena, "DangerPlane" + i).gameObject);
                platforms[i] = BossChild(arena, "Platform" + i).gameObject;
            }
            var points = new Transform[3];
            var shadows = new Animator[3];
            for (int i = 0; i < 3; i++)
            {
                points[i] = BossChild(arena, "ProjectilePoint" + i);
                shadows[i] = BossChild(arena, "SmashShadow" + i).gameObject.AddComponent<Animator>();
            }
            FighterSet(arena, "_planes", planes);
            FighterSet(arena, "_basePlatforms", platforms);
            FighterSet(arena, "_projectilePoints", points);
            FighterSet(arena, "_shadowAnimators", shadows);
            FighterSet(arena, "_projectileThrowerPrefab", Engine.CreateAsset(BossThrowerPrefab));
        });
    }

    static Transform BossChild(Component parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.transform;
    }

    // A projectile thrower: its model's throw clip shows the projectile in hand, then throws it; a reset (the thrower
    // disabled) sends it back to idle from any state, idle included.
    static GameObject BossThrowerPrefab()
    {
        var go = new GameObject("Boss001ProjectileThrower");
        var model = BossChild(go.transform, "Model").gameObject;
        var animator = model.AddComponent<Animator>();
        animator.runtimeAnimatorController = new AnimatorStateGraph()
            .AddState("Idle", 0f)
            .AddState("Throw", 1f)
            .AddEvent("Throw", 0.3f, "Boss001_ShowProjectileInHand")
            .AddEvent("Throw", 0.6f, "Boss001_DoThrowProjectile")
            .AddTransition("Idle", "Throw", "DoThrow")
            .AddTransition(null, "Idle", "DoReset")
            .AddTransition("Idle", "Idle", "DoReset")
            .AddTransition("Throw", "Idle", "exit");
        Add<EnemyAniEventRecevier>(model);
        FighterSet(Add<Boss001ProjectileThrowerCtrl>(go), "_animator", animator);
        return go;
    }

    // The thrown projectiles: a bomb (or shaped object) and a citizen, whose catch clip sends it back at the boss.
    static void BossProjectilePrefabs()
    {
        Resources.RegisterPrefab("Prefab/BossFightBomb", () =>
        {
            var go = new GameObject("BossFightBomb");
            FighterSet(Add<BombCtrl>(go), "_onHitPimmEffect", null);
            return go;
        });
        Resources.RegisterPrefab("Prefab/BossFightProjectileCitizen", () =>
        {
            var go = new GameObject("BossFightProjectileCitizen");
            var animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = new AnimatorStateGraph()
                .AddState("Flying", 0f)
                .AddState("Caught", 0.5f)
                .AddState("Bounce", 0f)
                .AddEvent("Caught", 0.4f, "FlyingToBoss")
                .AddTransition("Flying", "Caught", "DoNext")
                .AddTransition("Flying", "Bounce", "FailAttack");
            Add<RigDictionary>(go);
            FighterSet(Add<BossFightProjectileCitizen>(go), "_animator", animator);
            return go;
        });
    }

    [Scene("CoreMechanicPhase4_testFighterBoss")]
    static void FirstBossFight()
    {
        Boot();
        MiniBossStage("StageB001");   // started directly: the boss's stage, as the map would set it (Scenes.Mini.cs)
        FighterPrefabs();
        BossFightCommon();
        BossFightManagerRoot(BossStateNames(
            "Character.State.Pim.BossFight.BossFightIdle",
            "Character.State.Pim.BossFight.BossFightAttacking",
            "Character.State.Pim.BossFight.BossFightBeatUp",
            "Character.State.Boss.Boss001_Idle",
            "Character.State.Boss.Boss001_Attacking",
            "Character.State.Boss.Boss001_GetHurt",
            "Character.State.Boss.Boss001_PreBeatUp",
            "Character.State.Boss.Boss001_BeatUp"));
        Root<BossFightManager>();
        BossFightArena();
        BossProjectilePrefabs();
        FighterUI<UICageKeyCount>();
        BossFightPimm();

        var boss = new GameObject("Boss001");
        boss.SetActive(false);
        // The boss's animator graph: each state puts the boss in its logic state; a wind-up attacks (the next one may
        // start once the hand has landed, IsAbleToRegularWindUp), a light hit hurts, the heavy one lays it down into
        // the beat-up, where Pimm's hits shake it (type 2) and from which it revives or is knocked out.
        Add<Animator>(boss).runtimeAnimatorController = new AnimatorStateGraph()
            .AddState("Idle", 0f, FighterLogic("Boss001_Idle"))
            .AddState("Attacking", 2f, FighterLogic("Boss001_Attacking"))
            .AddEvent("Attacking", 1.2f, "Boss001_RegularAttackHitPim")
            .AddEvent("Attacking", 1.8f, "Boss001_RegularAttackEnd")
            .AddState("GetHurt", 1f, FighterLogic("Boss001_GetHurt"))
            .AddState("PreBeatUp", 1.5f, FighterLogic("Boss001_PreBeatUp"))
            .AddState("BeatUp", 0f, FighterLogic("Boss001_BeatUp"))
            .AddState("BeatUpHit", 0.3f)
            .AddState("KO", 0f)
            .AddTransition("Idle", "Attacking", "DoRegularWindUp")
            .AddTransition("Attacking", "Attacking", "DoRegularWindUp")
            .AddTransition("Idle", "GetHurt", "DoGetHitNow", "GenericType=0")
            .AddTransition("Attacking", "GetHurt", "DoGetHitNow", "GenericType=0")
            .AddTransition("Idle", "PreBeatUp", "DoGetHitNow", "GenericType=1")
            .AddTransition("Attacking", "PreBeatUp", "DoGetHitNow", "GenericType=1")
            .AddTransition("Attacking", "Idle", "DoIdle")
            .AddTransition("Attacking", "Idle", "exit")
            .AddTransition("GetHurt", "Idle", "exit")
            .AddTransition("PreBeatUp", "BeatUp", "exit")
            .AddTransition("BeatUp", "KO", "DoBeKO")
            .AddTransition("BeatUp", "Idle", "Resume")
            .AddTransition("BeatUp", "BeatUpHit", "DoGetHitNow", "GenericType=2")
            .AddTransition("BeatUpHit", "KO", "DoBeKO")
            .AddTransition("BeatUpHit", "Idle", "Resume")
            .AddTransition("BeatUpHit", "BeatUp", "exit");
        FighterSet(Add<CharacterStateMachine>(boss), "_initialState", "Boss001_Idle");
        var citizens = new BossFightCitizen[3];
        for (int i = 0; i < citizens.Length; i++)
        {
            var citizen = new GameObject("AttachedCitizen" + i);
            citizen.transform.SetParent(boss.transform, false);
            citizens[i] = Add<BossFightCitizen>(citizen);
            FighterSet(citizens[i], "_onAttachHitEffect", null);
            // The citizen's animator: held on the boss until a reset; let go when the boss is laid down (DoNext),
            // its clip then hides the attached citizens.
            var citizenAnimator = Add<Animator>(citizen);
            citizenAnimator.runtimeAnimatorController = new AnimatorStateGraph()
                .AddState("Attached", 0f)
                .AddState("Released", 1f)
                .AddEvent("Released", 0.5f, "Boss001_ResetAttachedCitizens")
                .AddTransition(null, "Released", "DoNext")
                .AddTransition(null, "Attached", "Reset")
                .AddTransition("Attached", "Attached", "Reset");
            FighterSet(citizens[i], "_animator", citizenAnimator);
        }
        Add<CharacterAnimationStateInfo>(boss);
        FighterCostume(Add<CostumeCtrl>(boss), boss.transform);
        FighterMaterialEffects(boss);
        FighterRig(boss);
        FighterSet(Add<Boss001Ctrl>(boss), "_attachCitizens", citizens);
        boss.SetActive(true);

        FighterRoot<GameplayStrategy>(s => FighterSet(s, "_currentStrategyId", eStrategy.BOSS_FIGHT));
    }
}
