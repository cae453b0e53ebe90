/*
 * Drives a test scene where keys and on-screen buttons trigger player and enemy animations.
 * OnEnter builds the scene: it spawns one enemy set, finds the small, medium and large enemies and
 * configures them, then sets up audio, camera and UI effects and subscribes to gesture and
 * enemy-created events, which OnExit removes again. Update maps keys to private helper methods,
 * and OnGUI offers buttons for a subset of those helpers. The attack helpers go through
 * PrototypePhase4Manager, which holds one enemy in A; a different enemy already there is sent back
 * to B first. All helpers share the three enemy fields, which are refreshed whenever the manager
 * reports newly created enemies.
 */
using System;
using Character;
using Ellerel.CustomCamera;
using Ellerel.Parameter.CustomStructure;
using Ellerel.Utility;
using Ellerel.Utility.CustomStructure;
using UnityEngine;

/// <summary>
/// This strategy helps animator to test PimmAndBossSet and enemies animations
/// </summary>
public class TestAnimationStrategy : BaseStrategy
{
    /// <summary>
    /// Identifies this strategy as eStrategy.TEST_ANIMATION; the getter has no state and returns
    /// the same value on every call.
    /// </summary>
    public override eStrategy StrategyEnumId
    {
        get { return eStrategy.TEST_ANIMATION; }
    }

    /// <summary>
    /// Small EnemyCtrl
    /// </summary>
    EnemyCtrlPhase4 _smallEnemy;

    /// <summary>
    /// Medium EnemyCtrl
    /// </summary>
    EnemyCtrlPhase4 _mediumEnemy;

    /// <summary>
    /// Big EnemyCtrl
    /// </summary>
    EnemyCtrlPhase4 _bigEnemy;

    /// <summary>
    /// Original test blocking state, restored on exit
    /// </summary>
    bool _testingBlockingOriginalValue = false;

    /// <summary>
    /// AttackProgress for enemy
    /// </summary>
    float _testAttackProgress = 0f;

    /// <summary>
    /// Temp Using FMOD desc
    /// </summary>
    FMODAudioDescription _usingFMODDesc;

    /// <summary>
    /// The current progress widget inside this scene
    /// </summary>
    BaseIAWidget _currentRunningIAWidget;

    /// <summary>
    /// Whether the small enemy currently uses the alternative set
    /// </summary>
    bool switchSmall;

    /// <summary>
    /// Index of the set the medium enemy switches to next
    /// </summary>
    int switchMedium;

    /// <summary>
    /// Whether the large enemy currently uses the alternative set
    /// </summary>
    bool switchLarge;

