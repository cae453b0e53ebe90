// The legacy core-mechanic prototype (scene "ProgressionPrototype", loaded by UIRunnerStageResult while
// SceneMenuMgr.ProgressPrototype is set): PrototypeCoreMechanicMgr places its encounter and spawns the legacy EnemyCtrl
// enemies into the front slots (PrototypePhase4Manager is there for the attack position A and the slow motion, and
// spawns nothing in ProgressionPrototype scenes); the player (PlayerController with the legacy PlayerCtrl on its
// PlayerGraphics) runs until its front trigger enters the battle area, and one second later the first enemy is called
// to attack. The fight runs on the clips' events (ActionEventManager on Pimm and the enemies), typed as messages.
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
        Add<Animator>(model);
        FighterRig(model);
        Add<TargetFacing>(model);
        Add<ActionEventManager>(model);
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
        Add<Animator>(model);
        FighterMaterialEffects(model);
        Add<TargetFacing>(model);
        Add<ActionEventManager>(model);
        Add<EnemyCtrl>(model).EnemyType = eEnemyType.SMALL;
        return go;
    }

    // The legacy projectile fighter (scene "CoreMechanicPhase_POSD": projectiles from position D): the fighter stage's
    // objects with the legacy strategy (LegacyProjectilePhase4Strategy). Nothing in the game loads it: it plays 2-1,
    // whose battle throws projectiles, so the strategy puts the large thrower ("ProjectileThrower") at D_1. Beside the
    // fighter's objects: the spot the bricks fly at (Pim_locator, where Pimm stands), the brick pool and the throw's aim
    // arrow. The thrower's throw clip (the fighter's enemy graph) makes and throws the brick; the brick's flight clip is
    // not simulated, so it reaches Pimm (at D_1's place here) the frame after the throw.
    [Scene("CoreMechanicPhase_POSD")]
    static void LegacyProjectileStage()
    {
        Fighter();
        var stages = StageDataMgr.Instance;
        stages.CurrentPlayStage = stages.LstGameStage.Find(s => s.Stage.StageID == "StageF011");
        stages.NowStageID = "StageF011";
        stages.CurrentStageString = stages.CurrentPlayStage.Stage.StageNumber;
        FighterSet(GameplayStrategy.Get(), "_currentStrategyId", eStrategy.LEGACY_PROJECTILE_PHASE_4);
        new GameObject("Pim_locator");
        FighterRoot<ObjPoolPhase4>(pool => FighterSet(pool, "_simpleBrick", Engine.CreateAsset(() =>
        {
            // The brick: its spin animator, trail and distance label.
            var brick = new GameObject("SimpleBrick");
            Add<Animator>(brick);
            StageChild(brick.transform, "Trail").gameObject.AddComponent<TrailRenderer>();
            Add<ProjectileCtrl>(brick).txt_Distance = StageChild(brick.transform, "txt_Distance").gameObject.AddComponent<TextMesh>();
            return brick;
        })));
        var arrow = StageChild(UIThrowBtn.Instance.transform, "win_Arrow");
        StageChild(arrow, "pic_Arrow").gameObject.AddComponent<RectTransform>();
        arrow.gameObject.SetActive(false);
    }
}
