// The legacy core-mechanic prototype (scene "ProgressionPrototype", loaded by UIRunnerStageResult while
// SceneMenuMgr.ProgressPrototype is set): PrototypeCoreMechanicMgr places its encounter and spawns the legacy EnemyCtrl
// enemies into the front slots (PrototypePhase4Manager is there for the attack position A and the slow motion, and
// spawns nothing in ProgressionPrototype scenes); the player (PlayerController with the legacy PlayerCtrl on its
// PlayerGraphics) runs until its front trigger enters the battle area, and one second later the first enemy is called
// to attack. The fight runs on the clips' events (ActionEventManager on Pimm and the enemies) that their animator
// graphs hold (LegacyPimmAnimator, LegacyEnemyAnimator), as the controller assets would.
using UnityEngine;

public static partial class Scenes
{
    [Scene("ProgressionPrototype")]
    static void ProgressionPrototype()
    {
        Boot();
        Root<HamsterdamEffects>();
        Root<DamageCornerEffect>();
        Root<BlackCornerEffect>();
        Root<ChainMgr>();
        // The scene's audio manager with its hit sounds (clips: blank assets).
        FighterRoot<AudioManager>(m => FighterSet(m, "_hitSounds", new[] { new AudioClip { name = "Hit01" } }));
        StageGet<GameObject>(Root<UIPowerBar>(), "btn_KO").AddComponent<UnityEngine.UI.Button>();
        Root<UILifeMeter>();
        var a = new GameObject("E_PostionA_locator").transform;
        a.position = new Vector3(0f, 0f, 3f);
        FighterRoot<PrototypePhase4Manager>(m => m.AttackPositionA = a);

        // The player: the runner with its front trigger, the animated model with the legacy PlayerCtrl.
        var player = new GameObject("Player");
        player.SetActive(false);
        Add<PlayerController>(player);
        var model = new GameObject("PlayerGraphics");
        model.transform.SetParent(player.transform, false);
        var animator = Add<Animator>(model);
        animator.runtimeAnimatorController = LegacyPimmAnimator();
        FighterRig(model);
        Add<TargetFacing>(model);
        FighterSet(Add<ActionEventManager>(model), "_animator", animator);   // the model's own animator
        Add<PlayerCtrl>(model);
        var trigger = new GameObject("PlayerTrigger");
        trigger.transform.SetParent(player.transform, false);
        trigger.AddComponent<BoxCollider>();
        var triggerEvent = Add<TriggerEvent>(trigger);
        player.SetActive(true);

        var area = new GameObject("BattleArea");
        area.tag = "BattleArea";
        area.AddComponent<BoxCollider>();

        // The encounter: one small enemy in the first front slot (locator digit at index 10).
        Resources.RegisterPrefab("Legacy/EnemySml", LegacyEnemy);
        var locators = new GameObject[3];
        for (int i = 0; i < locators.Length; i++)
        {
            locators[i] = new GameObject("E_PostionB" + (i + 1));
            locators[i].transform.position = new Vector3(i * 2f - 2f, 0f, 6f);
        }
        var encounter = new EncounterObject
        {
            encounter = new GameObject("Encounter1").transform,
            enemiesLoc = new[] { new EnemyLoc { EnemyPrefab = Resources.Load<GameObject>("Legacy/EnemySml"), location = locators[0].transform } },
        };
        FighterRoot<PrototypeCoreMechanicMgr>(m =>
        {
            m._enemies = new EnemyCtrl[locators.Length];
            m.BackEnemies = new EnemyCtrl[locators.Length];
            m.EnemyLocators = locators;
            FighterSet(m, "_battleArea", area.transform);
            FighterSet(m, "_attractor", new GameObject("Attractor").transform);
            FighterSet(m, "_player", player.transform);
            FighterSet(m, "_playerTriggerEvent", triggerEvent);
            FighterSet(m, "_cameraPanning", null);
            FighterSet(m, "_encounterObjects", new[] { encounter });
        });
    }

    // The legacy enemy prefab: its root (the entity the manager parents to the locator) and the animated "Armature"
    // holding EnemyCtrl and the clip events' receiver.
    static GameObject LegacyEnemy()
    {
        var go = new GameObject("EnemySml");
        go.tag = "EnemyNPC";
        var model = new GameObject("Armature");
        model.transform.SetParent(go.transform, false);
        var animator = Add<Animator>(model);
        animator.runtimeAnimatorController = LegacyEnemyAnimator();
        FighterMaterialEffects(model);
        Add<TargetFacing>(model);
        FighterSet(Add<ActionEventManager>(model), "_animator", animator);
        Add<EnemyCtrl>(model).EnemyType = eEnemyType.SMALL;
        return go;
    }