    /// <summary>
    /// Setup when entering this strategy
    /// </summary>
    internal override void OnEnter()
    {
        // Base setup runs first; the steps below then build this strategy's scene on top of it.
        base.OnEnter();

        // Fetched before any other step because the ambience lookup further down depends on it.
        _usingFMODDesc = FMODAudioManager.GetDefaultDesc();

        // The current value is stored before it is overwritten, so OnExit can put it back.
        _testingBlockingOriginalValue = SceneMenuMgr.Instance.TestBlockingState;
        SceneMenuMgr.Instance.TestBlockingState = true;
        SceneMenuMgr.Instance.NewPositionTest = false;

        // Spawns enemy set 0. The Find calls below depend on its clones already existing under the
        // names "EnemySml_ph4(Clone)", "EnemyMed_ph4(Clone)" and "EnemyLrg_ph4(Clone)".
        PrototypePhase4Manager.Instance.CreateEnemySet(0);

        // If a named clone is missing, Find returns null and the GetComponent call on it throws,
        // so OnEnter stops here.
        _smallEnemy = GameObject.Find("EnemySml_ph4(Clone)").GetComponent<EnemyCtrlPhase4>();
        _mediumEnemy = GameObject.Find("EnemyMed_ph4(Clone)").GetComponent<EnemyCtrlPhase4>();
        _bigEnemy = GameObject.Find("EnemyLrg_ph4(Clone)").GetComponent<EnemyCtrlPhase4>();

        // Level and armed state are set before CheckSpecialEquipments is called, so the check runs
        // against level 2 and armed state 2. Only the small enemy gets these values here.
        _smallEnemy.CurrentLevel = 2;
        _smallEnemy.ArmedState = 2;
        _smallEnemy.CheckSpecialEquipments();
        // Each enemy gets a fixed test ID before TryDoStatusEnemyEffect is called, and all three
        // then get the same EnableFartherEffect arguments.
        _smallEnemy.EnemyID = "TestAni_Sml_Canal";
        _smallEnemy.TryDoStatusEnemyEffect();
        _smallEnemy.EnableFartherEffect(0.29f, 0.5f);

        _mediumEnemy.EnemyID = "TestAni_Med_Canal";
        _mediumEnemy.TryDoStatusEnemyEffect();
        _mediumEnemy.EnableFartherEffect(0.29f, 0.5f);

        _bigEnemy.EnemyID = "TestAni_Lrg_Canal";
        _bigEnemy.TryDoStatusEnemyEffect();
        _bigEnemy.EnableFartherEffect(0.29f, 0.5f);

        UIKOResource.Instance.MaxResourceValue = 1;
        UILifeMeter.Instance.SwitchToLifeMeter();

        HamsterdamUGUIManager.Get().EnableInputEffects();
        HamsterdamUGUIManager.Get().EnableTIASwipeEffect();

        FMODAudioManager.Get().Initial();
        // This first eagle-eye value uses the main camera's field of view as it stands now. It is
        // set again further down, after the camera field of view is re-initialised.
        CurvedWorld_Assistant.SetEagleEyeFOV(Camera.main.fieldOfView + 15f);

        // The scene objects are cleared before the new battle plane is created, so the cleanup
        // does not touch the plane.
        SceneObjectManager.Get().CleanSceneObject();

        // The plane is instantiated from the default prefab, parented under the scene object root
        // and placed at the world origin.
        GameObject newPlane = GameObject.Instantiate(SceneObjectManager.Get().GetDefaultBattlePlanePrefab());
        newPlane.transform.SetParent(SceneObjectManager.Get().SceneObjectRoot);
        newPlane.transform.position = Vector3.zero;

        // Looks up the current stage ID, then that stage's background ID, then the ambience event
        // for that background, and starts it as a loop. The dictionary indexer throws
        // KeyNotFoundException if the current stage ID has no entry.
        string usingStageID = StageDataMgr.Instance.NowStageID;
        string backgroundID = StageDataMgr.Instance.dic_StageData[usingStageID].BackgroundID;
        string usedFMODEventID = _usingFMODDesc.GetSceneAmbianceEvent(backgroundID);
        FMODAudioManager.Get().PlayLoopSound(usedFMODEventID);

        // reset to initial for special equipments
        ItemDataMgr.Instance.InitEquipItem();

        // Material effects are only rebuilt when the player's AM object carries a MaterialEffects
        // component. The order is destroy, then initialise, then start.
        MaterialEffects materialEffects = PlayerCtrlPhase4.Instance.AM.GetComponent<MaterialEffects>();
        if (materialEffects != null)
        {
            materialEffects.DestroyMaterialEffects();
            materialEffects.InitialMaterialEffects();
            materialEffects.StartMaterialEffects();
        }

        // Apply cameraOffset and re-initial Fov
        float cameraFovOffset = UIResolutionMgr.Instance.NowResolution != eResolutionType.eRESOLUTION_4X3 ? 0 : 10;
        // The offset is 10 only for eRESOLUTION_4X3 and 0 for every other resolution; it is
        // applied before InitialCameraFov runs.
        CameraCtrl.Get().SetOffsetFov(cameraFovOffset);
        CameraCtrl.Get().InitialCameraFov();

        // Recomputes the eagle-eye value from MainCameraFov after InitialCameraFov, keeping the
        // same +15 offset used earlier.
        CurvedWorld_Assistant.SetEagleEyeFOV(CameraCtrl.Get().MainCameraFov + 15f);

        // Both handlers are added at the very end of OnEnter, after CreateEnemySet(0) has already
        // run, so this instance's EnemyCreatedComplete can only receive events raised after this
        // point. OnExit removes both.
        GestureBehaviour.OnRecognition += OnGestureRecognition;
        
        PrototypePhase4Manager.EnemyCreatedEvent += EnemyCreatedComplete;
    }

    /// <summary>
    /// Cleanup process when quit this strategy
    /// </summary>
    internal override void OnExit()
    {
        // Base cleanup runs first, then every loop sound is stopped, including the ambience loop
        // and any loop started with the J key.
        base.OnExit();

        FMODAudioManager.Get().StopAllLoopSound();

        // The UI effect calls are skipped when the manager instance is null. Besides the two
        // effects enabled in OnEnter, TIA input effects are disabled here too.
        if (HamsterdamUGUIManager.Get() != null)
        {
            HamsterdamUGUIManager.Get().DisableInputEffects();
            HamsterdamUGUIManager.Get().DisableTIAInputEffects();
            HamsterdamUGUIManager.Get().DisableTIASwipeEffect();
        }

        // Both events are static, so without these removals they would keep references to this
        // instance and call its handlers after exit. Entering the strategy again would then also
        // add a second copy of each handler.
        GestureBehaviour.OnRecognition -= OnGestureRecognition;

        // clear created enemy event
        PrototypePhase4Manager.EnemyCreatedEvent -= EnemyCreatedComplete;

        // restore original value
        SceneMenuMgr.Instance.TestBlockingState = _testingBlockingOriginalValue;
    }

