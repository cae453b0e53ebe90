/*
 * Runs the phase-4 combat scene as a singleton. It fills the three B slots from a queue of enemy
 * IDs and refills a slot from the crowd or the projectile thrower when its enemy leaves. It also
 * decides what happens when no fighter remains. Other code reaches it through static Action events
 * and the shared Instance, which Awake sets only outside the map scenes. It tracks in-flight
 * projectiles and goodie bags in a register list and reference-counts slow-motion requests, so
 * time scale returns to 1 only when the last request ends. It also keeps the per-stage counters
 * and flags that GetChallengeCheckBool reads at stage end to award challenges and stars.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using DG.Tweening;
using Ellerel.Manager;
using Ellerel.Utility.CustomStructure;
using Manager.State;
using Character.State.Pim;
using LitJson;

public class PrototypePhase4Manager : MonoBehaviour
{
	//event
	public static Action EnemyCreatedEvent;
	/// <summary>
	/// Raised with the new controller by SpawnNextEnemyByID, CreateRunnerBoss and CreateRunnerEnemy
	/// once that enemy is set up; EnemyCreatedEvent, by contrast, is raised once per CreateEnemySet
	/// after the whole set exists.
	/// </summary>
	public static Action<EnemyCtrlPhase4> EnemySpawnCompleteEvent;
	public static Action StageStartEvent;
	public static Action ExecutionResouceFullEvent;
	public static Action CallNextOuterEnemyAttackEvent;
	public static Action StopWaitingNextEnemyAttackEvent;
	public static Action<bool> StrategyLogicLockChangedEvent;
	public static Action StopMultiWindupEvent;
	public static Action<int> AddComboEvent;
	public static Action ResetComboEvent;
	public static Action GameEndEvent;
	public static Action FailOnTimeInputAttackEvent;
	public static Action PimGetDrunkStatusEvent;
	public static Action PimRemoveDrunkStatusEvent;
	public static Action ThrowProjectileAttackEvent;

	//EnemyManager
	public static PrototypePhase4Manager Instance;

	/// <summary>
	/// Count of enemies placed into fighting slots; StartSpawningEnemy and CreateEnemySet reset it
	/// to 0, and each spawn or join into a slot adds one.
	/// </summary>
	public int EnemyCount = 3; //Enemy
	public Transform AttackPositionA;
	/// <summary>
	/// Fighter slots indexed 0, 1, 2 for locators B_1, B_2, B_3; a replacement enemy takes the
	/// departing enemy's Idx slot.
	/// </summary>
	public EnemyCtrlPhase4[] arrEnemy;
	/// <summary>
	/// Enemies currently counted as fighters; CheckBackendEnemy uses its Count to decide whether
	/// the projectile thrower may join (under 3) and whether the stage is over (0).
	/// </summary>
	[NonSerialized] public List<EnemyCtrlPhase4> LstEnemySet = new List<EnemyCtrlPhase4>();

	private EnemyCtrlPhase4 speciakAttackEnemy;
	/// <summary>
	/// The enemy occupying attack position A; DoProjectileAttack branches on whether it is null.
	/// </summary>
	private EnemyCtrlPhase4 currentEnemyInA;
	/// <summary>
	/// May reference the same object as currentEnemyInA, in which case ClearCurrentEnemyInA clears
	/// both.
	/// </summary>
	private EnemyCtrlPhase4 currentTargetEnemy;

	/// <summary>
	/// These three lists are created in Awake, so they are null until Awake has run and stay null
	/// in the map scenes where Awake returns early.
	/// </summary>
	private List<EnemyCtrlPhase4> currentWindUpInBEnemies;
	private List<EnemyCtrlPhase4> multiAtkWaitingEnemies;
	private List<EnemyCtrlPhase4> parryEnemyList;

	[NonSerialized] public bool DontCallNextEnemyAttackNow = false;

	private bool _delayAttackFromBafterTIA = false;
	public bool EnemyBackToBWhenFailOnTIA = false;
	public bool IsGameEnd;
	/// <summary>
	/// CreateEnemySet indexes this with its idx argument and records the index in NowEnemySetIdx.
	/// </summary>
	public EnemySet[] EnemyGroup;
	public EnemySet[] TutorialEnemyGroup;
	public TutorialEnemyMap[] Map_TutorialEnemy;
	public int NowEnemySetIdx;

	[SerializeField]
	GameObject _brickDetector;

	public bool CanExecution;
	List<EnemyCtrlPhase4> _lstEnemyToExcu = new List<EnemyCtrlPhase4>();

	//SpecialAttackRecord;
	[NonSerialized] public List<EnemyCtrlPhase4> RegularEnemiesInRunner = new List<EnemyCtrlPhase4>();
	/// <summary>
	/// Stage statistics from here down are written by other code and read by GetChallengeCheckBool
	/// when the stage ends; the counters are compared against a numeric threshold, the booleans
	/// decide pass or fail directly.
	/// </summary>
	[NonSerialized] public int AllRegularInRunnerCount;
	[NonSerialized] public int PerfectAttackKillCounter;
	[NonSerialized] public int ChargeAttackCounter;
	[NonSerialized] public int ChargeAttackKillCounter;
	[NonSerialized] public int GoodieBagCounter;
	[NonSerialized] public float CompleteTime;
	[NonSerialized] public int KOsCount;
	[NonSerialized] public int KOKilledEnemyCount;
	[NonSerialized] public int KilledEnemyCount;
	[NonSerialized] public int HitEnemyCounter;
	[NonSerialized] public int PerfectTimeHitEnemyCounter;
	[NonSerialized] public int NumberOfPushAndCounters;
	[NonSerialized] public int NumberOfPerfectTIACounter;
	[NonSerialized] public int NumberOfTIACounter;
	[NonSerialized] public int NumberOfRegularBigHit;
	[NonSerialized] public int NumberOfPerfectBigHit;
	[NonSerialized] public int NumberOfChargesBigHit;
	[NonSerialized] public int NumberOfBreakBlocking;
	[NonSerialized] public int NumberOfDisarmEnemies;
	[NonSerialized] public bool KOKillJailer;
	[NonSerialized] public bool ChargeAtkKillJailer;
	[NonSerialized] public int KOsOnJailerLRGCount;
	[NonSerialized] public int PerfectBigHitOnJailerLRGCount;
	[NonSerialized] public bool KOEndFight;
	[NonSerialized] public bool BigHitEndFight;
	[NonSerialized] public int KOsOnSameEnemyCount;
	[NonSerialized] public int RegularBigHitOnSameEnemyCount;
	[NonSerialized] public int PerfectBigHitOnSameEnemyCount;
	[NonSerialized] public int ChargesBigHitOnSameEnemyCount;
	[NonSerialized] public int GetPoint;
	[SerializeField] private bool usingSpecialCounterOfEnemy;

	/// <summary>
	/// These flags start true and GetChallengeCheckBool returns them as they stand, so the matching
	/// challenge passes unless other code sets the flag to false during the stage.
	/// </summary>
	[NonSerialized] public bool NeverGetHit = true;
	[NonSerialized] public bool NoMissGoodieBag = true;
	[NonSerialized] public bool NoMissTIA  = true;
	[NonSerialized] public bool NoMissAttack = true;
	[NonSerialized] public bool NeverGetStatusEffect = true;
	[NonSerialized] public bool NoJailerEscape = true;
	[NonSerialized] public bool NoMissHamster = true;
	[NonSerialized] public bool NoHamsterLeftBehindInBoss2 = true;
	[NonSerialized] public bool BreakAllWoodPlanks = true;
	
	//Enemy current throw enemy
	[NonSerialized] public List<GameObject> LstBackEnemy = new List<GameObject>();
	private int accuThrowEnemy;
	private int accuHitPimmEnemy;
	private int totalThrowEnemy;

	/// <summary>
	/// Queue of enemy IDs still to spawn; SpawnNextEnemyByID always reads and removes index 0, so
	/// the order here is the spawn order.
	/// </summary>
	[NonSerialized] public List<string> LstEnemyID = new List<string>();

	/// <summary>
	/// Distinct objects currently in flight (bricks and goodie bags); RegisterThrowingBomb keeps
	/// each at most once, so GetThrowingBombCounts is the number of distinct projectiles.
	/// </summary>
	private IList<object> _throwingBombRegisters;
	/// <summary>
	/// Objects currently requesting slow motion; DisableSlowMotion restores a time scale of 1 only
	/// once this list is empty.
	/// </summary>
	private IList<object> _slowMoRegisters;

	/// <summary>
	/// Only UIHPBarPrefab_NEW is instantiated in this class; the resulting bar follows the enemy's
	/// Head rig transform.
	/// </summary>
	public GameObject UIHPBarPrefab_NEW;
	public GameObject UIHPDamageLabel;
	public GameObject UIHPBarPrefab;

	/// <summary>
	/// Instantiated by CreateSeedExplosion and destroyed two seconds later by KillSeedExplosion.
	/// </summary>
	public GameObject SeedExplosionPrefab;

	/// <summary>
	/// Taken from this GameObject in Awake and exposed as StateMachine; CreateRunnerBoss checks it
	/// for RunnerBoss_Phase2.
	/// </summary>
	private CharacterStateMachine _stateMachine;

	public bool IsAutoAttack;

	/// <summary>
	/// Fixed key for the Timer registration, so the pending fail call can be found and cancelled by
	/// reference.
	/// </summary>
	private object _failOnTimeInputAttackObjId = new object();

	public EnemyCtrlPhase4 SpeciakAttackEnemy {
		get{return speciakAttackEnemy;}
	}

	public EnemyCtrlPhase4 CurrentEnemyInA {
		get { return currentEnemyInA; }
	}

	public EnemyCtrlPhase4 CurrentTargetEnemy{
		get{ return currentTargetEnemy;}
	}

	/// <summary>
	/// The list properties return the lists themselves, not copies, so callers can change their
	/// contents.
	/// </summary>
	public List<EnemyCtrlPhase4> CurrentWindUpInBEnemies {
		get { return currentWindUpInBEnemies; }
	}
	public List<EnemyCtrlPhase4> MultiAtkWaitingEnemies {
		get{ return multiAtkWaitingEnemies; }
	}

	public bool DelayAttackFromBafterTIA
	{
		get {
			return _delayAttackFromBafterTIA;
		}
		set {
			_delayAttackFromBafterTIA = value;
		}
	}

	public List<EnemyCtrlPhase4> LstEnemyToExcu
	{
		get {
			return _lstEnemyToExcu;
		}
		set {
			_lstEnemyToExcu = value;
		}
	}

	public bool UsingSpecialCounterOfEnemy {
		get {
			return usingSpecialCounterOfEnemy;
		}
	}

	/// <summary>
	/// In the three map scenes the component disables itself and returns before Instance or any
	/// list is set.
	/// </summary>
	void Awake()
	{
		if (Application.loadedLevelName == "ProgressionPrototype_MAP")
		{
			enabled = false;
			return;
		}

		if (Application.loadedLevelName == "NewWorldProgression")
		{
			enabled = false;
			return;
		}

		if (Application.loadedLevelName == "CoreMechanicPhase4_3DWorldMap")
		{
			enabled = false;
			return;
		}
   
		// Instance is assigned here and never cleared in this class, so the most recently awakened
		// manager is the one others see.
		Instance = this;
		IsGameEnd = false;

		// Falls back to the scene object named E_PostionA_locator only when the Inspector left
		// AttackPositionA empty; if neither exists it stays null.
		if(AttackPositionA == null)
		{
			GameObject attackA = GameObject.Find("E_PostionA_locator");
			if (attackA != null)
			{
				AttackPositionA = attackA.transform;
			}
		}

		_slowMoRegisters = new List<object>();
		_throwingBombRegisters = new List<object>();

		parryEnemyList = new List<EnemyCtrlPhase4>();
		currentWindUpInBEnemies = new List<EnemyCtrlPhase4>();
		multiAtkWaitingEnemies = new List<EnemyCtrlPhase4>();

		_stateMachine = GetComponent<CharacterStateMachine>();

		JsonData jd = new JsonData();

		// Setting ProgressPrototype here makes the no-fighters-left branch of CheckBackendEnemy
		// take the game-end path in this scene, unless an earlier branch there applies.
		if(Application.loadedLevelName == "NewTutorialScene"){
			SceneMenuMgr.Instance.ProgressPrototype = true;
		}

		// Before each scene change every active Animator is disabled.
		LoadSceneManager.DoBeforeGoToNextSceneEvent += (() => {
			FindObjectsOfType<Animator>().ForEach(animator => animator.enabled = false);
		});

		// Adds the generic click sound to every Button found at Awake time, skipping buttons that
		// carry their own UIClickSound; FindObjectsOfType returns only active objects, so buttons
		// inactive now or created later get no listener from here.
		Button[] buttons = FindObjectsOfType<Button>();
		foreach (var button in buttons)
		{
			if (button.GetComponent<UIClickSound>() != null)
			{
				continue;
			}
			
			button.onClick.AddListener(PlayGenericButtonClickFMODEvent);
		}
	}

	void Start()
	{
		// Caps the frame rate for the whole application, not only this scene.
		Application.targetFrameRate = 30;
	}

	void OnDestroy()
	{
		// RemoveListener on a button that never had this listener does nothing, so the
		// UIClickSound filter is not needed here.
		Button[] buttons = FindObjectsOfType<Button>();
		foreach (var button in buttons)
		{
			button.onClick.RemoveListener(PlayGenericButtonClickFMODEvent);
		}
	}

	void PlayGenericButtonClickFMODEvent()
	{
		// The event name is looked up on every click, so the current default description is always
		// used.
		string buttonEvent = FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.GeneralButtonClickEvent;

		FMODAudioManager.Get().PlayOneShot(buttonEvent);
	}
	
	public void StartSpawningEnemy()
	{
		// Does nothing in the progression, test, tutorial and other listed scenes; everywhere else
		// it rebuilds the ID queue for the current stage and fills the three B slots.
		if (Application.loadedLevelName.StartsWith("ProgressionPrototype"))
		{
			return;
		}
		
		if(Application.loadedLevelName == "CoreMechanicPhase4_testStage")
		{
			return;
		}

		if(Application.loadedLevelName == "NewTutorialScene")
		{
			return;
		}

        if (Application.loadedLevelName == "CoreMechanicPhase4_testAnimation"){
            return;
        }

		if (Application.loadedLevelName == "CoreMechanicPhase4_testTransition")
		{
			return;
		}
        if (Application.loadedLevelName == "CoreMechanicPhase4_testRunnerStage")
        {
            return;
        }
		
		UIRescueCitizens.Get().UpdateText();
		LstEnemyID.Clear();
		// Clear first discards any IDs left from an earlier call before the current stage's battle
		// IDs are queued.
		LstEnemyID.AddRange(EnemyDataMgr.Instance.GetBattleEnemyID(StageDataMgr.Instance.NowStageID));

		// Keeps only the first ID: with [a, b, c, d] the call RemoveRange(1, 3) leaves [a].
		if (HamsterdamParameter.Instance.UsingParam.OnlyOneEnemyInFighter)
		{
			LstEnemyID.RemoveRange(1, LstEnemyID.Count - 1);
		}

		// The total is taken after trimming, so the counter matches the number actually queued.
		UIEnemiesCount.Get().SetEnemiesTotalCount(LstEnemyID.Count); // Count Once
		UIEnemiesCount.Get().UpdateText();

		// Reset before the three spawns below, each adding one per B slot filled; if the queue
		// holds fewer than three IDs the remaining calls spawn nothing.
		EnemyCount = 0;

		// StageStartEvent fires before LstEnemySet is cleared and refilled, so subscribers still
		// see its previous contents.
		if (StageStartEvent != null)
		{
			StageStartEvent();
		}
		
		Instance.LstEnemySet.Clear();

		// Fills slots 0, 1 and 2 in order, consuming the first three queued IDs.
		SpawnNextEnemyByID(eLocatorType.B_1);
		SpawnNextEnemyByID(eLocatorType.B_2);
		SpawnNextEnemyByID(eLocatorType.B_3);
		
		// The crowd manager is initialised only after the three fighters exist.
		CrowdEnemyManager.Get().Initial();
	}

	/// <summary>
	/// Each event wrapper checks for subscribers first, because invoking a null Action throws.
	/// </summary>
	public void CallFailOnTimeInputAttack ()
	{
		if (FailOnTimeInputAttackEvent != null)
		{
			FailOnTimeInputAttackEvent();
		}
	}
	
	/// <summary>
	/// Raises the event immediately; any delay comes from callers that schedule this method with
	/// SetDelayCall.
	/// </summary>
	public void CallNextOuterEnemyAttack_Delay()
	{
		if (CallNextOuterEnemyAttackEvent != null)
		{
			CallNextOuterEnemyAttackEvent();
		}
	}


	public void StopWaitingNextEnemyAttack()
	{
		if (StopWaitingNextEnemyAttackEvent != null)
		{
			StopWaitingNextEnemyAttackEvent();
		}
	}

	public void StopMultiWindup ()
	{
		if (StopMultiWindupEvent != null)
		{
			StopMultiWindupEvent();
		}
	}

	public void CallGameEndEvent()
	{
		if (GameEndEvent != null)
		{
			GameEndEvent();
		}
	}

	public void PimGetDrunkStatus ()
	{
		if (PimGetDrunkStatusEvent != null)
		{
			PimGetDrunkStatusEvent();
		}
	}

	public void PimRemoveDrunkStatus()
	{
		if (PimRemoveDrunkStatusEvent != null)
		{
			PimRemoveDrunkStatusEvent();
		}
	}

    public void OpenAutoAttack() {
    }

    public void CloseAutoAttack() {
    }

	[SerializeField]
    StateNameDescription _stateNameDescription;

	/// <summary>
	/// Returns string.Empty when no StateNameDescription is assigned in the Inspector, otherwise
	/// whatever its GetFullType returns for the name.
	/// </summary>
	public string GetStateFullTypeByName (string stateName)
	{
		if (_stateNameDescription == null)
		{
			return string.Empty;
		}

		return _stateNameDescription.GetFullType(stateName);
	}

	/// <summary>
	/// Builds a fixed set from EnemyGroup[idx] instead of the ID queue: every slot is emptied, each
	/// prefab is placed at its location, given a type-based ID and setup, and put into arrEnemy at
	/// the same index. enemiesLoc must not hold more entries than arrEnemy has slots. Enemies
	/// previously in the slots are dropped from arrEnemy and LstEnemySet but not destroyed here.
	/// </summary>
	public void CreateEnemySet(int idx)
	{
		EnemySet enemySet = EnemyGroup[idx];
		NowEnemySetIdx = idx;
		LstEnemySet.Clear();
		EnemyCount = 0;
		
		for (int j = 0; j < arrEnemy.Length; j++)
		{
			arrEnemy[j] = null;
		}
		
		for (int i = 0; i < enemySet.enemiesLoc.Length; i++)
		{
			GameObject newEnemy = Instantiate(enemySet.enemiesLoc[i].EnemyPrefab) as GameObject;
			newEnemy.transform.parent = enemySet.enemiesLoc[i].location;
			newEnemy.transform.localPosition = Vector3.zero;
			newEnemy.transform.localRotation = Quaternion.Euler(Vector3.zero);
			newEnemy.transform.localScale = new Vector3(1, 1, 1);

			EnemyCtrlPhase4 enemyCtrl = newEnemy.GetComponent<EnemyCtrlPhase4>();
			// SMALL, MEDIUM and LARGE get a fixed ID, level 5 and the MARLO costume, LARGE also
			// armor stage 2; MOKUJIN gets only an ID; any other type keeps the prefab's values.
			if (enemyCtrl.EnemyType == eEnemyType.SMALL)
			{
				enemyCtrl.EnemyID = "Lvl2_Sml";
				enemyCtrl.CurrentLevel = 5;
				enemyCtrl.SetCostume(eCostumeType.MARLO);
			}
			if (enemyCtrl.EnemyType == eEnemyType.MEDIUM)
			{
				enemyCtrl.EnemyID = "Lvl2_Med";
				enemyCtrl.CurrentLevel = 5;
				enemyCtrl.SetCostume(eCostumeType.MARLO);
			}
			if (enemyCtrl.EnemyType == eEnemyType.LARGE)
			{
				enemyCtrl.EnemyID = "Lvl2_Lrg";
				enemyCtrl.CurrentLevel = 5;
				enemyCtrl.SetCostume(eCostumeType.MARLO);
				enemyCtrl.GetCostumeCtrl().SetArmorStage(2);
			}
			if (enemyCtrl.EnemyType == eEnemyType.MOKUJIN)
			{
				enemyCtrl.EnemyID = "Tut_OnlyAttack_MKJ";
			}
			
			// InitEnemy runs after the ID is set, then ArmedState is forced to 0 before special
			// equipments are checked, so the check sees the unarmed state.
			enemyCtrl.InitEnemy();

			enemyCtrl.ArmedState = 0;
			enemyCtrl.CheckSpecialEquipments();
			
			enemyCtrl.SetSelfFogColor(StageDataMgr.Instance.GetFarEnemyColor_PosB());
			enemyCtrl.TweenSelfFog_B(0f);
			
			arrEnemy[i] = enemyCtrl;
			EnemyCount++;
			
			LstEnemySet.Add(enemyCtrl);

			// Debug HP bar: parented to the life meter UI, moved to first sibling so later UI
			// draws over it, and set to follow the enemy's Head rig transform.
			if(SceneMenuMgr.Instance.testEnemyHPBar)
			{
				GameObject hpBar = Instantiate(UIHPBarPrefab_NEW) as GameObject;
				hpBar.transform.SetParent(UILifeMeter.Instance.gameObject.transform);
				hpBar.transform.localScale = new Vector3(1,1,1);
				hpBar.transform.SetAsFirstSibling();
			
				EnemyCtrlPhase4 ctrl = newEnemy.GetComponent<EnemyCtrlPhase4>();
				Transform headTransform =ctrl.RigDictionary.FindRigTransformByName("Head");
				hpBar.GetComponent<UGUIFollowObj>().SetFollowObj(headTransform.gameObject);
				ctrl.SetHPBarObj(hpBar);
			}

			// AfterSpawningCommand runs last, once the enemy is placed, initialised and
			// registered.
			enemyCtrl.MainCommands.AfterSpawningCommand();
		}	
		
		if(EnemyCreatedEvent != null)
		{
			EnemyCreatedEvent();
		}
	}

	/// <summary>
	/// Returns a new list on each call; enemies outside LstEnemySet, such as crowd enemies, are
	/// never returned.
	/// </summary>
	public IList<EnemyCtrlPhase4> GetOuterEnemies(){
		IList<EnemyCtrlPhase4> enemies = new List<EnemyCtrlPhase4>();
		for(int i = 0; i < LstEnemySet.Count; i++)
		{
			EnemyCtrlPhase4 enemy = LstEnemySet[i];
			// Only living enemies currently in the outer state count as outer enemies.
			if(enemy.IsDead){
				continue;
			}
			if(enemy.NowLocatorState != eEnemyLocatorStatePh4.Outer){
				continue;
			}
			enemies.Add(enemy);
		}

		return enemies;
	}

	public void ClearSpecialAttackEnemy()
	{
		speciakAttackEnemy = null;
	}

	public void SetSpecialAttackEnemy(EnemyCtrlPhase4 enemy)
	{
		speciakAttackEnemy = enemy;
	}

	public void ClearParryEnemyList()
	{
		parryEnemyList.Clear();
	}
	/// <summary>
	/// Adding an enemy already present is ignored, so the list never holds duplicates.
	/// </summary>
	public void AddParryEnemy(EnemyCtrlPhase4 enemy)
	{
		if (!IsInParryEnemyList(enemy))
		{
			parryEnemyList.Add(enemy);
		}
	}
	public bool IsInParryEnemyList(EnemyCtrlPhase4 enemy)
	{
		return parryEnemyList.Contains(enemy);
	}

	/// <summary>
	/// Pops from the front, the earliest added; returns null when the list is empty.
	/// </summary>
	public EnemyCtrlPhase4 GetFirstParryEnemyList()
	{
		if(parryEnemyList.Count == 0)
		{
			return null;
		}
		int index = 0;
		EnemyCtrlPhase4 res = parryEnemyList[index];
		parryEnemyList.Remove(res);
		return res;
		
	}
	/// <summary>
	/// Pops from the back. Remove deletes the first matching entry, but since AddParryEnemy keeps
	/// entries unique that entry is this last one.
	/// </summary>
	public EnemyCtrlPhase4 GetLastParryEnemyList()
	{
		if(parryEnemyList.Count == 0)
		{
			return null;
		}
		int index = parryEnemyList.Count - 1;
		EnemyCtrlPhase4 res = parryEnemyList[index];
		parryEnemyList.Remove(res);
		return res;
	}


	public void RemoveParryEnemy(EnemyCtrlPhase4 enemy)
	{
		parryEnemyList.Remove(enemy);
	}

	/// <summary>
	/// Also clears the target when it is the same enemy, so the target is not left pointing at an
	/// enemy that has left A.
	/// </summary>
	public void ClearCurrentEnemyInA()
	{
		if(currentTargetEnemy == currentEnemyInA)
		{
		    currentTargetEnemy = null;
		}
	    currentEnemyInA = null;
	}

	public void SetCurrentEnemyInA(EnemyCtrlPhase4 enemy)
	{
	    currentEnemyInA = enemy;
	}

	public void ClearCurrentTargetEnemy()
	{
	    currentTargetEnemy = null;
	}

	public void SetCurrentTargetEnemy(EnemyCtrlPhase4 enemy)
	{
	    currentTargetEnemy = enemy;
	}

	void Update()
	{
		if(!SceneMenuMgr.ENABLE_KEYBOARD_TEST_FUNCTION){
			return;
		}
	}

	public GameObject BrickDetector
	{
		get {
			return _brickDetector;
		}
	}

	/// <summary>
	/// Assembles the runner boss from the SMALL enemy prefab: scaled 5x with its meshes hidden, a
	/// hamster ball child with renderers off, and a Marlo model inside the ball whose Animator is
	/// handed to the ball's HamsterBallCollider. Type selection reads StateMachine through
	/// Instance, so Awake must have run.
	/// </summary>
	public void CreateRunnerBoss()
	{
		//**座標計算請注意順序l
		GameObject boss = HamsterdamParameter.Instance.UsingParam.GetEnemyPrefab(eEnemyType.SMALL);
		Transform locatorA = LocatorManager.Get().GetLocator(eLocatorType.PLAYER_LOCATOR);
		GameObject bossGo = Instantiate(boss) as GameObject;
		bossGo.transform.parent = locatorA;
		float runnerBossPedestalOffsetZ = -50;
		// localPosition is set after parenting, so the offset applies in the player locator's
		// space; with the player at local z 10 the boss sits at z -40.
		bossGo.transform.localPosition = PlayerCtrlPhase4.Instance.gameObject.transform.localPosition + new Vector3(0,0,runnerBossPedestalOffsetZ); 
		bossGo.transform.localRotation = Quaternion.Euler(Vector3.zero);
		bossGo.transform.localScale = new Vector3(5,5,5);
		bossGo.transform.Find("EnemyGraphics/Meshes").gameObject.SetActive(false);

		GameObject hamsterBall = Instantiate(HamsterdamParameter.Instance.UsingParam.HamsterBallPrefab) as GameObject;
		hamsterBall.transform.parent = bossGo.transform;
		hamsterBall.transform.localPosition = new Vector3(0,4,2);
		hamsterBall.transform.localScale = new Vector3(10,10,10);
		hamsterBall.GetComponent<MeshRenderer>().enabled = false;
		hamsterBall.transform.Find("RunnerHamsterBal_Inner").GetComponent<MeshRenderer>().enabled = false;
		HamsterBallCollider bossHitBox = hamsterBall.GetComponent<HamsterBallCollider>();

		GameObject marlo = Instantiate(HamsterdamParameter.Instance.UsingParam.MarloHamsterBallPrefab) as GameObject;
		marlo.transform.parent = hamsterBall.transform;
		marlo.transform.localPosition = new Vector3(0,-0.45f,0);
		marlo.transform.localScale = new Vector3(0.02f,0.02f,0.02f);
		bossHitBox.BossAnimator = marlo.GetComponent<Animator>();

		//- Data Init -
		EnemyCtrlPhase4 enemyCtrl = bossGo.GetComponent<EnemyCtrlPhase4>();
		string enemyID = "Lvl0_Sml";
		enemyCtrl.EnemyID = enemyID;
		// Level and, below, costume come from the data table entry for the fixed ID Lvl0_Sml;
		// collider button 1's capsule is then enlarged.
		enemyCtrl.CurrentLevel = EnemyDataMgr.Instance.dic_EnemyData[enemyID].SpawnedLevel;
		
		enemyCtrl.GetColliderButtons(1).gameObject.GetComponent<CapsuleCollider>().height = 5;
		enemyCtrl.GetColliderButtons(1).gameObject.GetComponent<CapsuleCollider>().radius = 5;
		
		//- Data Init -
		enemyCtrl.SetCostume(EnemyDataMgr.Instance.dic_EnemyData[enemyCtrl.EnemyID].CostumeType);	
		enemyCtrl.InitSpecialEnemyEquipmentsAndArmor();
		bossGo.tag = "EnemyNPC";

		bossGo.GetComponent<EnemyCtrlRunnerExt>().enabled = true;
		bossGo.GetComponent<EnemyCtrlRunnerExt>().RunnerEnemyType = eRunnerEnemyType.BOSS_HAMSTERBALL;

		// Defaults to BOSS_HAMSTERBALL and switches to BOSS_CAR only while the manager's state
		// machine is in RunnerBoss_Phase2.
		if (Instance.StateMachine.IsInState<RunnerBoss_Phase2>())
		{
			bossGo.GetComponent<EnemyCtrlRunnerExt>().RunnerEnemyType = eRunnerEnemyType.BOSS_CAR;
		}

		bossGo.GetComponentInChildren<PlayerRunnerBelowRaycast>().enabled = true;
		bossGo.name = "RunnerBoss";
		if(EnemySpawnCompleteEvent != null)
		{
			EnemySpawnCompleteEvent(enemyCtrl);
		}
	}

	/// <summary>
	/// Moves the main camera's grandparent 20 units along local -x on each call, so repeated calls
	/// add up.
	/// </summary>
	void RunnerBossCameraSetting(){
		GameObject camParent =  Camera.main.gameObject.transform.parent.transform.parent.gameObject;
		camParent.transform.localPosition += new Vector3(-20,0,0);
	}

	/// <summary>
	/// Spawns a runner enemy on the player locator: the REGULAR type uses the regular spawn
	/// distance and ID Lvl0_Sml, every other type the jailer distance and Lvl0_Golden_Sml. Its
	/// collider button 1 box is set to 5 by 5 by 5, a car object chosen by world ID is switched on,
	/// and the controller is returned after EnemySpawnCompleteEvent.
	/// </summary>
	public EnemyCtrlPhase4 CreateRunnerEnemy(eRunnerEnemyType type)
	{
		//**座標計算請注意順序l
		GameObject additionalBoss = HamsterdamParameter.Instance.UsingParam.AdditionalBossPrefab;
        Transform locatorA = LocatorManager.Get().GetLocator(eLocatorType.PLAYER_LOCATOR);
		GameObject bossGo = Instantiate(additionalBoss) as GameObject;
        float distance = type == eRunnerEnemyType.REGULAR ? HamsterdamParameter.Instance.UsingParam.RegularEnemy.SpawnDistance : HamsterdamParameter.Instance.UsingParam.Jailer.SpawnDistance;
		bossGo.transform.parent = locatorA;
        bossGo.transform.localPosition = PlayerCtrlPhase4.Instance.gameObject.transform.localPosition + new Vector3(0,0,distance);; 
		bossGo.transform.localRotation = Quaternion.Euler(Vector3.zero);
		bossGo.transform.localScale = new Vector3(1,1,1);
		
		//- Data Init -
		EnemyCtrlPhase4 enemyCtrl = bossGo.GetComponent<EnemyCtrlPhase4>();
		string enemyID = type == eRunnerEnemyType.REGULAR ? "Lvl0_Sml" : "Lvl0_Golden_Sml";
		enemyCtrl.EnemyID = enemyID;
		enemyCtrl.CurrentLevel = EnemyDataMgr.Instance.dic_EnemyData[enemyID].SpawnedLevel;
		enemyCtrl.GetColliderButtons (1).gameObject.GetComponent<BoxCollider>().size = new Vector3(5,5,5);
		
		//- Data Init -
		enemyCtrl.SetCostume(EnemyDataMgr.Instance.dic_EnemyData[enemyCtrl.EnemyID].CostumeType);	
		enemyCtrl.InitSpecialEnemyEquipmentsAndArmor();
        bossGo.tag = "EnemyNPC";

		bossGo.GetComponent<EnemyCtrlRunnerExt>().enabled = true;
		bossGo.GetComponent<EnemyCtrlRunnerExt>().RunnerEnemyType = type;

		bossGo.GetComponentInChildren<PlayerRunnerBelowRaycast>().enabled = true;
		string enemyCarTagName = string.Empty; 
        // World001, World002 and World003 select the small, medium and large car objects under the
        // enemy's AM.
        switch (StageDataMgr.Instance.GetWorldIDByStageString())
        {
            case "World001": enemyCarTagName = "EnemyCar_Sml"; break;
            case "World002": enemyCarTagName = "EnemyCar_Med"; break;
            case "World003": enemyCarTagName = "EnemyCar_Lrg"; break;
			default: break;			 
        }
		enemyCtrl.AM.gameObject.transform.Find(enemyCarTagName).gameObject.SetActive(true);

		if(EnemySpawnCompleteEvent != null)
		{
			EnemySpawnCompleteEvent(enemyCtrl);
		}

		return enemyCtrl;
	}

	/// <summary>
	/// Places a pooled goodie bag at position and counts it as in flight until it destroys itself
	/// or breaks; both callbacks unregister it, so GetThrowingBombCounts drops by one either way.
	/// The appear sound is started as a loop on each call.
	/// </summary>
	public GoodieBagV2Ctrl DoGoodieBagV2(Vector3 position)
	{		
		string goodieReadyEvent = FMODAudioManager.GetDefaultDesc().CoreCombatFMODParams.GoodieBagAppearEvent;
		FMODAudioManager.Get().PlayLoopSound(goodieReadyEvent);

		GameObject goodieBagGO = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.GOODIE_BAG_V2);

		goodieBagGO.transform.position = position;
		goodieBagGO.SetActive(true);

		GoodieBagV2Ctrl goodieBagV2Ctrl = goodieBagGO.GetComponent<GoodieBagV2Ctrl>();
		goodieBagV2Ctrl.Initial();

		Instance.RegisterThrowingBomb(goodieBagV2Ctrl);
		
		HamsterdamUGUIManager.Get().EnableTIASwipeEffect();

		// Callbacks are assigned, not added, so they replace whatever an earlier use of this
		// pooled object left behind.
		goodieBagV2Ctrl.GoodieBagV2DestroySelfEvent = () => {
			Instance.UnRegisterThrowingBomb(goodieBagV2Ctrl);
			if(	!UIIAPatterns.Get().HasPatternRunning() && FindObjectsOfType<GoodieBagV2Ctrl>().Length == 1 && !SceneMenuMgr.Instance.TestUseSwipeToCounter) {
			}
		};
		goodieBagV2Ctrl.GoodieBagV2BreakEvent = () => {
			Instance.UnRegisterThrowingBomb(goodieBagV2Ctrl);
			if(	!UIIAPatterns.Get().HasPatternRunning() && FindObjectsOfType<GoodieBagV2Ctrl>().Length == 1 && !SceneMenuMgr.Instance.TestUseSwipeToCounter) {
			}
		};

		return goodieBagV2Ctrl;
	}

	/// <summary>
	/// Scatters bags over distinct random locators: the eight GD_V2 locators are shuffled and the
	/// first goodieAmount are used, so an amount of 3 puts one bag on each of three different
	/// locators. The amount must not exceed the eight locators.
	/// </summary>
	public void DoGoodieBagV2()
	{		
		string goodieReadyEvent = FMODAudioManager.GetDefaultDesc().CoreCombatFMODParams.GoodieBagAppearEvent;
		FMODAudioManager.Get().PlayLoopSound(goodieReadyEvent);

		int goodieAmount = HamsterdamParameter.Instance.UsingParam.GoodieBagParameter.GetSpawnAmount();
		eLocatorType[] spawnLocatorArray = new eLocatorType[] {
			eLocatorType.GD_V2_A1,
			eLocatorType.GD_V2_A2,
			eLocatorType.GD_V2_A3,
			eLocatorType.GD_V2_A4,
			eLocatorType.GD_V2_A5,
			eLocatorType.GD_V2_A6,
			eLocatorType.GD_V2_A7,
			eLocatorType.GD_V2_A8
		};
		spawnLocatorArray.Shuffle();

		for(int i = 0 ; i < goodieAmount; i++){
			Transform input = LocatorManager.Get().GetLocator(spawnLocatorArray[i]);
			GameObject goodieBagGO = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.GOODIE_BAG_V2);

			goodieBagGO.transform.position = input.position;
			goodieBagGO.SetActive(true);

			GoodieBagV2Ctrl goodieBagV2Ctrl = goodieBagGO.GetComponent<GoodieBagV2Ctrl>();
			goodieBagV2Ctrl.Initial();

			Instance.RegisterThrowingBomb(goodieBagV2Ctrl);
			
			HamsterdamUGUIManager.Get().EnableTIASwipeEffect();

			goodieBagV2Ctrl.GoodieBagV2DestroySelfEvent = () => {
				Instance.UnRegisterThrowingBomb(goodieBagV2Ctrl);
				if(	!UIIAPatterns.Get().HasPatternRunning() && FindObjectsOfType<GoodieBagV2Ctrl>().Length == 1 && !SceneMenuMgr.Instance.TestUseSwipeToCounter) {
				}
			};
			goodieBagV2Ctrl.GoodieBagV2BreakEvent = () => {
				Instance.UnRegisterThrowingBomb(goodieBagV2Ctrl);
				if(	!UIIAPatterns.Get().HasPatternRunning() && FindObjectsOfType<GoodieBagV2Ctrl>().Length == 1 && !SceneMenuMgr.Instance.TestUseSwipeToCounter) {
				}
			};
		}
	}

    /// <summary>
    /// Sends a pooled bag of the older type from locator D_1 to the player. It counts as in flight
    /// from ProjectileStartCallback to ProjectileGoalCallback, and when the last in-flight object
    /// lands the player's projectile-dodge window is closed.
    /// </summary>
    public void DoGoodieBag()
    {
        Transform input = LocatorManager.Get().GetLocator(eLocatorType.D_1);
        GameObject goodieBagGO = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.GOODIE_BAG);

        goodieBagGO.transform.position = input.position;

        GoodieBagCtrl goodieBagCtrl = goodieBagGO.GetComponent<GoodieBagCtrl>();
        goodieBagCtrl.Initial();
        goodieBagCtrl.IsAbleToReactCallback = () => {
        };
        goodieBagCtrl.ProjectileStartCallback = () => {
			Instance.RegisterThrowingBomb(goodieBagCtrl);
        };
        goodieBagCtrl.ProjectileGoalCallback = () => {
			Instance.UnRegisterThrowingBomb(goodieBagCtrl);

			if(Instance.GetThrowingBombCounts() == 0) {
				PlayerCtrlPhase4.Instance.IsAbleToDodgeProjectile = false;
			}
        };

        goodieBagCtrl.FlyToPim();
    }

	/// <summary>
	/// Throws a pooled brick from D_1 at the player. The dodge window opens when the brick becomes
	/// reactable and closes once nothing is in flight. Unless the player is in PimParryA, PimParryB
	/// or PimDodgeProjectile on landing, the player takes a brick hit and BrickAtkDamage. With
	/// nobody in A the next outer attack is then scheduled one second later; otherwise the enemy in
	/// A loses its push-counter window and winds up again.
	/// </summary>
	public void DoProjectileAttack()
	{
		Transform input = LocatorManager.Get().GetLocator(eLocatorType.D_1);
		GameObject projGO = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.CORE_COMBAT_PROJECTILE);
		
		projGO.transform.position = input.position;
		
		CoreCombatBombCtrl brickCtrl = projGO.GetComponent<CoreCombatBombCtrl>();
		brickCtrl.Initial();
		brickCtrl.IsAbleToReactCallback = () => {
			PlayerCtrlPhase4.Instance.IsAbleToDodgeProjectile = true;
		};
		brickCtrl.ProjectileStartCallback = () => {
			Instance.RegisterThrowingBomb(brickCtrl);
		};
		brickCtrl.ProjectileGoalCallback = () => {
			Instance.UnRegisterThrowingBomb(brickCtrl);

			// The drag execution button is re-enabled on every landing, whether or not the player
			// was hit.
			UIExecution.Instance.EnableDragExecuBtn();
			
			if(Instance.GetThrowingBombCounts() == 0) {
				PlayerCtrlPhase4.Instance.IsAbleToDodgeProjectile = false;
			}
			
			if(!PlayerCtrlPhase4.Instance.IsInState<PimParryA>() && !PlayerCtrlPhase4.Instance.IsInState<PimParryB>() && !PlayerCtrlPhase4.Instance.IsInState<PimDodgeProjectile>()) {
				PlayerCtrlPhase4.Instance.GetHit(null, ePimmGetHitType.BRICK_GET_HIT);
				PlayerCtrlPhase4.Instance.PimmHPCtrl.ReduceHP(HamsterdamParameter.Instance.UsingParam.BrickAtkDamage, 0f);
				
				PrototypePhase4Manager instance = PrototypePhase4Manager.Instance;
				if (instance.CurrentEnemyInA == null)
				{
					instance.StopWaitingNextEnemyAttack();
					HamsterdamExtensions.SetDelayCall(this, 1.0f, instance.CallNextOuterEnemyAttack_Delay);
				}
				else
				{
					instance.CurrentEnemyInA.IsAbleToPushCounterInA = false;
					instance.CurrentEnemyInA.RegularWindUp();
				}
			}
		};
		
		brickCtrl.FlyToPim();
	}

	/// <summary>
	/// Places a LARGE enemy with ID Lvl0_Lrg at D_1 as the projectile thrower. It is untagged and
	/// not in LstEnemySet, so it is not a fighter until ProjectileEnemyJoinFight tags it EnemyNPC
	/// and moves it into a slot.
	/// </summary>
	public void CreateProjectileEnemy()
	{
		
		GameObject enemyPrefab = HamsterdamParameter.Instance.UsingParam.GetEnemyPrefab(eEnemyType.LARGE);
        Transform bPosLoc = LocatorManager.Get().GetLocator(eLocatorType.D_1);
        GameObject goGo = Instantiate(enemyPrefab) as GameObject;
        goGo.transform.parent = bPosLoc;
        goGo.transform.localPosition = Vector3.zero;
        goGo.transform.localRotation = Quaternion.Euler(Vector3.zero);
        goGo.transform.localScale = new Vector3(1, 1, 1);
		
        EnemyCtrlPhase4 enemyCtrl = goGo.GetComponent<EnemyCtrlPhase4>();
        enemyCtrl.EnemyID = "Lvl0_Lrg";
        enemyCtrl.CurrentLevel = EnemyDataMgr.Instance.dic_EnemyData["Lvl0_Lrg"].SpawnedLevel;
		
		goGo.tag = "Untagged";
		goGo.name = "ProjectileThrower";
		enemyCtrl.SetCostume(EnemyDataMgr.Instance.dic_EnemyData[enemyCtrl.EnemyID].CostumeType);
	}
	
	/// <summary>
	/// Consumes the front ID of LstEnemyID and instantiates its prefab at the given locator; an
	/// empty queue or a tutorial scene makes it a no-op. At C_1 the enemy gets MinorMove and the
	/// position-C fog; at B_1 to B_3 it is initialised, tagged EnemyNPC, fogged for position B and
	/// registered in arrEnemy and LstEnemySet. Other locators get only the instance.
	/// EnemySpawnCompleteEvent fires last.
	/// </summary>
	public void SpawnNextEnemyByID(eLocatorType Locator)
	{		
		if (Application.loadedLevelName == "TutorialScene"){
			return;
		}
		
		if(Application.loadedLevelName == "NewTutorialScene"){
			return;
		}

        if (LstEnemyID.Count > 0)
        {
			// The enemy type from the data table picks which prefab is instantiated.
			eEnemyType enemyType = EnemyDataMgr.Instance.dic_EnemyData[LstEnemyID[0]].EnemyType;

			GameObject enemyPrefab = HamsterdamParameter.Instance.UsingParam.GetEnemyPrefab(enemyType);
			Transform input = LocatorManager.Get().GetLocator(Locator);
			GameObject goGo = Instantiate(enemyPrefab) as GameObject;
			goGo.transform.parent = input;
			goGo.transform.localPosition = Vector3.zero;
			goGo.transform.localRotation = Quaternion.Euler(Vector3.zero);
			goGo.transform.localScale = new Vector3(1, 1, 1);


			EnemyCtrlPhase4 enemyCtrl = goGo.GetComponent<EnemyCtrlPhase4>();
			enemyCtrl.EnemyID = LstEnemyID[0];
			enemyCtrl.CurrentLevel = EnemyDataMgr.Instance.dic_EnemyData[LstEnemyID[0]].SpawnedLevel;
						
			enemyCtrl.SetCostume(EnemyDataMgr.Instance.dic_EnemyData[enemyCtrl.EnemyID].CostumeType);
			enemyCtrl.InitSpecialEnemyEquipmentsAndArmor();
			enemyCtrl.GetCostumeCtrl ().SetCostumeMaterial ();
			
			if(Locator == eLocatorType.C_1) {
				goGo.AddComponent<MinorMove>();
				enemyCtrl.SetSelfFogColor(StageDataMgr.Instance.GetFarEnemyColor_PosC());
				enemyCtrl.TweenSelfFog_C(0f);
			}
			
			if(Locator == eLocatorType.B_1 || Locator == eLocatorType.B_2 || Locator == eLocatorType.B_3) {
				// InitEnemy runs only for the B slots, after costume, equipment and material are
				// set.
				enemyCtrl.EnemyID = LstEnemyID[0];
				enemyCtrl.InitEnemy();
				goGo.tag = "EnemyNPC";
				enemyCtrl.SetSelfFogColor(StageDataMgr.Instance.GetFarEnemyColor_PosB());
				enemyCtrl.TweenSelfFog_B(0f);
			}

			if(SceneMenuMgr.Instance.testEnemyHPBar)
			{
				CreateEnemyHPBar(enemyCtrl);
			}

			//Add to LstEnemySet
			if(Locator == eLocatorType.B_1 || Locator == eLocatorType.B_2 || Locator == eLocatorType.B_3)
			{
				// B_1, B_2, B_3 map to slots 0, 1, 2; spawning at B_3, for example, overwrites
				// arrEnemy[2] without destroying any enemy already there.
				int EnemyPoolIndex = 0;
				switch(Locator)
				{
				case eLocatorType.B_1:
					EnemyPoolIndex = 0;
					break;
				case eLocatorType.B_2:
					EnemyPoolIndex = 1;
					break;
				case eLocatorType.B_3:
					EnemyPoolIndex = 2;
					break;
				}
				arrEnemy[EnemyPoolIndex] = enemyCtrl;
				EnemyCount++;
				
				LstEnemySet.Add(enemyCtrl);
				
				enemyCtrl.MainCommands.AfterSpawningCommand();
			}

            // The ID is removed only after every read of LstEnemyID[0] above, so all of them see
            // the same ID.
            LstEnemyID.RemoveAt(0);

            if (EnemySpawnCompleteEvent != null)
            {
                EnemySpawnCompleteEvent(enemyCtrl);
            }
        }
    }
	
	 /// <summary>
	 /// Builds an HP bar for an enemy whose EnemyID must already be in dic_EnemyData. The
	 /// background is stretched horizontally by the data's HPBarScale only when EnableHPBarScaleX
	 /// is on, otherwise kept at 1. The bar follows the Head rig transform, and any existing
	 /// enemy-ID label gets a vertical offset of 60.
	 /// </summary>
	 public void CreateEnemyHPBar(EnemyCtrlPhase4 EC){

			int levelNum = EnemyDataMgr.Instance.dic_EnemyData[EC.EnemyID].SpawnedLevel;
			GameObject hpBar = Instantiate(UIHPBarPrefab_NEW) as GameObject;
			hpBar.transform.SetParent(UILifeMeter.Instance.gameObject.transform);
			hpBar.transform.localScale = new Vector3(1,1,1);
			
			float scaleX = EnemyDataMgr.Instance.dic_EnemyData[EC.EnemyID].HPBarScale;
			scaleX = HamsterdamParameter.Instance.UsingParam.EnableHPBarScaleX ? scaleX : 1f;
			hpBar.transform.Find("pic_BarBG").transform.localScale = new Vector3(scaleX,1,1);
			
			EnemyCtrlPhase4 ctrl = EC.GetComponent<EnemyCtrlPhase4>();
			Transform headTransform =ctrl.RigDictionary.FindRigTransformByName("Head");
			hpBar.GetComponent<UGUIFollowObj>().SetFollowObj(headTransform.gameObject);
			hpBar.transform.SetAsFirstSibling();
			EC.SetHPBarObj(hpBar);

			if(EC.UIEnemyIDObj != null)
			{
				EC.UIEnemyIDObj.GetComponent<UGUIFollowObj>().offset_Y = 60f; 
			}
	}

	/// <summary>
	/// Refills the slot left by replacedEnemy, in order of preference: a crowd enemy that can hop
	/// to B takes replacedEnemy.Idx; otherwise the active projectile thrower at D_1 joins if fewer
	/// than three fighters remain; otherwise the next outer attack is raised while any fighter
	/// remains. With no fighter left the stage-end branch runs. Runner strategies, and scenes
	/// without an E_PostionC object, skip all of this.
	/// </summary>
	public void CheckBackendEnemy(EnemyCtrlPhase4 replacedEnemy)
	{

		bool enemyB = true;

		if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.TEST_RUNNER 
		    || GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.RUNNER_BOSS_FIGHT) {
			return;
		}

		GameObject enemyPosC = GameObject.Find("E_PostionC");
		if (enemyPosC == null) {
			return;
		}
		EnemyCtrlPhase4 enemyInPosMid = CrowdEnemyManager.Get ().TryCallOneHopToB (replacedEnemy.OriginTransform);
		// The crowd enemy becomes a fighter: tagged, counted, initialised and placed in the same
		// slot index; the crowd is then asked to spawn a replacement.
		if (enemyInPosMid != null) {
			enemyInPosMid.gameObject.tag = "EnemyNPC";
			Instance.LstEnemySet.Add (enemyInPosMid);
			Instance.EnemyCount ++;
			enemyInPosMid.InitEnemy ();
			Instance.arrEnemy [replacedEnemy.Idx] = enemyInPosMid;
			enemyInPosMid.MainCommands.AfterSpawningCommand ();

				CrowdEnemyManager.Get ().TrySpawnEnemy ();

		} else {
			EnemyCtrlPhase4 minorEnemy = LocatorManager.Get ().GetLocator (eLocatorType.D_1).GetComponentInChildren<EnemyCtrlPhase4> ();
			// True only when D_1 holds an enemy whose GameObject is active.
			bool hasProEnemy = minorEnemy != null && minorEnemy.gameObject.activeSelf == enemyB;

			// With two fighters left and an active thrower, 2 < 3 so the thrower joins; with zero
			// fighters and no thrower, the stage-end branch runs.
			if (Instance.LstEnemySet.Count < 3 && hasProEnemy){

				ProjectileEnemyJoinFight(replacedEnemy);
			}else
				if(Instance.LstEnemySet.Count > 0) {
					Instance.CallNextOuterEnemyAttack_Delay();
				}else if(Instance.LstEnemySet.Count == 0) {

					// Challenges are evaluated before any of the end-of-stage branches below, so
					// stars and bonus results are settled first.
					CheckChallengeRewardCitizens();
					
					// StageT006 returns to the intro fight, the E3 demo refills,
					// progression-prototype mode ends the game, and any other case only raises the
					// music intensity.
					if(StageDataMgr.Instance.NowStageID == "StageT006") {
						TutorialMgr.Instance.BackToIntroFight(); 
					} else if(SceneMenuMgr.Instance.E3_DEMO) {
						// Queues up to three more IDs from DemoBattle starting at
						// E3_DEMO_SpawnIdx. With an empty queue, index 6 and eight entries,
						// indices 6 and 7 are added and the index advances by 2 to 8; next time
						// nothing is added and the game switches to the runner.
						for(int i = 0; i < 3; i++) {
							if ((SceneMenuMgr.Instance.E3_DEMO_SpawnIdx + i) < StageDataMgr.Instance.dic_BattleData["DemoBattle"].LstEnemyAppearChance.Count) {
								Instance.LstEnemyID.Add(StageDataMgr.Instance.dic_BattleData["DemoBattle"].LstEnemyAppearChance[SceneMenuMgr.Instance.E3_DEMO_SpawnIdx + i].EnemyID);
							}
						}
						
						SceneMenuMgr.Instance.E3_DEMO_SpawnIdx += Instance.LstEnemyID.Count;
						if(Instance.LstEnemyID.Count > 0) {
							UIIAPatterns.Get().Destroy();
							Instance.SpawnNextEnemyByID(eLocatorType.B_1);
							Instance.SpawnNextEnemyByID(eLocatorType.B_2);
							Instance.SpawnNextEnemyByID(eLocatorType.B_3);
							
							Instance.CallNextOuterEnemyAttack_Delay();
						}
						else {
							SceneMenuMgr.Instance.testNewRunner = true;
							GameplayStrategy.Get().SwitchToRunner();
						}
					}
					else if(SceneMenuMgr.Instance.ProgressPrototype) {
						
						Instance.IsGameEnd = true;
						Instance.CallGameEndEvent();
						PlayerCtrlPhase4.Instance.StopPlayerIdleTimer();
						StageDataMgr.Instance.CheckWorldProgression();
						// Celebration and the result UI are scheduled only if the player is idle
						// with HP above zero.
						if(PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.Idle>() 
						   && PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP > 0) {
							HamsterdamExtensions.SetDelayCall(this, 0.5f, PlayerCtrlPhase4.Instance.DoFighterExit_Celebrate);
							HamsterdamExtensions.SetDelayCall(this, 2f, UIFighterResult.Instance.StageClearUIOpen);
						}
					}
					else {
						FMODAudioManager.Get().SetParameterOnMainCoreFightMusic("Intensity", 5f);
					}
				}
		}

	}

	/// <summary>
	/// Expects the caller to have confirmed an enemy at D_1, and turns it into a fighter in
	/// replacedEnemy's slot. EnemyID is set before CreateEnemyHPBar because the bar looks up its
	/// data by ID. MinorMove starts its jump to replacedEnemy's origin before InitEnemy and
	/// AfterSpawningCommand run, and the method ends by raising the next outer attack.
	/// </summary>
	private void ProjectileEnemyJoinFight (EnemyCtrlPhase4 replacedEnemy){
		EnemyCtrlPhase4 minorEnemy = LocatorManager.Get ().GetLocator (eLocatorType.D_1).GetComponentInChildren<EnemyCtrlPhase4> ();
		minorEnemy.gameObject.tag = "EnemyNPC";
		Instance.LstEnemySet.Add (minorEnemy);
		Instance.EnemyCount ++;
		minorEnemy.EnemyID = "Lvl0_Lrg";
		CreateEnemyHPBar (minorEnemy);
		minorEnemy.gameObject.AddComponent<MinorMove> ().JumpToB (replacedEnemy.OriginTransform);
		minorEnemy.InitEnemy ();
		Instance.arrEnemy [replacedEnemy.Idx] = minorEnemy;
		minorEnemy.MainCommands.AfterSpawningCommand ();
		Instance.CallNextOuterEnemyAttack_Delay();
	}

    /// <summary>
    /// Destroys every enemy in arrEnemy plus any at C_1 and D_1, with their ID label and HP bar
    /// objects. HP bars are parented to the UI rather than the enemy, so they are destroyed
    /// separately. Does nothing when no LocatorManager exists.
    /// </summary>
    public void ClearEnemy()
    {
		if (LocatorManager.Get() == null) {
			return;
		}
        for (int i = 0; i < Instance.arrEnemy.Length; i++)
        {
			EnemyCtrlPhase4 enemy = Instance.arrEnemy[i];
			if (enemy != null) {
				if (enemy.UIEnemyIDObj != null) {
					UnityEngine.Object.Destroy (enemy.UIEnemyIDObj);
				}
				if (enemy.UIHPBarObj != null) {
					UnityEngine.Object.Destroy (enemy.UIHPBarObj);
				}
				Destroy (Instance.arrEnemy[i].gameObject);
			}
        }

		EnemyCtrlPhase4 enemyFighter = LocatorManager.Get ().GetLocator (eLocatorType.C_1).GetComponentInChildren<EnemyCtrlPhase4>();
        if(enemyFighter != null)
        {
			if (enemyFighter.UIEnemyIDObj != null) {
				Destroy (enemyFighter.UIEnemyIDObj);
			}
			if (enemyFighter.UIHPBarObj != null) {
				Destroy (enemyFighter.UIHPBarObj);
			}
            Destroy(enemyFighter.gameObject);
        }

        enemyFighter = LocatorManager.Get().GetLocator(eLocatorType.D_1).GetComponentInChildren<EnemyCtrlPhase4>();
        if (enemyFighter != null)
        {
			if (enemyFighter.UIEnemyIDObj != null) {
				Destroy (enemyFighter.UIEnemyIDObj);
			}
			if (enemyFighter.UIHPBarObj != null) {
				Destroy (enemyFighter.UIHPBarObj);
			}
            Destroy(enemyFighter.gameObject);
        }
    }
	/// <summary>
	/// Remove-then-Add keeps each object at most once and moves it to the end, so registering the
	/// same brick twice still counts as one.
	/// </summary>
	public void RegisterThrowingBomb (object register){
		_throwingBombRegisters.Remove (register);
		_throwingBombRegisters.Add (register);
	}
	public void UnRegisterThrowingBomb (object register){
		_throwingBombRegisters.Remove (register);
	}
	public int GetThrowingBombCounts () {
		return _throwingBombRegisters.Count;
	}

	/// <summary>
	/// Adds the register at once but applies timeScale only after startDelay, then calls
	/// DisableSlowMotion for it after duration more. Because the register counts from the start,
	/// other registers being disabled during the delay cannot restore normal speed.
	/// </summary>
	public void EnableCustomSlowMotion (object register, float timeScale, float duration, float startDelay = 0.0f)
	{
		if (!_slowMoRegisters.Contains(register))
		{
			_slowMoRegisters.Add(register);
		}

		Action slowMoAction = () => {
			Timer.SetTimeScale(timeScale);
			Action unSlowMoAction = () => { DisableSlowMotion(register); };
			HamsterdamExtensions.SetDelayCall(this, duration, unSlowMoAction);
		};
		HamsterdamExtensions.SetDelayCall(this, startDelay, slowMoAction);
	}

	/// <summary>
	/// The latest call sets the scale for everyone: if A asks for 0.5 and then B for 0.2, the game
	/// runs at 0.2 until both are disabled, even after A alone leaves.
	/// </summary>
	public void EnableSlowMotion (object register, float timeScale)
	{
		if (!_slowMoRegisters.Contains(register))
		{
			_slowMoRegisters.Add(register);
		}

		Timer.SetTimeScale(timeScale);
	}

	/// <summary>
	/// Time scale returns to 1 only when the last register leaves; disabling an unknown register
	/// just rechecks the count. With A and B enabled, disabling A leaves speed unchanged and
	/// disabling B restores 1.
	/// </summary>
	public void DisableSlowMotion (object register)
	{
		if (_slowMoRegisters.Contains(register))
		{
			_slowMoRegisters.Remove(register);
		}

		if (_slowMoRegisters.Count != 0)
		{
			return;
		}

		Timer.SetTimeScale(1);
	}
	
	/// <summary>
	/// Available from the component's Inspector context menu; logs each register and the Timer's
	/// time scales.
	/// </summary>
	[ContextMenu("Debug_PrintSlowMotionRegister")]
	void Debug_PrintSlowMotionRegister ()
	{
		Debug.Log("Debug_PrintSlowMotionRegister:");
		foreach (var item in _slowMoRegisters)
		{
			Debug.Log(item.ToString());
		}
		Timer.Debug_ShowTimeScales();
		Debug.Log("------------------------");
	}

	/// <summary>
	/// Uses a fixed offset of (10, 5, 0) in the locator's local space.
	/// </summary>
	public void CreateSeedExplosion(eLocatorType Locator)
	{
		CreateSeedExplosion(LocatorManager.Get().GetLocator(Locator), new Vector3(10,5,0));
	}

	/// <summary>
	/// Places the explosion at locationOffSet in root's local space and plays the +1 particle
	/// sound. When isRooted is false it is detached afterwards, keeping its world position, so it
	/// no longer follows root. It is destroyed after two seconds either way.
	/// </summary>
	public void CreateSeedExplosion(Transform root, Vector3 locationOffSet, bool isRooted = true)
	{
		GameObject seedExplosion = Instantiate(SeedExplosionPrefab) as GameObject;
		seedExplosion.transform.SetParent(root);
		seedExplosion.transform.localScale=new Vector3(1,1,1);
		seedExplosion.transform.localPosition = locationOffSet;
		seedExplosion.transform.localRotation = Quaternion.identity;
		StartCoroutine(KillSeedExplosion(seedExplosion));

		string goodieBagPlusOneParticleEvent = FMODAudioManager.GetDefaultDesc().CoreCombatFMODParams.GoodieBagPlusOneParticleEvent;
		FMODAudioManager.Get().PlayOneShot(goodieBagPlusOneParticleEvent);

		if (!isRooted)
		{
			seedExplosion.transform.SetParent(null);
		}
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so active slow motion lengthens this wait.
	/// </summary>
	IEnumerator KillSeedExplosion(GameObject seed)
	{
		yield return new WaitForSeconds(2);
		Destroy(seed);
	}

	/// <summary>
	/// Shows all fighters, crowd enemies and the enemies at C_1 and D_1. excludeEnemies are skipped
	/// in the crowd loop and then explicitly hidden, which also hides an excluded fighter the first
	/// loop showed. The C_1 and D_1 step runs last and shows those two regardless of the list.
	/// </summary>
	public void ShowAllEnemyMesh(EnemyCtrlPhase4[] excludeEnemies = null)
	{
		//Fighter
		foreach(EnemyCtrlPhase4 enemyCtrl in LstEnemySet) {
			if (enemyCtrl == null)
			{
				continue;
			}

			enemyCtrl.MeshOpen(true);
            enemyCtrl.SpecialEqupimentVisible(true);
		}

		//Outside
		foreach(CrowdEnemyLocator locator in CrowdEnemyManager.Get ().CrowdEnemyLocators ){
			if (locator.Enemy == null) {
				continue;
			}
			if(excludeEnemies != null && excludeEnemies.Contains(locator.Enemy) ){
				continue;
			}
			locator.Enemy.MeshOpen(true);
			locator.Enemy.SpecialEqupimentVisible(true);
		}

		if (excludeEnemies != null) {
			foreach (var excludeEnemy in excludeEnemies) {
				excludeEnemy.MeshOpen (false);
				excludeEnemy.SpecialEqupimentVisible (false);
			}
		}
		
		//Runner
		EnemyCtrlPhase4 enemyGo = LocatorManager.Get().GetLocator(eLocatorType.C_1).GetComponentInChildren<EnemyCtrlPhase4>();
		if(enemyGo != null)
		{
            enemyGo.MeshOpen(true);
            enemyGo.SpecialEqupimentVisible(true);
		}
		
		enemyGo = LocatorManager.Get().GetLocator(eLocatorType.D_1).GetComponentInChildren<EnemyCtrlPhase4>();
		if (enemyGo != null)
		{
            enemyGo.MeshOpen(true);
            enemyGo.SpecialEqupimentVisible(true);
		}
	}

	/// <summary>
	/// Hides fighters and crowd enemies not listed in excludeEnemies, then hides the enemies at C_1
	/// and D_1 whether listed or not.
	/// </summary>
	public void HideAllEnemiesMesh(params EnemyCtrlPhase4[] excludeEnemies)
	{
		//Fighter
		foreach(EnemyCtrlPhase4 enemyCtrl in LstEnemySet) {
			if(excludeEnemies != null && excludeEnemies.Contains(enemyCtrl) ){
				continue;
			}
			enemyCtrl.MeshOpen(false);
            enemyCtrl.SpecialEqupimentVisible(false);
		}

		//Outside
		foreach(CrowdEnemyLocator locator in CrowdEnemyManager.Get ().CrowdEnemyLocators ){
			if (locator.Enemy == null) {
				continue;
			}
			if(excludeEnemies != null && excludeEnemies.Contains(locator.Enemy) ){
				continue;
			}
			locator.Enemy.MeshOpen(false);
			locator.Enemy.SpecialEqupimentVisible(false);
		}

		//Runner
		EnemyCtrlPhase4 enemyGo = LocatorManager.Get().GetLocator(eLocatorType.C_1).GetComponentInChildren<EnemyCtrlPhase4>();
		if(enemyGo != null)
		{
            enemyGo.MeshOpen(false);
            enemyGo.SpecialEqupimentVisible(false);
		}
		
		enemyGo = LocatorManager.Get().GetLocator(eLocatorType.D_1).GetComponentInChildren<EnemyCtrlPhase4>();
		if (enemyGo != null)
		{
            enemyGo.MeshOpen(false);
            enemyGo.SpecialEqupimentVisible(false);
		}
	}

	/// <summary>
	/// Activates each live bag in GoodieBagV2Ctrl.ActiveGoodieBags. Null entries, including
	/// destroyed Unity objects, which compare equal to null, go into validBags and are removed
	/// after the loop, so the collection is not changed while being enumerated.
	/// </summary>
	public void ShowAllGoodieBags()
	{
		IList<GoodieBagV2Ctrl> validBags = new List<GoodieBagV2Ctrl>();
		foreach (var gb in GoodieBagV2Ctrl.ActiveGoodieBags) {
			if (gb == null) {
				validBags.Add(gb);
				continue;
			}
			gb.Activate();
		}

		foreach (var gb in validBags) {
			GoodieBagV2Ctrl.ActiveGoodieBags.Remove(gb);
		}
	}

	/// <summary>
	/// Same pruning of null entries as ShowAllGoodieBags, but deactivates the live bags.
	/// </summary>
	public void HideAllGoodieBags()
	{
		IList<GoodieBagV2Ctrl> validBags = new List<GoodieBagV2Ctrl>();
		foreach (var gb in GoodieBagV2Ctrl.ActiveGoodieBags) {
			if (gb == null) {
				validBags.Add(gb);
				continue;
			}
			gb.Deactivate();
		}

		foreach (var gb in validBags) {
			GoodieBagV2Ctrl.ActiveGoodieBags.Remove(gb);
		}
	}

	/// <summary>
	/// Maps one challenge type to pass or fail from the stage counters and flags. targetThreshold
	/// is parsed with Convert.ToInt32 for numeric checks, used as an item ID for the EQUIP_ITEM
	/// cases and ignored by flag-only cases; unknown types fail.
	/// </summary>
	private bool GetChallengeCheckBool(CHALLENGE_TYPE type, string targetThreshold)
	{
		switch (type)
		{
		case CHALLENGE_TYPE.HEALTH_REMAIN:
		{
			int targetPercent = Convert.ToInt32(targetThreshold);
			float hpRatio = PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP / PlayerCtrlPhase4.Instance.PimmHPCtrl.MaxHP;
			return hpRatio * 100f >= targetPercent;
		}
		case CHALLENGE_TYPE.COMPLETE_TIME:
		{
			// Passes when the current timer time is at or below the target; a target of "90"
			// passes at 85 but not at 91.
			int targetTime = Convert.ToInt32(targetThreshold);
			Debug.Log("CompleteTime = " + Timer.GetCurrentTimerTime() + ", TargetValue = " + targetTime);
			return Timer.GetCurrentTimerTime() <= targetTime;
		}
		case CHALLENGE_TYPE.KO_KILLS:
			return KOKilledEnemyCount >= Convert.ToInt32(targetThreshold);
		case CHALLENGE_TYPE.NUMBER_OF_COMBO:
			return ChainMgrPhase4.Instance.MaxChainCount >= Convert.ToInt32(targetThreshold);
		case CHALLENGE_TYPE.NUMBER_OF_PUSH_COUNTER:
			return NumberOfPushAndCounters >= Convert.ToInt32(targetThreshold);
		case CHALLENGE_TYPE.PERFECT_TIA:
			return NumberOfPerfectTIACounter >= Convert.ToInt32(targetThreshold);
		case CHALLENGE_TYPE.NEVER_GET_HIT:
			return NeverGetHit;
		case CHALLENGE_TYPE.PERFECT_ATTACK:
			return PerfectTimeHitEnemyCounter >= Convert.ToInt32(targetThreshold);
		case CHALLENGE_TYPE.KO_COUNT:
			return KOsCount >= Convert.ToInt32(targetThreshold);
		case CHALLENGE_TYPE.EQUIP_ITEM:
			return ItemDataMgr.Instance.CheckIsEquipThisItem(targetThreshold);
		case CHALLENGE_TYPE.EQUIP_ITEM_NEVER_GET_HIT:
			return ItemDataMgr.Instance.CheckIsEquipThisItem(targetThreshold) && NeverGetHit;
		case CHALLENGE_TYPE.EQUIP_ITEM_NEVER_STATUS_EFFECT:
			return ItemDataMgr.Instance.CheckIsEquipThisItem(targetThreshold) && NeverGetStatusEffect;
		case CHALLENGE_TYPE.EQUIP_ITEM_NO_MISS_TIA:
			return ItemDataMgr.Instance.CheckIsEquipThisItem(targetThreshold) && NoMissTIA;
		case CHALLENGE_TYPE.EQUIP_ITEM_KILL_JAILER_LRG:
			return ItemDataMgr.Instance.CheckIsEquipThisItem(targetThreshold) && NoJailerEscape;
		case CHALLENGE_TYPE.PERFECT_ATK_KILLS:
			return PerfectAttackKillCounter >= Convert.ToInt32(targetThreshold);
		case CHALLENGE_TYPE.CHARGE_ATTACK:
			return ChargeAttackCounter >= Convert.ToInt32(targetThreshold);
		case CHALLENGE_TYPE.CHARGE_ATK_KILLS:
			return ChargeAttackKillCounter >= Convert.ToInt32(targetThreshold);
		case CHALLENGE_TYPE.COLLECT_GOODIE_BAG:
			return GoodieBagCounter >= Convert.ToInt32(targetThreshold);
		case CHALLENGE_TYPE.NO_MISS_GOODIE_BAG:
			return NoMissGoodieBag;
		case CHALLENGE_TYPE.NO_MISS_TIA:
			return NoMissTIA;
		case CHALLENGE_TYPE.NEVER_GET_STATUS_EFFECT:
			return NeverGetStatusEffect;
		case CHALLENGE_TYPE.REGULAR_BIG_HITS:
			return NumberOfRegularBigHit >= Convert.ToInt32(targetThreshold);
		case CHALLENGE_TYPE.PERFECT_BIG_HITS:
			return NumberOfPerfectBigHit >= Convert.ToInt32(targetThreshold);
		case CHALLENGE_TYPE.CHARGES_BIG_HITS:
			return NumberOfChargesBigHit >= Convert.ToInt32(targetThreshold);
		case CHALLENGE_TYPE.BREAK_BLOCKING:
			return NumberOfBreakBlocking >= Convert.ToInt32(targetThreshold);
		case CHALLENGE_TYPE.DISARM_ENEMY:
			return NumberOfDisarmEnemies >= Convert.ToInt32(targetThreshold);
		case CHALLENGE_TYPE.KILL_JAILER:
			return NoJailerEscape;
		case CHALLENGE_TYPE.KO_KILL_JAILER:
			return KOKillJailer;
		case CHALLENGE_TYPE.CHARGE_KILL_JAILER:
			return ChargeAtkKillJailer;
		case CHALLENGE_TYPE.KO_COUNTS_ON_JAILER_LRG:
			return KOsOnJailerLRGCount >= Convert.ToInt32(targetThreshold);
		case CHALLENGE_TYPE.PERFECT_BIG_HITS_ON_JAILER_LRG:
			return PerfectBigHitOnJailerLRGCount >= Convert.ToInt32(targetThreshold);
		case CHALLENGE_TYPE.KO_END_FIGHT:
			return KOEndFight;
		case CHALLENGE_TYPE.BIG_HIT_END_FIGHT:
			return BigHitEndFight;
		case CHALLENGE_TYPE.KO_ON_SAME_ENEMY:
			return KOsOnSameEnemyCount >= Convert.ToInt32(targetThreshold);
		case CHALLENGE_TYPE.REGULAR_BIG_HIT_SAME_ENEMY:
			return RegularBigHitOnSameEnemyCount >= Convert.ToInt32(targetThreshold);
		case CHALLENGE_TYPE.PERFECT_BIG_HIT_SAME_ENEMY:
			return PerfectBigHitOnSameEnemyCount >= Convert.ToInt32(targetThreshold);
		case CHALLENGE_TYPE.CHARGES_BIG_HIT_SAME_ENEMY:
			return ChargesBigHitOnSameEnemyCount >= Convert.ToInt32(targetThreshold);
		case CHALLENGE_TYPE.NO_HAMSTER_DROP_DOWN:
			return NoMissHamster;
		// Ignores the threshold and passes after at least one perfect-attack kill.
		case CHALLENGE_TYPE.PERFECT_ATK_KILL_MARLO:
			return PerfectAttackKillCounter > 0;
		case CHALLENGE_TYPE.COLLECT_SEEDS:
			return UICollectedSeed.Get().CurrentCollected >= Convert.ToInt32(targetThreshold);
		case CHALLENGE_TYPE.NO_HAMSTER_LEFT_BEHIND:
			return NoHamsterLeftBehindInBoss2;
		case CHALLENGE_TYPE.BREAK_ALL_WOOD_PLANKS:
			return BreakAllWoodPlanks;
		case CHALLENGE_TYPE.NO_HAMSTER_LEFT_BEHIND_ELEVATOR:
			return StageDataMgr.Instance.NoMissHamsterInBoss3Phase1;
		case CHALLENGE_TYPE.NO_HAMSTER_LEFT_BEHIND_BALLROOM:
			return StageDataMgr.Instance.NoMissHamsterInBoss3Phase2;
		default:
			return false;
		}
	}

	/// <summary>
	/// Evaluates stage goals and bonus objectives into UIFighterResult's lists and adds newly
	/// earned stars to the played stage. It sets world-unlock flags when those stars cross a
	/// district threshold, optionally saves the star count, and grants an achievement on jailer
	/// stages with no escape. Returns early with no current stage, or for StageF001 and StageF002.
	/// </summary>
	public void CheckChallengeRewardCitizens()
	{
		var stageData = StageDataMgr.Instance;
		var playStage = stageData.CurrentPlayStage;
		if (playStage == null)
		{
			return;
		}

		string stageID = playStage.Stage.StageID;
		if (stageID == "StageF001" || stageID == "StageF002")
		{
			return;
		}

		int citizens = 0;
		// IsChallengeGet is rebuilt here, one entry per goal in goal order via
		// CheckCitizensReward; the star loop below relies on that order to pair entries with
		// StageGoalDigitCode.
		UIFighterResult.Instance.IsChallengeGet.Clear();
		for (int i = 0; i < playStage.Stage.arrStageGoal.Count; i++)
		{
			bool isGoalReached = GetChallengeCheckBool(playStage.Stage.arrStageGoal[i], playStage.Stage.StageGoalThreshold[i]);
			CheckCitizensReward(isGoalReached, ref citizens);
		}

		int newStars = 0;
		// A star is new when its goal is reached and the matching StageGoalDigitCode character is
		// "0". With goals reached [true, true, false] and code "010", only index 0 counts, giving
		// 1.
		for (int i = 0; i < UIFighterResult.Instance.IsChallengeGet.Count; i++)
		{
			if (UIFighterResult.Instance.IsChallengeGet[i] && playStage.StageGoalDigitCode[i].ToString() == "0")
			{
				newStars++;
			}
		}

		int redLightCondition = stageData.dic_DistrictData["Red Light District"].ConditionNumber;
		// With condition 10, 8 stars held and 2 new: 8 < 10 and 8 + 2 >= 10, so the flag is set.
		// It is set only when this stage's stars cross the line, and only at WorldProgression 11.
		if (stageData.WorldProgression == 11 && stageData.CurrentStarCount < redLightCondition && stageData.CurrentStarCount + newStars >= redLightCondition)
		{
			stageData.UnlockW2ByGetStarsLater = true;
		}

		int marloCondition = stageData.dic_DistrictData["Marlo District"].ConditionNumber;
		if (stageData.WorldProgression == 22 && stageData.CurrentStarCount < marloCondition && stageData.CurrentStarCount + newStars >= marloCondition)
		{
			stageData.UnlockW3ByGetStarsLater = true;
		}

		// The unlock checks above add newStars themselves, so they do not depend on this addition.
		playStage.GetStar += newStars;

		if (SceneMenuMgr.Instance.testMap)
		{
			// The save key embeds the stage's index in LstGameStage.
			int stageIndex = stageData.LstGameStage.IndexOf(playStage);
			HamsterSave.SetInt("GameStage" + stageIndex.ToString() + "Star", playStage.GetStar);
			HamsterSave.Save(false);
		}

		UIFighterResult.Instance.IsBonusGoalGet.Clear();
		for (int i = 0; i < playStage.Stage.arrBonusObjective.Count; i++)
		{
			bool isBonusReached = GetChallengeCheckBool(playStage.Stage.arrBonusObjective[i], playStage.Stage.BonusObjectiveThreshold[i]);
			UIFighterResult.Instance.IsBonusGoalGet.Add(isBonusReached);
		}

		string stageNumber = playStage.Stage.StageNumber;
		// Jailer stages are recognised by stage number, and the achievement is set only if
		// NoJailerEscape stayed true.
		bool isJailerStage = stageNumber == "1-6" || stageNumber == "1-9" || stageNumber == "2-5" || stageNumber == "2-9" || stageNumber == "3-5" || stageNumber == "3-9";
		if (isJailerStage && NoJailerEscape)
		{
			AchievementDataMgr.Instance.SetAchievementDataValue("ACHIEVE07", 1);
		}
	}

	/// <summary>
	/// Records each goal result in IsChallengeGet and counts reached goals into the caller's
	/// citizens total.
	/// </summary>
	private void CheckCitizensReward(bool IsGetCitizens, ref int _citizens)
	{
		if (IsGetCitizens)
		{
			_citizens++;
		}
		UIFighterResult.Instance.IsChallengeGet.Add(IsGetCitizens);
	}

	/// <summary>
	/// Uses the same fixed key as DelayCallFailOnTimeInputAttack to find the pending call.
	/// </summary>
	public void RemoveDelayCallFailOnTimeInputAttack()
	{
		Timer.Unregister(_failOnTimeInputAttackObjId);
	}

	/// <summary>
	/// Cancels any pending call before registering, so at most one fail timer is pending; calling
	/// again with a new delay restarts it.
	/// </summary>
	public void DelayCallFailOnTimeInputAttack(float delay)
	{
		RemoveDelayCallFailOnTimeInputAttack();
		Timer.Register(_failOnTimeInputAttackObjId, delay, CallFailOnTimeInputAttack, 0, false);
	}

	public int AccuThrowEnemy
	{
		get {
			return accuThrowEnemy;
		}
		set {
			accuThrowEnemy = value;
		}
	}

	public int AccuHitPimmEnemy
	{
		get {
			return accuHitPimmEnemy;
		}
		set {
			accuHitPimmEnemy = value;
		}
	}

	public int TotalThrowEnemy
	{
		get {
			return totalThrowEnemy;
		}
		set {
			totalThrowEnemy = value;
		}
	}

	/// <summary>
	/// Null until Awake has run, and never set in the map scenes where Awake returns early.
	/// </summary>
	internal CharacterStateMachine StateMachine
	{
		get {
			return _stateMachine;
		}
	}
}