    // Pimm's legacy controller: the run, the attacks (light on the left arrow or a tap, heavy on the right arrow or a
    // swipe left), the fails when the enemy guards against them, the dodge, the throw of a winding-up enemy, the hit
    // and the death. An attack's clip marks the action type (reset as the state is left), hits the enemy in A
    // (HitEffect: its damage) and plays its hurt (EnemyGetHitEvent: the suffix of its GetHit_ trigger); the throw's
    // clip makes the enemy dodge into A, whose clip then hands Pimm back (ThrowType 0).
    static AnimatorStateGraph LegacyPimmAnimator()
    {
        System.Func<string, string, string> action = (type, state) =>
            "{\"type\":\"" + type + "\",\"state\":\"" + state + "\",\"exit\":{\"foo\":\"SetPlayerActionType\",\"params\":{\"type\":\"DEFAULT\"}}}";
        return new AnimatorStateGraph()
            .AddState("Idle", 0f)
            .AddState("Run", 0f)
            .AddState("LightAttack", 0.6f)
            .AddState("HeavyAttack", 0.8f)
            .AddState("LightFail", 0.5f)
            .AddState("HeavyFail", 0.5f)
            .AddState("Dodge", 0.6f)
            .AddState("Throw", 0.8f)
            .AddState("GetHit", 0.5f)
            .AddState("Dead", 0f)
            .AddEvent("LightAttack", 0f, "SetPlayerActionType", action("ATTACK", "LightAttack"))
            .AddEvent("LightAttack", 0.3f, "HitEffect", "{\"RigName\":\"Hand\",\"IsMajor\":false}")
            .AddEvent("LightAttack", 0.3f, "EnemyGetHitEvent", "Low1")
            .AddEvent("HeavyAttack", 0f, "SetPlayerActionType", action("ATTACK", "HeavyAttack"))
            .AddEvent("HeavyAttack", 0.4f, "HitEffect", "{\"RigName\":\"Hand\",\"IsMajor\":true}")
            .AddEvent("HeavyAttack", 0.4f, "EnemyGetHitEvent", "High1")
            .AddEvent("Throw", 0f, "SetPlayerActionType", action("THROW", "Throw"))
            .AddEvent("Throw", 0.3f, "PimDodgeAndCallEnemyAct")
            .AddTransition("Idle", "Run", "IdleToRun")
            .AddTransition("Run", "Idle", "RunToIdle")
            .AddTransition(null, "Dead", "ToDead")
            .AddTransition(null, "GetHit", "ToGetHit")
            .AddTransition(null, "Throw", "ThrowType>0")
            .AddTransition(null, "LightAttack", "DoLightAttackTrigger")
            .AddTransition(null, "HeavyAttack", "DoHeavyAttackTrigger")
            .AddTransition(null, "LightFail", "ToLightFail")
            .AddTransition(null, "HeavyFail", "ToHeavyFail")
            .AddTransition(null, "Dodge", "ToDodge")
            .AddTransition("Throw", "Idle", "ThrowType=0")
            .AddTransition("LightAttack", "Idle", "exit")
            .AddTransition("HeavyAttack", "Idle", "exit")
            .AddTransition("LightFail", "Idle", "exit")
            .AddTransition("HeavyFail", "Idle", "exit")
            .AddTransition("Dodge", "Idle", "exit")
            .AddTransition("GetHit", "Idle", "exit");
    }

    // The legacy enemy's controller: called (StartFight), it winds up in B (slow motion, the throw's window) and
    // attacks Pimm from B, then stands in A guarding (blocking or dodging, by the script's roll); left idle by Pimm for
    // 3 s it attacks in A (a dodge window, then the hit); hurt, it goes back to its guard; thrown by Pimm in its
    // wind-up, it dodges into A; pushed, KO'd or sent back, it plays those.
    static AnimatorStateGraph LegacyEnemyAnimator()
    {
        var graph = new AnimatorStateGraph()
            .AddState("Idle", 0f)
            .AddState("WindUp", 1f)
            .AddState("AttackInB", 1f)
            .AddState("AttackInA", 1.2f)
            .AddState("Blocking", 0f)
            .AddState("Blocking_LV2", 0f)
            .AddState("Blocking_LV3", 0f)
            .AddState("Dodging", 0f)
            .AddState("Dodge", 0.6f)
            .AddState("GetHit", 0.6f)
            .AddState("CoreDamage", 0f)
            .AddState("Push", 1f)
            .AddState("DodgeByPim", 1.2f)
            .AddState("KO", 1.5f)
            .AddEvent("WindUp", 0.2f, "EnemySlowMotion")
            .AddEvent("WindUp", 1f, "EnemyPrepareComplete")
            .AddEvent("AttackInB", 0.5f, "PimmGetHitEffect")
            .AddEvent("AttackInB", 1f, "EnemyAttackComplete")
            .AddEvent("AttackInA", 0.1f, "EnemyAttackInAStart")
            .AddEvent("AttackInA", 0.5f, "SetPimDodgeLimit")
            .AddEvent("AttackInA", 0.7f, "PimmGetHitEffect")
            .AddEvent("AttackInA", 1.2f, "EnemyAttackInAComplete")
            .AddEvent("GetHit", 0.6f, "BackToOriStateAfterGetHit")
            .AddEvent("Push", 1f, "EnemyPushComplete")
            .AddEvent("DodgeByPim", 0.3f, "PimRotateToPositionA")
            .AddEvent("DodgeByPim", 1f, "PimDodgeComplete")
            .AddEvent("DodgeByPim", 1.2f, "EnemyBeHitToInnerRing")
            .AddTransition("Idle", "WindUp", "StartFight")
            .AddTransition("WindUp", "AttackInB", "ToAttackInB")
            .AddTransition(null, "KO", "ToKO")
            .AddTransition(null, "Idle", "ToIdle")
            .AddTransition(null, "DodgeByPim", "DodgeByPim")
            .AddTransition(null, "AttackInA", "ToAttackInA")
            .AddTransition(null, "Push", "ToPush")
            .AddTransition(null, "Blocking", "GetBlocking")
            .AddTransition(null, "Blocking_LV2", "GetBlocking_LV2")
            .AddTransition(null, "Blocking_LV3", "GetBlocking_LV3")
            .AddTransition(null, "Dodging", "GetDodging")
            .AddTransition(null, "CoreDamage", "GetCoreDamage")
            .AddTransition(null, "Dodge", "ToDodge")
            .AddTransition("Dodge", "Dodging", "exit");
        foreach (var hit in new[] { "GetHit_High1", "GetHit_High2", "GetHit_Low1", "GetHit_Low2" }) graph.AddTransition(null, "GetHit", hit);
        return graph;
    }