    /// <summary>
    /// Every key is checked independently within a frame, so several keys pressed in the same frame
    /// each run their action, in the order written. Most keys fire once per press through
    /// GetKeyDown; only the arrow keys use GetKey and act on every frame they are held.
    /// </summary>
    public override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Space))
        {
            Reset();
        }
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            SwitchEnemyOrder();
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            DoGoodieBag();
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            DoProjectileAttack();
        }

        if (Input.GetKeyDown(KeyCode.Q))
        {
            DoRegularAttack(_smallEnemy);
        }

        if (Input.GetKeyDown(KeyCode.W))
        {
            DoSpecialAttack(_smallEnemy);
        }

        if (Input.GetKeyDown(KeyCode.A))
        {
            DoRegularAttack(_mediumEnemy);
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            DoSpecialAttack(_mediumEnemy);
        }

        if (Input.GetKeyDown(KeyCode.F))
        {
            DoTimedInputAttack(_smallEnemy);
        }

        if (Input.GetKeyDown(KeyCode.G))
        {
            DoTimedInputAttack(_mediumEnemy);
        }

        if (Input.GetKeyDown(KeyCode.H))
        {
            // A big enemy at level 0 is raised to level 2, and its costume armor stage is set to
            // 2, before the timed input attack.
            if (_bigEnemy.CurrentLevel == 0)
            {
                _bigEnemy.CurrentLevel = 2;
                _bigEnemy.GetCostumeCtrl().SetArmorStage(2);
            }
            DoTimedInputAttack(_bigEnemy);
        }

        if (Input.GetKeyDown(KeyCode.Z))
        {
            DoRegularAttack(_bigEnemy);
        }

        if (Input.GetKeyDown(KeyCode.X))
        {
            DoSpecialAttack(_bigEnemy);
        }

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            DoExecution(_smallEnemy);
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            DoExecution(_mediumEnemy);
        }

        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            DoExecution(_bigEnemy);
        }

        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            // The first argument is NowHP minus 10. For example, with NowHP 100 the call passes
            // 90, with a second argument of 0.
            PlayerCtrlPhase4.Instance.PimmHPCtrl.ReduceHP(PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP - 10f, 0f);
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            // Plays the "TreasureGoblinEffect" material effect on the big, medium and small
            // enemies in that order, with identical arguments. Each enemy's AM object must carry a
            // MaterialEffects component.
            var bigMaterialEffects = _bigEnemy.AM.GetComponent<MaterialEffects>();
            var bigGoblin = bigMaterialEffects.GetMaterialEffect("TreasureGoblinEffect");
            bigGoblin.PlayYoyo(1f, -1, float.MinValue);

            var midMaterialEffects = _mediumEnemy.AM.GetComponent<MaterialEffects>();
            var midGoblin = midMaterialEffects.GetMaterialEffect("TreasureGoblinEffect");
            midGoblin.PlayYoyo(1f, -1, float.MinValue);

            var smallMaterialEffects = _smallEnemy.AM.GetComponent<MaterialEffects>();
            var smallGoblin = smallMaterialEffects.GetMaterialEffect("TreasureGoblinEffect");
            smallGoblin.PlayYoyo(1f, -1, float.MinValue);
        }

        if (Input.GetKeyDown(KeyCode.M))
        {
            DoOrderedRegularAttacks();
        }

        if (Input.GetKeyDown(KeyCode.V))
        {
            OpenPushAndCounterIAPattern();
        }

        if (Input.GetKeyDown(KeyCode.B))
        {
            OpenNewTimeTapPattern();
        }

        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            TestTransition();
        }

        if (Input.GetKeyDown(KeyCode.Period))
        {
            TestSwitchSmallSet();
        }

        if (Input.GetKeyDown(KeyCode.L))
        {
            TestSwitchMediumSet();
        }

        if (Input.GetKeyDown(KeyCode.O))
        {
            TestSwitchLargeSet();
        }

        if (Input.GetKeyDown(KeyCode.J))
        {
            FMODAudioManager.Get().PlayLoopSound("fight.canal.bboy_hustle");
        }
        if (Input.GetKeyDown(KeyCode.K))
        {
            FMODAudioManager.Get().StopLoopSound("fight.canal.bboy_hustle");
        }

        if (Input.GetKeyDown(KeyCode.Comma))
        {
            PlayerCtrlPhase4.Instance.AM.SetTrigger("TEST_TUG_OF_WAR");
        }

        // Each held frame moves the shared progress by 0.01. Starting from 0, about 100 frames of
        // RightArrow reach 1. At 0.995 the next step gives 1.005, which is clamped to 1. The same
        // value is sent to the player's AM and to the small enemy's AM.
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            _testAttackProgress = Mathf.Clamp01(_testAttackProgress - 0.01f);

            PlayerCtrlPhase4.Instance.AM.SetFloat("AttackProgress", _testAttackProgress);
            _smallEnemy.AM.SetFloat("AttackProgress", _testAttackProgress);
        }

        if (Input.GetKey(KeyCode.RightArrow))
        {
            _testAttackProgress = Mathf.Clamp01(_testAttackProgress + 0.01f);

            PlayerCtrlPhase4.Instance.AM.SetFloat("AttackProgress", _testAttackProgress);
            _smallEnemy.AM.SetFloat("AttackProgress", _testAttackProgress);
        }

        if (Input.GetKeyDown(KeyCode.U))
        {
            // A small enemy at level 0 is raised to level 2 before TimedInputAttack. Afterwards,
            // the AttackLevel integer is set to 1 on both the player's AM and the small enemy's
            // AM.
            if (_smallEnemy.CurrentLevel == 0)
            {
                _smallEnemy.CurrentLevel = 2;
            }

            _smallEnemy.TimedInputAttack();
            PlayerCtrlPhase4.Instance.AM.SetInteger(HashIDs.AttackLevel, 1);
            _smallEnemy.AM.SetInteger(HashIDs.AttackLevel, 1);
        }

        if (Input.GetKeyDown(KeyCode.T))
        {
            // T and Y play the two special get-hit states on the player's AM, passing 0 together
            // with 0.5 or 0.25 respectively.
            PlayerCtrlPhase4.Instance.AM.Play("SpecialGetHit_SML", 0, 0.5f);
        }
        if (Input.GetKeyDown(KeyCode.Y))
        {
            PlayerCtrlPhase4.Instance.AM.Play("SpecialGetHit_LRG", 0, 0.25f);
        }
    }

    /// <summary>
    /// Draws a 175-pixel-wide column at the top-left corner. Its buttons call the same helpers as
    /// the Space, Tab, Q, W, A, S, Z and X keys.
    /// </summary>
    public override void OnGUI()
    {
        base.OnGUI();

        GUILayout.BeginArea(new Rect(0, 0, 175, 2000));

        GUILayout.Space(15);

        if (GUILayout.Button("Space: reset all enemies"))
        {
            Reset();
        }

        GUILayout.Space(5);

        if (GUILayout.Button("Tab: change order of enemies"))
        {
            SwitchEnemyOrder();
        }

        GUILayout.Space(5);

        if (GUILayout.Button("Q: small - regular attack"))
        {
            DoRegularAttack(_smallEnemy);
        }
        if (GUILayout.Button("W: small - special attack"))
        {
            DoSpecialAttack(_smallEnemy);
        }

        GUILayout.Space(5);

        if (GUILayout.Button("A: medium - regular attack"))
        {
            DoRegularAttack(_mediumEnemy);
        }
        if (GUILayout.Button("S: medium - special attack"))
        {
            DoSpecialAttack(_mediumEnemy);
        }

        GUILayout.Space(5);

        if (GUILayout.Button("Z: big - regular attack"))
        {
            DoRegularAttack(_bigEnemy);
        }
        if (GUILayout.Button("X: big - special attack"))
        {
            DoSpecialAttack(_bigEnemy);
        }

        GUILayout.EndArea();
    }

    /// <summary>
    /// Put the enemy in A back to B and clear it.
    /// </summary>
    private void Reset()
    {
        // Does nothing when no enemy is in A. Otherwise the enemy goes back to B before the
        // manager's A slot is cleared, and the camera's "ToDefault" bool is set to false.
        if (PrototypePhase4Manager.Instance.CurrentEnemyInA != null)
        {
            PrototypePhase4Manager.Instance.CurrentEnemyInA.BackToB();
            PrototypePhase4Manager.Instance.ClearCurrentEnemyInA();

            CameraCtrl.Get().Animator.SetBool("ToDefault", false);
        }
    }

    /// <summary>
    /// Do and test the transition pattern
    /// </summary>
    private void TestTransition()
    {
        Debug.Log("DoTestTransition");
        // The body runs through the big enemy's SetDelayCall with a zero delay. It targets the
        // POSITION_A locator and passes TestTransition itself as the argument to DoTransition, so
        // each invocation of that callback schedules another transition.
        _bigEnemy.SetDelayCall(0f, () =>
        {
            _bigEnemy.AM.GetComponent<CharacterAnimationStateInfo>().SetTransitionGoal(LocatorManager.Get().GetLocator(eLocatorType.POSITION_A));
            _bigEnemy.DoTransition(TestTransition);
        });
    }

    /// <summary>
    /// Switch model set of small enemy
    /// </summary>
    private void TestSwitchSmallSet()
    {
        // The model description is loaded from Resources on every swap. The animator, head
        // renderer and body renderer are located through the relative paths it defines, and Find
        // returning null makes the GetComponent call throw.
        CharacterModelDescription s1 = Resources.Load<CharacterModelDescription>("Descriptions/CharacterModelSets/SmallEnemySets");
        Animator animator = _smallEnemy.transform.Find(s1.RelativePathDefines.AnimatorRPath).GetComponent<Animator>();
        SkinnedMeshRenderer head = _smallEnemy.transform.Find(s1.RelativePathDefines.HeadRPath).GetComponent<SkinnedMeshRenderer>();
        SkinnedMeshRenderer body = _smallEnemy.transform.Find(s1.RelativePathDefines.BodyRPath).GetComponent<SkinnedMeshRenderer>();

        if (!switchSmall)
        {
            PartsDetail p1 = s1.GetPartsDetailByName("RedLight");
            animator.runtimeAnimatorController = p1.AnimatorController;
            head.sharedMesh = p1.HeadMeshMaterial.Mesh;
            // A new Material is built from the description's material, so the renderer does not
            // share that asset.
            head.material = new Material(p1.HeadMeshMaterial.Material);
            body.sharedMesh = p1.BodyMeshMaterial.Mesh;
            body.material = new Material(p1.BodyMeshMaterial.Material);
        }
        else
        {
            PartsDetail p1 = s1.GetPartsDetailByName("Regular");
            animator.runtimeAnimatorController = p1.AnimatorController;
            head.sharedMesh = p1.HeadMeshMaterial.Mesh;
            head.material = new Material(p1.HeadMeshMaterial.Material);
            body.sharedMesh = p1.BodyMeshMaterial.Mesh;
            body.material = new Material(p1.BodyMeshMaterial.Material);
        }

        // The animator is switched off right after its controller is replaced, and switched back
        // on through a zero-delay SetDelayCall rather than in this same call.
        animator.enabled = false;

        this.SetDelayCall(0f, () =>
        {
            animator.enabled = true;
        });

        // The flag flips only after the swap, so it always names the set the next call will apply.
        switchSmall = !switchSmall;
    }

    /// <summary>
    /// Switch model set of medium enemy
    /// </summary>
    private void TestSwitchMediumSet()
    {
        CharacterModelDescription s1 = Resources.Load<CharacterModelDescription>("Descriptions/CharacterModelSets/MediumEnemySets");
        Animator animator = _mediumEnemy.transform.Find(s1.RelativePathDefines.AnimatorRPath).GetComponent<Animator>();
        SkinnedMeshRenderer head = _mediumEnemy.transform.Find(s1.RelativePathDefines.HeadRPath).GetComponent<SkinnedMeshRenderer>();
        SkinnedMeshRenderer body = _mediumEnemy.transform.Find(s1.RelativePathDefines.BodyRPath).GetComponent<SkinnedMeshRenderer>();

        // Same approach as the small-enemy swap, but with three sets chosen by switchMedium.
        if (switchMedium == 0)
        {
            PartsDetail p1 = s1.GetPartsDetailByName("RedLight");
            animator.runtimeAnimatorController = p1.AnimatorController;
            head.sharedMesh = p1.HeadMeshMaterial.Mesh;
            head.material = new Material(p1.HeadMeshMaterial.Material);
            body.sharedMesh = p1.BodyMeshMaterial.Mesh;
            body.material = new Material(p1.BodyMeshMaterial.Material);
        }
        else if (switchMedium == 1)
        {
            PartsDetail p1 = s1.GetPartsDetailByName("Marlos");
            animator.runtimeAnimatorController = p1.AnimatorController;
            head.sharedMesh = p1.HeadMeshMaterial.Mesh;
            head.material = new Material(p1.HeadMeshMaterial.Material);
            body.sharedMesh = p1.BodyMeshMaterial.Mesh;
            body.material = new Material(p1.BodyMeshMaterial.Material);
        }
        else
        {
            PartsDetail p1 = s1.GetPartsDetailByName("Regular");
            animator.runtimeAnimatorController = p1.AnimatorController;
            head.sharedMesh = p1.HeadMeshMaterial.Mesh;
            head.material = new Material(p1.HeadMeshMaterial.Material);
            body.sharedMesh = p1.BodyMeshMaterial.Mesh;
            body.material = new Material(p1.BodyMeshMaterial.Material);
        }

        animator.enabled = false;

        this.SetDelayCall(0f, () =>
        {
            animator.enabled = true;
        });

        // Increments and wraps the index: 0 becomes 1, 1 becomes 2, and 2 becomes 3, which resets
        // to 0. The sequence is therefore RedLight, Marlos, Regular, then RedLight again.
        switchMedium++;
        switchMedium = switchMedium > 2 ? 0 : switchMedium;
    }

    /// <summary>
    /// Switch model set of large enemy
    /// </summary>
    private void TestSwitchLargeSet()
    {
        CharacterModelDescription s1 = Resources.Load<CharacterModelDescription>("Descriptions/CharacterModelSets/LargeEnemySets");
        Animator animator = _bigEnemy.transform.Find(s1.RelativePathDefines.AnimatorRPath).GetComponent<Animator>();
        SkinnedMeshRenderer head = _bigEnemy.transform.Find(s1.RelativePathDefines.HeadRPath).GetComponent<SkinnedMeshRenderer>();
        SkinnedMeshRenderer body = _bigEnemy.transform.Find(s1.RelativePathDefines.BodyRPath).GetComponent<SkinnedMeshRenderer>();

        // Same two-set toggle as the small-enemy swap, but using the LargeEnemySets description
        // and _bigEnemy.
        if (!switchLarge)
        {
            PartsDetail p1 = s1.GetPartsDetailByName("RedLight");
            animator.runtimeAnimatorController = p1.AnimatorController;
            head.sharedMesh = p1.HeadMeshMaterial.Mesh;
            head.material = new Material(p1.HeadMeshMaterial.Material);
            body.sharedMesh = p1.BodyMeshMaterial.Mesh;
            body.material = new Material(p1.BodyMeshMaterial.Material);
        }
        else
        {
            PartsDetail p1 = s1.GetPartsDetailByName("Regular");
            animator.runtimeAnimatorController = p1.AnimatorController;
            head.sharedMesh = p1.HeadMeshMaterial.Mesh;
            head.material = new Material(p1.HeadMeshMaterial.Material);
            body.sharedMesh = p1.BodyMeshMaterial.Mesh;
            body.material = new Material(p1.BodyMeshMaterial.Material);
        }

        animator.enabled = false;

        this.SetDelayCall(0f, () =>
        {
            animator.enabled = true;
        });

        switchLarge = !switchLarge;
    }

    /// <summary>
    /// Execute timed input attack for small, medium and big enemy.
    /// </summary>
    private void DoTimedInputAttack(EnemyCtrlPhase4 enemy)
    {
        // A dead enemy is ignored entirely, so the A slot and the special-attack enemy stay
        // unchanged.
        if (enemy.IsDead)
        {
            return;
        }

        // The enemy becomes both the enemy in A and the current target. If another enemy held A,
        // that enemy is sent back to B first. If this enemy already holds A, neither value is set
        // again.
        if (PrototypePhase4Manager.Instance.CurrentEnemyInA == null)
        {
            PrototypePhase4Manager.Instance.SetCurrentEnemyInA(enemy);
            PrototypePhase4Manager.Instance.SetCurrentTargetEnemy(enemy);
        }
        else if (PrototypePhase4Manager.Instance.CurrentEnemyInA != enemy)
        {
            PrototypePhase4Manager.Instance.CurrentEnemyInA.BackToB();
            PrototypePhase4Manager.Instance.SetCurrentEnemyInA(enemy);
            PrototypePhase4Manager.Instance.SetCurrentTargetEnemy(enemy);
        }

        // The special-attack enemy is set on every call, including when the enemy was already in
        // A, and it is set before TimedInputAttack runs.
        PrototypePhase4Manager.Instance.SetSpecialAttackEnemy(enemy);
        enemy.TimedInputAttack();
    }

    /// <summary>
    /// Execute regular attack for small, medium and big enemy.
    /// </summary>
    private void DoRegularAttack(EnemyCtrlPhase4 enemy)
    {
        if (enemy.IsDead)
        {
            return;
        }

        // Uses the same A-slot rule as the timed input attack, but does not set a target enemy.
        if (PrototypePhase4Manager.Instance.CurrentEnemyInA == null)
        {
            PrototypePhase4Manager.Instance.SetCurrentEnemyInA(enemy);
        }
        else if (PrototypePhase4Manager.Instance.CurrentEnemyInA != enemy)
        {
            PrototypePhase4Manager.Instance.CurrentEnemyInA.BackToB();
            PrototypePhase4Manager.Instance.SetCurrentEnemyInA(enemy);
        }

        enemy.RegularWindUp();
    }

    /// <summary>
    /// Execute special attack for enemy.
    /// </summary>
    private void DoSpecialAttack(EnemyCtrlPhase4 enemy)
    {
        // Unlike the other attack helpers, this never puts the enemy into A. It only sends a
        // different enemy already in A back to B, then marks this enemy as the special-attack
        // enemy before its windup.
        if (enemy.IsDead)
        {
            return;
        }

        if (PrototypePhase4Manager.Instance.CurrentEnemyInA != null && PrototypePhase4Manager.Instance.CurrentEnemyInA != enemy)
        {
            PrototypePhase4Manager.Instance.CurrentEnemyInA.BackToB();
            Debug.Log(enemy + " BackToB");
        }

        PrototypePhase4Manager.Instance.SetSpecialAttackEnemy(enemy);
        enemy.SpecialAttackWindup();
    }

    /// <summary>
    /// Make a new goodie
    /// </summary>
    private void DoGoodieBag()
    {
        // Takes a goodie bag from the object pool, places it at the D_1 locator, initialises it
        // and sends it toward the player.
        var goodieStartPos = LocatorManager.Get().GetLocator(eLocatorType.D_1);
        GameObject newObject = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.GOODIE_BAG, false);
        newObject.transform.position = goodieStartPos.position;

        GoodieBagCtrl ctrl = newObject.GetComponent<GoodieBagCtrl>();
        ctrl.Initial();
        ctrl.FlyToPim();
    }

    /// <summary>
    /// Make a new projectile attack
    /// </summary>
    private void DoProjectileAttack()
    {
        // The static event is raised only when an enemy is in A; the null check skips the call
        // when no handlers are subscribed, which would otherwise throw. The projectile below is
        // launched either way.
        if (PrototypePhase4Manager.Instance.CurrentEnemyInA != null && PrototypePhase4Manager.ThrowProjectileAttackEvent != null)
        {
            PrototypePhase4Manager.ThrowProjectileAttackEvent();
        }

        var startPos = LocatorManager.Get().GetLocator(eLocatorType.D_1);
        GameObject newProjectile = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.CORE_COMBAT_PROJECTILE, false);
        newProjectile.transform.position = startPos.position;

        CoreCombatBombCtrl ctrl = newProjectile.GetComponent<CoreCombatBombCtrl>();
        ctrl.Initial();
        // The callbacks must be attached before FlyToPim. On start the bomb is registered with the
        // manager, and on reaching its goal it is unregistered.
        ctrl.IsAbleToReactCallback = () => { PlayerCtrlPhase4.Instance.IsAbleToDodgeProjectile = true; };
        ctrl.ProjectileStartCallback = () => { PrototypePhase4Manager.Instance.RegisterThrowingBomb(ctrl); };
        ctrl.ProjectileGoalCallback = () => {
            PrototypePhase4Manager.Instance.UnRegisterThrowingBomb(ctrl);
            UIExecution.Instance.EnableDragExecuBtn();

            // The dodge flag is cleared only once the registered bomb count reaches zero, so with
            // two bombs in flight the first arrival leaves it set.
            if (PrototypePhase4Manager.Instance.GetThrowingBombCounts() == 0)
            {
                PlayerCtrlPhase4.Instance.IsAbleToDodgeProjectile = false;
            }

            // The hit lands only when the player is in none of the PimParryA, PimParryB or
            // PimDodgeProjectile states. It applies the brick get-hit, deals BrickAtkDamage and,
            // if an enemy is in A, turns off that enemy's push counter.
            if (!PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.PimParryA>() && !PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.PimParryB>() && !PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.PimDodgeProjectile>())
            {
                PlayerCtrlPhase4.Instance.GetHit(null, ePimmGetHitType.BRICK_GET_HIT);
                PlayerCtrlPhase4.Instance.PimmHPCtrl.ReduceHP(HamsterdamParameter.Instance.UsingParam.BrickAtkDamage, 0f);
                var phase4Mgr = PrototypePhase4Manager.Instance;
                if (phase4Mgr.CurrentEnemyInA != null)
                {
                    phase4Mgr.CurrentEnemyInA.IsAbleToPushCounterInA = false;
                }
            }
        };
        ctrl.FlyToPim();
    }

    /// <summary>
    /// Execute execution action on enemy.
    /// </summary>
    private void DoExecution(EnemyCtrlPhase4 enemy)
    {
        // Dead enemies are skipped. For a live enemy, CanExecution is set to true before Execution
        // is called.
        if (enemy.IsDead)
        {
            return;
        }

        PrototypePhase4Manager.Instance.CanExecution = true;
        PlayerCtrlPhase4.Instance.Execution(enemy, null);
    }

    /// <summary>
    /// Rotate the locators of the three enemies.
    /// </summary>
    private void SwitchEnemyOrder()
    {
        // Every parent and OriginTransform is read before any of them is changed; assigning in
        // place would otherwise read values that were already rotated.
        Transform bSmall      = _smallEnemy.transform.parent;
        Transform bMedium     = _mediumEnemy.transform.parent;
        Transform bLarge      = _bigEnemy.transform.parent;
        Transform originSmall = _smallEnemy.OriginTransform;
        Transform originMedium= _mediumEnemy.OriginTransform;
        Transform originLarge = _bigEnemy.OriginTransform;

        // Small moves to medium's old slot, medium to large's, and large to small's. Three Tab
        // presses return every enemy to its starting slot.
        _smallEnemy.transform.parent = bMedium;
        _smallEnemy.OriginTransform  = originMedium;
        // Zeroing local position and rotation snaps the enemy onto its new parent instead of
        // keeping its offset from the old one.
        _smallEnemy.transform.localPosition = Vector3.zero;
        _smallEnemy.transform.localRotation = Quaternion.identity;

        _mediumEnemy.transform.parent = bLarge;
        _mediumEnemy.OriginTransform  = originLarge;
        _mediumEnemy.transform.localPosition = Vector3.zero;
        _mediumEnemy.transform.localRotation = Quaternion.identity;

        _bigEnemy.transform.parent = bSmall;
        _bigEnemy.OriginTransform  = originSmall;
        _bigEnemy.transform.localPosition = Vector3.zero;
        _bigEnemy.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Asign enemy when the 3 enemys created (setup to initial reference)
    /// </summary>
    void EnemyCreatedComplete()
    {
        //get reference that enemy
        for (int i = 0; i < PrototypePhase4Manager.Instance.LstEnemySet.Count; i++)
        {
            // Enemy types other than SMALL, MEDIUM and LARGE are ignored. If the list holds two
            // enemies of the same type, the later one wins, and a type missing from the list
            // leaves its field unchanged.
            switch (PrototypePhase4Manager.Instance.LstEnemySet[i].EnemyType)
            {
                case eEnemyType.SMALL:
                    _smallEnemy = PrototypePhase4Manager.Instance.LstEnemySet[i];
                    break;

                case eEnemyType.MEDIUM:
                    _mediumEnemy = PrototypePhase4Manager.Instance.LstEnemySet[i];
                    break;

                case eEnemyType.LARGE:
                    _bigEnemy = PrototypePhase4Manager.Instance.LstEnemySet[i];
                    break;
            }
        }
    }


    /// <summary>
    /// Execute small medium and big regular attack,  but for trigering the multi hit attack slow motion.
    /// </summary>
    private void DoOrderedRegularAttacks()
    {
        // The attack order is small, medium, big, spaced by GapDuration from the first entry in
        // AttackSets. The manager's throw counters are reset to 0 of 3 before any windup.
        EnemyCtrlPhase4[] targetEnemies = { _smallEnemy, _mediumEnemy, _bigEnemy };
        int totalEnemies = targetEnemies.Length;
        float gapSecond = HamsterdamParameter.Instance.UsingParam.EnemyMultiAttacks.AttackSets[0].GapDuration;
        PrototypePhase4Manager.Instance.AccuThrowEnemy = 0;
        PrototypePhase4Manager.Instance.TotalThrowEnemy = totalEnemies;
        int currentIdx = 0;

        // Each call winds up the next enemy. Calls after the third return at the guard. The third
        // windup replaces any current slow motion with the custom SlowdownParameters values.
        System.Action callback = () =>
        {
            if (currentIdx >= totalEnemies)
            {
                return;
            }

            targetEnemies[currentIdx].RegularWindUp();
            currentIdx++;

            if (currentIdx >= totalEnemies)
            {
                PrototypePhase4Manager.Instance.DisableSlowMotion(this);
                SlowdownParamsOfMultiAttack slowMotionParams = HamsterdamParameter.Instance.UsingParam.SlowdownParameters;
                PrototypePhase4Manager.Instance.EnableCustomSlowMotion(this, slowMotionParams.TimeScale, slowMotionParams.Duration, slowMotionParams.StartDelay);
            }
        };

        // The first windup happens immediately. For three enemies, SetDelayCall then receives
        // gapSecond, the callback and 2, one for each windup still needed.
        callback();

        // Returns early when the array holds a single enemy, since nothing would be left to
        // schedule.
        if (totalEnemies - 1 == 0)
        {
            return;
        }

        this.SetDelayCall(gapSecond, callback, totalEnemies - 1);
    }

    /// <summary>
    /// Do and test the push and counter pattern
    /// </summary>
    private void OpenPushAndCounterIAPattern()
    {
        // Does nothing when no enemy is in A. Otherwise that enemy opens its TIA pattern; both the
        // V key and the "Thunder" gesture arrive here.
        EnemyCtrlPhase4 enemy = PrototypePhase4Manager.Instance.CurrentEnemyInA;
        
        if (enemy == null)
        {
            return;
        }
        
        enemy.OpenTIAPattern();
    }

    /// <summary>
    /// Do and test the new time tap pattern
    /// </summary>
    private void OpenNewTimeTapPattern()
    {
        // Refuses to open while its own widget is still held or while UIIAPatterns reports any
        // pattern already running.
        if (_currentRunningIAWidget != null)
        {
            return;
        }

        if (UIIAPatterns.Get().HasPatternRunning())
        {
            return;
        }

        string widgetTitle = "RailroadOrientation_TimedTapPattern_WIP";

        // The widget is added to the screen-space canvas and initialised before its events are
        // attached, and StartRunning is called only after all handlers are in place.
        BaseIAWidget widget = UIIAPatterns.Get().AddPattern(widgetTitle, HamsterdamUGUIManager.Get().ScreenSpaceCanvas);
        widget.Initial();

        // Destroys the widget's GameObject and releases the field, which allows a new pattern to
        // be opened.
        System.Action DestroyCallback = () => 
        {
            GameObject.Destroy(widget.gameObject);
            _currentRunningIAWidget = null;
        };

        widget.OnSuccessfulEvents += () =>
        {
            // The handler first clears all three event lists, so neither outcome can fire again.
            // It then restores the effects, enemy meshes and goodie bags, and destroys the widget
            // after a 0.2 second delay.
            widget.OnFailEvents = null;
            widget.OnSuccessfulEvents = null;
            widget.OnProgressSuccessfulEvents = null;

            AnimeLineEffect.Get().DeactivateEffect();
            PrototypePhase4Manager.Instance.ShowAllEnemyMesh(null);
            PrototypePhase4Manager.Instance.ShowAllGoodieBags();
            HamsterdamUGUIManager.Get().DisableTIAInputEffects();
            widget.SetDelayCall(0.2f, DestroyCallback);

            FMODAudioManager.Get().SetParameterOnMainCoreFightMusic("SpecialTIA", 0f);
        };

        widget.OnFailEvents += () =>
        {
            // On failure the attack queue is also cleaned, and the widget is destroyed immediately
            // instead of after a delay.
            widget.OnFailEvents = null;
            widget.OnSuccessfulEvents = null;
            widget.OnProgressSuccessfulEvents = null;

            Debug.Log(widget.name + " Failed");
            TimedInputAttackManager.Get().CleanQueueAttackType();
            AnimeLineEffect.Get().DeactivateEffect();
            PrototypePhase4Manager.Instance.ShowAllEnemyMesh(null);
            PrototypePhase4Manager.Instance.ShowAllGoodieBags();
            HamsterdamUGUIManager.Get().DisableTIAInputEffects();
            DestroyCallback();

            FMODAudioManager.Get().SetParameterOnMainCoreFightMusic("SpecialTIA", 0f);
        };

        // The progress and start handlers are empty.
        widget.OnProgressSuccessfulEvents += (BaseIAWidget progressWidget) =>
        {
        };

        widget.OnStartRunningEvents += (BaseIAWidget progressWidget) =>
        {
        };

        widget.StartRunning();
        // The field is set only after StartRunning, and the "SpecialTIA" music parameter goes to 1
        // here. Both outcomes set it back to 0.
        _currentRunningIAWidget = widget;

        FMODAudioManager.Get().SetParameterOnMainCoreFightMusic("SpecialTIA", 1f);
    }

    /// <summary>
    /// Recognize the thunder gesture
    /// </summary>
    void OnGestureRecognition(GestureRecognizer.Result r)
    {
        // Any result whose name CompareTo does not report as equal to "Thunder" is ignored.
        if (0 != r.Name.CompareTo("Thunder"))
        {
            return;
        }

        OpenPushAndCounterIAPattern();
    }
}
