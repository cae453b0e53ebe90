using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Ellerel.Parameter.CustomStructure;
using Ellerel.CustomCamera;
using Ellerel.Utility.CustomStructure;

namespace Manager.State
{
	/// <summary>
	/// Second Boss Fight Phase 3, class mirror from Phase 2.
	/// </summary>
	public class RunnerBoss_Phase3 : BaseState
	{
		/* Static Events */
		public static System.Action DoThrowersIntrosEvent;          // Event for mediator CutScene Class
		/* Local Variables */
		private SecondBossFightPhase3Structure _usingParam;			// using parameter structure
		/// <summary>
		/// The fields below hold state for one pass through this stage; every one is set in OnEnter
		/// or when the throwers intro runs, not at declaration.
		/// </summary>
		private PlayerCtrlRunnerExt _playerRunnerExtCtrl;			// player runner control class
		private Boss002Phase003Ctrl _bossPhase03ExtCtrl;            // boss phase 3 control class
		private Boss002Phase003EnemyCtrl _currentThrower;           // boss phase 3 enemy control class
		private RunnerBossProjectileSpawner _projectileSpawner; 	// bomb spawner control class
		/// <summary>
		/// Throwers wait in this queue in the order small, medium, large, and each dequeue makes
		/// the next one the active thrower.
		/// </summary>
		private Queue<Boss002Phase003EnemyCtrl> _throwers;			// queue for storing enemy throwers
		/// <summary>
		/// Index into BasicThrowing or FinalThrowing for the active thrower; it goes back to 0
		/// whenever a new thrower is dequeued.
		/// </summary>
		private int _dataIndex;										// data index
		/// <summary>
		/// Index into the pattern list of the current data entry; it moves up once for each call to
		/// DoProjectileAttackAnimation.
		/// </summary>
		private int _throwingIndex;									// throwing index
		/// <summary>
		/// False while BasicThrowing plays; once BasicThrowing is used up it turns true, and
		/// FinalThrowing then repeats until the thrower is hit.
		/// </summary>
		private bool _isFinalThrowing;                              // mode controller to stop loop throwing
		/// <summary>
		/// DoThrowersIntrosEvent is static and can fire more than once, so this flag keeps a second
		/// pooled set of throwers from being built.
		/// </summary>
		private bool _hasDoProjectileThrowersIntro;                 // guard so the throwers intro runs only once
		private SecondBossFightBombFlyingStructure _currentBombFlyingStructure;		// current using structure