    // The legacy projectile fighter (scene "CoreMechanicPhase_POSD": projectiles from position D): the fighter stage's
    // objects with the legacy strategy (LegacyProjectilePhase4Strategy). Nothing in the game loads it: it plays 2-1,
    // whose battle throws projectiles, so the strategy puts the large thrower ("ProjectileThrower") at D_1. Beside the
    // fighter's objects: the spot the bricks fly at (Pim_locator, where Pimm stands), the brick pool and the throw's aim
    // arrow, and Pimm's kick of a brick caught by a swipe. The thrower's throw clip (the fighter's enemy graph) makes the
    // brick in its hand and throws it; the brick's clip, made for this layout, flies it from the thrower's hand (D_1)
    // to Pim_locator in the projectile root's space (at the origin).
    [Scene("CoreMechanicPhase_POSD")]
    static void LegacyProjectileStage()
    {
        Fighter();
        var stages = StageDataMgr.Instance;
        stages.CurrentPlayStage = stages.LstGameStage.Find(s => s.Stage.StageID == "StageF011");
        stages.NowStageID = "StageF011";
        stages.CurrentStageString = stages.CurrentPlayStage.Stage.StageNumber;
        FighterSet(GameplayStrategy.Get(), "_currentStrategyId", eStrategy.LEGACY_PROJECTILE_PHASE_4);
        var target = new GameObject("Pim_locator").transform.position;
        var hand = LocatorManager.Get().GetLocator(eLocatorType.D_1).position;
        // Pimm's kick (the swipe's DoKickProjectile): its clip sends the caught brick back.
        ((AnimatorStateGraph)UnityEngine.Object.FindObjectOfType<PlayerCtrlPhase4>().GetComponentInChildren<Animator>().runtimeAnimatorController)
            .AddState("KickProjectile", 0.5f)
            .AddEvent("KickProjectile", 0.2f, "KickBrick")
            .AddTransition(null, "KickProjectile", "DoKickProjectile")
            .AddTransition("KickProjectile", "Idle", "exit");
        FighterRoot<ObjPoolPhase4>(pool => FighterSet(pool, "_simpleBrick", Engine.CreateAsset(() =>
        {
            // The brick: its animator, trail and distance label. Its clip holds it in the hand until the throw (the
            // thrower's clip throws 0.5 s after making it), then flies it to Pimm in 1.2 s.
            var brick = new GameObject("SimpleBrick");
            var flight = new AnimatorStateGraph().AddState("Hold", 0.55f).AddState("Fly", 1.2f).AddTransition("Hold", "Fly", "exit");
            for (int axis = 0; axis < 3; axis++)
                flight.AddCurve("Fly", "localPosition." + "xyz"[axis], AnimationCurve.Linear(0f, hand[axis], 1.2f, target[axis]));
            Add<Animator>(brick).runtimeAnimatorController = flight;
            StageChild(brick.transform, "Trail").gameObject.AddComponent<TrailRenderer>();
            Add<ProjectileCtrl>(brick).txt_Distance = StageChild(brick.transform, "txt_Distance").gameObject.AddComponent<TextMesh>();
            return brick;
        })));
        var arrow = StageChild(UnityEngine.Object.FindObjectOfType<UIThrowBtn>().transform, "win_Arrow");
        StageChild(arrow, "pic_Arrow").gameObject.AddComponent<RectTransform>();
        arrow.gameObject.SetActive(false);
    }
}