		/// <summary>
		/// Overwrites functions to deal with on enter state
		/// </summary>
		/// <param name="sm">Sm.</param>
		internal override void OnEnter(BaseStateMachine sm)
		{
			// Runs before the camera, world and handler setup in this method.
			base.OnEnter(sm);
			//// save to local variables
			_usingParam = EllerelParameter.Instance.UsingParam.SecondBossFightPhase3Parameter;
			_projectileSpawner = RunnerBossProjectileSpawner.Get();
			/* Local Functions */
			// Switch between camera mode
			CameraCtrl.Get().SetRunnerBossCamera();
			/* set custom world based on given location for boss #2 phase3 */
			SceneObjectManager.Get().ReplaceChunk(0, SceneObjectManager.Get().GetRunnerBossPhase3ChunkPrefab());
			// curvedworld parameter
			CurvedWorldParam curvedWorldParam = EllerelParameter.Instance.UsingParam.CurvedWorldParams.Boss02Phase03;
			// Params are set before the pivot, so the curve is ready once the boss locator becomes
			// its centre.
			CurvedWorld_Assistant.SetParams(curvedWorldParam);
			CurvedWorld_Assistant.SetPivot(Boss02Phase03Locators.Get().CurveWorldCenterLocator);
			/* Effect & BGM Control */
			// bgm & and adjust to boss phase 3.
			FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().SecondBossFightParams.MainMusicEvent);
			FMODAudioManager.Get().SetMainlyBossMusic(FMODAudioManager.GetDefaultDesc().SecondBossFightParams.MainMusicEvent);
			// A section value of 3 moves the shared boss track to its third-stage part; game over
			// sets it to 5.
			FMODAudioManager.Get().SetParameterOnMainBossMusic("Boss_Stage_Section", 3f);
			FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().SecondBossFightParams.BossAmbienceEvent);
			/* local properties */
			_playerRunnerExtCtrl = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlRunnerExt>();
			// Reset to false in OnExit, so the runner animation goes back to normal when leaving
			// this stage.
			_playerRunnerExtCtrl.Animator.SetBool("IsBossStage", true);
			if (_playerRunnerExtCtrl.ScooterAnimator != null)
				_playerRunnerExtCtrl.ScooterAnimator.SetBool("IsBossStage", true);
			// get boss pool object
			GameObject obj = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.SECOND_BOSS_PHASE_THREE);
			_bossPhase03ExtCtrl = obj.GetComponent<Boss002Phase003Ctrl>();
			// The pooled boss is parented to the locator and put at local zero, so the scene chunk
			// decides where it stands.
			_bossPhase03ExtCtrl.transform.SetParent(Boss02Phase03Locators.Get().MarloLocator);
			_bossPhase03ExtCtrl.transform.localPosition = Vector3.zero;
			// adjust animator speed. 
			_bossPhase03ExtCtrl.Animator.SetFloat(HashIDs.IdleType, 1f);
			// call do_intro
			_bossPhase03ExtCtrl.Animator.SetTrigger("DoIntro");
			// do fov for 4:3 after cutscene (since fov might be messed up....ish?)
			float addingOffset = (UIResolutionMgr.Instance.NowResolution == eResolutionType.eRESOLUTION_4X3) ? 10 : 0;
			// 4:3 screens get 10 degrees more field of view, and other aspect ratios get 0.
			CameraCtrl.Get().SetOffsetFov(addingOffset); 		// do offset
			// fov before set to true curvedworld initial fov
			CameraCtrl.Get().InitialCameraFov();
			// The eagle-eye FOV is always 15 degrees wider than the main camera FOV read right
			// after InitialCameraFov.
			CurvedWorld_Assistant.SetEagleEyeFOV(CameraCtrl.Get().MainCameraFov + 15);
			//// event handler
			_projectileSpawner.ProjectileHitEnemyEvents += ProjectileHitEnemyHandler;
			_bossPhase03ExtCtrl.StartProjectileAttackEvents += StartProjectileAttackHandler;
			// Two handlers watch the same HP-over event: one for music and one for cleanup.
			PlayerCtrlPhase4.Instance.PimmHPCtrl.HPOverEvent += GameOverFMODMusicEventHandler;
			PlayerCtrlPhase4.Instance.PimmHPCtrl.HPOverEvent += GameOverProcess;
			// Subscribed last, after the spawner and boss exist, because the intro uses both.
			DoThrowersIntrosEvent += DoProjectileThrowersIntro;
		}

		/// <summary>
		/// Do something, when after on enter state
		/// </summary>
		internal override void OnPostEnter()
		{
			base.OnPostEnter();
		}

		// Overwrites functions to deal with on exit state
		internal override void OnExit()
		{
			base.OnExit();
			Debug.Log(this + " exit");
			// Pending delay calls and the timer are cancelled first, so no callback can reach
			// objects destroyed further down.
			StopProjectileAttack();
			/* Local Properties */
			_playerRunnerExtCtrl.Animator.SetBool("IsBossStage", false);
			if (_playerRunnerExtCtrl.ScooterAnimator != null)
				_playerRunnerExtCtrl.ScooterAnimator.SetBool("IsBossStage", false);
			// remove event handler
			_projectileSpawner.ProjectileHitEnemyEvents -= ProjectileHitEnemyHandler;
			_bossPhase03ExtCtrl.StartProjectileAttackEvents -= StartProjectileAttackHandler;
			PlayerCtrlPhase4.Instance.PimmHPCtrl.HPOverEvent -= GameOverFMODMusicEventHandler;
			PlayerCtrlPhase4.Instance.PimmHPCtrl.HPOverEvent -= GameOverProcess;
			// The static event is cleared, not unsubscribed, so handlers from any earlier instance
			// are dropped too.
			DoThrowersIntrosEvent = null;
			/* Remove Useless Pool */
			if (_bossPhase03ExtCtrl != null)
				_bossPhase03ExtCtrl.gameObject.Destroy();
			// A thrower that has already been hit is set to null and is left alone here.
			if (_currentThrower != null)
				_currentThrower.gameObject.Destroy();
			/* Remove spawner */
			if (_projectileSpawner != null)
				_projectileSpawner.gameObject.Destroy();
		}

		/// <summary>
		/// Update is called once per frame.
		/// </summary>
		public override void Update()
		{
			base.Update();
		}

		/* Event Handler Functions */
		/// <summary>
		/// This function will be called by static event. we seperate this function due to some unsynchronize events called.
		/// </summary>
		private void DoProjectileThrowersIntro()
		{
			// Later calls return at once; see _hasDoProjectileThrowersIntro.
			if (_hasDoProjectileThrowersIntro) return;

			_hasDoProjectileThrowersIntro = true;

			GameObject obj = null;
			Boss002Phase003EnemyCtrl bossProjectileEnemy;
			Transform enemyCarLocator = Boss02Phase03Locators.Get().EnemyCarLocator;
			// The order of the enqueue calls sets the fight order; sizes come from SetEnemyType,
			// not from the pool type alone.
			_throwers = new Queue<Boss002Phase003EnemyCtrl>();
			/* pools */
			obj = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.SML_SECOND_BOSS_PHASE_THREE);
			bossProjectileEnemy = obj.GetComponent<Boss002Phase003EnemyCtrl>();
			bossProjectileEnemy.SetEnemyType(eEnemyType.SMALL);
			_throwers.Enqueue(bossProjectileEnemy);
			obj = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.MED_SECOND_BOSS_PHASE_THREE);
			bossProjectileEnemy = obj.GetComponent<Boss002Phase003EnemyCtrl>();
			bossProjectileEnemy.SetEnemyType(eEnemyType.MEDIUM);
			_throwers.Enqueue(bossProjectileEnemy);
			obj = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.LRG_SECOND_BOSS_PHASE_THREE);
			bossProjectileEnemy = obj.GetComponent<Boss002Phase003EnemyCtrl>();
			bossProjectileEnemy.SetEnemyType(eEnemyType.LARGE);
			_throwers.Enqueue(bossProjectileEnemy);
			// adjust position, intro and hide first.
			foreach (Boss002Phase003EnemyCtrl phase3Thrower in _throwers)
			{
				phase3Thrower.transform.SetParent(enemyCarLocator);
				phase3Thrower.transform.localPosition = Vector3.zero;
				phase3Thrower.InitialFMODEvents();
				// Meshes are hidden straight away so that all three throwers, which share one
				// locator, do not show stacked before their intros.
				phase3Thrower.DeactivateAllMeshAndTrailRender();
				// do intro based on queue rule
				phase3Thrower.Animator.SetTrigger("DoIntro");
				phase3Thrower.CarAnimator.SetTrigger("DoIntro");
			}
			// Dequeues the small thrower and loads its bomb structure; the DelayFirstThrowing read
			// next comes from that structure.
			ProjectileHitBossHandler();
			// -- Timing Start
			StartProjectileAttack(_currentBombFlyingStructure.DelayFirstThrowing);
		}

		/// <summary>
		/// Process FMOD Music For only do Generic Game Over
		/// </summary>
		private void GameOverFMODMusicEventHandler()
		{
			FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().SecondBossFightParams.MainMusicEvent);
			FMODAudioManager.Get().SetParameterOnMainBossMusic("Boss_Stage_Section", 5f);
		}

		/// <summary>
		/// Process Game Over Stuffs: such as remove any obsolescence object in hierarchy.
		/// </summary>
		private void GameOverProcess()
		{
			// Same cleanup as OnExit, except that the spawner is destroyed without a null check.
			StopProjectileAttack();
			/* Remove Useless Pool */
			if (_bossPhase03ExtCtrl != null) _bossPhase03ExtCtrl.gameObject.Destroy();
			if (_currentThrower != null) _currentThrower.gameObject.Destroy();
			/* Remove spawner */
			_projectileSpawner.gameObject.Destroy();
		}

		/// <summary>
		/// Starts the projectile attack.
		/// </summary>
		private void StartProjectileAttack(float delayTime = 0f)
		{
			this.SetDelayCall(delayTime, DelayCall_PrepareProjectileAttack);
		}

		/// <summary>
		/// Starts The Last Easy Attack
		/// </summary>
		/// <param name="delayTime">Time delay.</param>
		private void StartLastEasyAttack(float delayTime)
		{
			this.SetDelayCall(delayTime, DelayCall_LastEasyAttack);
		}

		/// <summary>
		/// LastHit will triggered
		/// </summary>
		private void DelayCall_LastEasyAttack()
		{
			if (_currentThrower != null)
				_currentThrower.SetThrowStateIdle();
			// Same steps as DelayCall_PrepareProjectileAttack; the two differ only in which
			// delay-call key StopProjectileAttack removes.
			this.SetDelayCall(_currentBombFlyingStructure.DelayBetweenEachBombThrowing, DelayCall_ProjectileAttack);
		}

		/// <summary>
		/// Delay func.
		/// </summary>
		private void DelayCall_PrepareProjectileAttack()
		{
			if (_currentThrower != null)
				_currentThrower.SetThrowStateIdle();
			this.SetDelayCall(_currentBombFlyingStructure.DelayBetweenEachBombThrowing, DelayCall_ProjectileAttack);
		}

		/// <summary>
		/// Delay func.
		/// </summary>
		private void DelayCall_ProjectileAttack()
		{
			// The timer is registered before the first throw, so a stop inside that throw
			// unregisters it; it then repeats DoProjectileAttackAnimation at this interval until
			// StopProjectileAttack unregisters it.
			Timer.Register(_currentBombFlyingStructure.DelayBetweenEachBombThrowing, DoProjectileAttackAnimation, -1);
			DoProjectileAttackAnimation();
		}

		/// <summary>
		/// Stops the projectile attack.
		/// </summary>
		private void StopProjectileAttack()
		{
			this.RemoveDelayCall(DelayCall_LastEasyAttack);
			this.RemoveDelayCall(DelayCall_ProjectileAttack);
			this.RemoveDelayCall(DelayCall_PrepareProjectileAttack);
			Timer.Unregister(DoProjectileAttackAnimation);
			if (_currentThrower != null) _currentThrower.SetDefaultIdle();
		}

		/// <summary>
		/// This handler will be called from the boss, if boss want to start projectile attack.
		/// </summary>
		private void StartProjectileAttackHandler()
		{
			// Nothing happens once the hit count has reached the kill count, so no further thrower
			// is brought forward.
			if (_projectileSpawner.DebugBossGotHitCount >= _usingParam.HitCountsToKillBoss) return;
			if (_throwers.Count > 0)
			{
				// Peek, not Dequeue: the next thrower is only signalled here, and
				// ProjectileHitBossHandler dequeues it after the delay.
				_throwers.Peek().Animator.SetTrigger(HashIDs.DoNext);
				_throwers.Peek().CarAnimator.SetTrigger(HashIDs.DoNext);
			}
			// delay for syncing with miniboss ridebike animation
			this.SetDelayCall(_usingParam.ProjectileDelayAfterHitBossTime, () =>
			{
				ProjectileHitBossHandler();
				StartProjectileAttack(_currentBombFlyingStructure.DelayFirstThrowing);
			});
		}

		/// <summary>
		/// This handler will be called from the boss, if boss want to start projectile attack.
		/// </summary>
		private void ProjectileHitBossHandler()
		{
			// With the queue empty, _currentThrower keeps its value, which may be null after a
			// hit.
			if (_throwers.Count == 0) return;
			_currentThrower = null;
			_currentThrower = _throwers.Dequeue();
			// do next queue
			_currentThrower.Animator.SetTrigger(HashIDs.DoNext);
			_currentThrower.CarAnimator.SetTrigger(HashIDs.DoNext);

			// back to index
			_dataIndex = 0;
			_throwingIndex = 0;
			// Each new thrower starts at the beginning of BasicThrowing.
			_isFinalThrowing = false;
			// switch using which bomb flying structure and timing parameter
			switch (_currentThrower.EnemyType)
			{
				case eEnemyType.SMALL:
					_currentBombFlyingStructure = _usingParam.SmallBombFlyingStructure;
					break;
				case eEnemyType.MEDIUM:
					_currentBombFlyingStructure = _usingParam.MediumBombFlyingStructure;
					break;
				case eEnemyType.LARGE:
				// Any unknown enemy type falls back to the large structure.
				default:
					_currentBombFlyingStructure = _usingParam.LargeBombFlyingStructure;
					break;
			}
			// adjust animation bomb throwing speed
			_currentThrower.Animator.SetFloat(HashIDs.CommonAnimSpeed, _currentBombFlyingStructure.CommonAnimatorSpeed);
		}

		/// <summary>
		/// This Function will be called, if Projectile Hit Enemies
		/// </summary>
		private void ProjectileHitEnemyHandler()
		{
			// Hits after the thrower is cleared are ignored, so one thrower can take only one hit.
			if (_currentThrower == null)
				return;
			StopProjectileAttack();
			// do animation of get hit from normalized animation index of enemies.
			_currentThrower.DoGetHit();
			//// remove current thrower from list
			_currentThrower = null;
		}

		private void DoProjectileAttackAnimation()
		{
			// prevent enemy not spawn on time
			if (_currentThrower == null)
				return;
			// is final or not
			SecondBossFightBombFlyingData[] currentStructure;
			// Walks through two levels: data entries, then the patterns in each entry.
			SecondMiniBossFightThrowingSetIndex[] currentPattern;
			IList<eBossProjectileType> currentProjectileGroup;
			eBossProjectileType projectileType = eBossProjectileType.NONE;
			if (_isFinalThrowing)
			{
				currentStructure = _currentBombFlyingStructure.FinalThrowing;
				if (_dataIndex >= currentStructure.Length)
				{
					// After the last FinalThrowing entry both indices go back to 0, so the final
					// set loops until a hit arrives.
					_throwingIndex = 0;
					_dataIndex = 0;
					StopProjectileAttack();
					StartProjectileAttack(_currentBombFlyingStructure.DelayAfterFinishThrowing);
					return;
				}
				currentPattern = currentStructure[_dataIndex].BombThrowingPatterns;
				if (_throwingIndex >= currentPattern.Length)
				{
					// At the end of each data entry there is a pause of DelayAfterFinishThrowing
					// before the next entry starts.
					_throwingIndex = 0;
					_dataIndex++;
					StopProjectileAttack();
					StartProjectileAttack(_currentBombFlyingStructure.DelayAfterFinishThrowing);
					return;
				}
				currentProjectileGroup = currentPattern[_throwingIndex].GetProjectileList();
				// store projectile type
				projectileType = GetBossProjectileType(currentProjectileGroup);
				_currentThrower.SetNextProjectileType(projectileType);
				// set animator parameter
				_currentThrower.Animator.SetInteger(HashIDs.GenericType, GetProjectileHeightAnimatorParameter(currentProjectileGroup));
			}
			else
			{
				currentStructure = _currentBombFlyingStructure.BasicThrowing;
				if (_dataIndex >= currentStructure.Length)
				{
					_throwingIndex = 0;
					_dataIndex = 0;
					// When BasicThrowing runs out, play moves into the final set without waiting,
					// by recursing once. If FinalThrowing is empty, the recursion stops at the
					// first check and the final set restarts after a delay.
					_isFinalThrowing = true;
					DoProjectileAttackAnimation(); 		// restart it from current function
					return;
				}
				currentPattern = currentStructure[_dataIndex].BombThrowingPatterns;
				if (_throwingIndex >= currentPattern.Length)
				{
					_throwingIndex = 0;
					_dataIndex++;
					StopProjectileAttack();
					StartProjectileAttack(_currentBombFlyingStructure.DelayAfterFinishThrowing);
					return;
				}
				currentProjectileGroup = currentPattern[_throwingIndex].GetProjectileList();
				// store projectile type
				projectileType = GetBossProjectileType(currentProjectileGroup);
				_currentThrower.SetNextProjectileType(projectileType);
				// set animator parameter
				_currentThrower.Animator.SetInteger(HashIDs.GenericType, GetProjectileHeightAnimatorParameter(currentProjectileGroup));
			}
			// do animation if not none
			if (projectileType != eBossProjectileType.NONE)
				_currentThrower.Animator.SetTrigger(HashIDs.DoThrow);
			// The index moves up even for an all-NONE pattern, which then works as an empty beat.
			_throwingIndex++;
		}

		/// <summary>
		/// Get Output indicator for projectile character animation.
		/// Example. Top RIGHT bomb, is should be top indicator (0).
		/// </summary>
		/// <returns>The projectile height animator parameter.</returns>
		/// <param name="pattern">Pattern.</param>
		private int GetProjectileHeightAnimatorParameter(IList<eBossProjectileType> pattern)
		{
			// Returns the slot of the first non-NONE entry; for example, [NONE, bomb, NONE] gives
			// 1. A pattern that is all NONE, or empty, gives 0.
			for (int i = 0; i < pattern.Count; i++)
			{
				if (pattern[i] != eBossProjectileType.NONE)
				{
					return i;
				}
			}
			return 0;
		}

		/// <summary>
		/// Gets the boss projectile type.
		/// </summary>
		/// <returns>The boss projectile type.</returns>
		/// <param name="pattern">Pattern.</param>
		private eBossProjectileType GetBossProjectileType(IList<eBossProjectileType> pattern)
		{
			// Only the first non-NONE entry is used; any later projectiles in the same group are
			// ignored.
			for (int i = 0; i < pattern.Count; i++)
			{
				if (pattern[i] != eBossProjectileType.NONE)
				{
					return pattern[i];
				}
			}
			return eBossProjectileType.NONE;
		}
	}
}
