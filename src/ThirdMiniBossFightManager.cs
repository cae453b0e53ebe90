/*
 * Runs a climbing mini-boss fight. Initial caches the cage renderers and parameters and blocks
 * three cages at the top of the view. StartMiniBossFight schedules a camera scroll tween and a
 * self-rescheduling bomb loop, which switches to second- or third-stage settings once the player's
 * platform index passes the gate indices. Each frame, Update tracks the highest visible cage,
 * punishes dropping too far below it, and near the end of the scroll locks input and signals the
 * mini-bosses. LateUpdate publishes the camera movement for the frame. DoVanishBomb starts the
 * ending chain of rewards, player moves and stage clear.
 */
using DG.Tweening;
using Ellerel;
using Ellerel.Character.CustomStructure;
using Ellerel.CustomCamera;
using Ellerel.Parameter.CustomStructure;
using Ellerel.Utility.CustomStructure;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThirdMiniBossFightManager : MonoBehaviour
{
	/// <summary>
	/// Singleton reference, set in Awake, in Initial, and lazily in Get.
	/// </summary>
	private static ThirdMiniBossFightManager ms_Instance;

	/// <summary>
	/// Camera displacement over the last frame with z zeroed. It is reset to zero after the game
	/// ends or when another strategy is active.
	/// </summary>
	private Vector3 _cameraMove = Vector3.zero;
	private Vector3 _preCameraPosition = Vector3.zero;

	[SerializeField] private Camera _stageCamera;
	[SerializeField] private GameObject[] _bombBags;
	[SerializeField] private Animator[] _miniBossAnimators;
	[SerializeField] private Transform _highCenterPoint;

	[SerializeField] private Transform _elevatorGoal;

	[SerializeField] private HitEffectEventData _endBombExplosionEffect;
	public Action OnThirdMiniBossFightPhaseOneCompleteEvent;

	private PlayerCtrl3rdBossFightExt _player3rdBossFightCtrl;
	/// <summary>
	/// One renderer per cage, indexed like the platforms; used for all the visibility tests.
	/// </summary>
	private IList<Renderer> _cageRenderers;
	/// <summary>
	/// Starts as a dummy tween, so Kill and ElapsedPercentage can be called before scrolling
	/// begins.
	/// </summary>
	private Tween _cameraMoveTween;

	private ThirdMiniBossFightStructure _usingParam;

	/// <summary>
	/// The gate indices are copied from the parameters in Initial. A standing index at or above a
	/// gate selects that stage's bomb settings.
	/// </summary>
	private int _secondPhaseCageGateIndex;
	private int _thirdPhaseCageGateIndex;

	/// <summary>
	/// Position in the current stage's throwing sets. It is not reset when the stage changes; it
	/// wraps to 0 once it reaches the set count.
	/// </summary>
	private int _currentThrowIndex;

	private bool _initialized = false;
	/// <summary>
	/// Set by DoThrowingBombInitial so that each stage's spawn ratio and platform refresh run only
	/// once.
	/// </summary>
	private bool _2ndStageinitialized = false;
	private bool _3rdStageinitialized = false;
	private bool _hasPimmEndingAction = false;
	private bool _hasLockInputAndMoveToCenter = false;
	private bool _hasSetMiniBossAnimatorParameter = false;

	/// <summary>
	/// Scroll speed in units per second, computed when scrolling starts.
	/// </summary>
	private float _cameraMoveSpeed;

	public Vector3 CameraMove => _cameraMove;
	public float CameraMoveSpeed => _cameraMoveSpeed;

	public bool HasLockInputAndMoveToCenter => _hasLockInputAndMoveToCenter;

	internal int ThirdPhaseCageGateIndex
	{
		get => _thirdPhaseCageGateIndex;
		set => _thirdPhaseCageGateIndex = value;
	}

	internal int SecondPhaseCageGateIndex
	{
		get => _secondPhaseCageGateIndex;
		set => _secondPhaseCageGateIndex = value;
	}

	private void Awake()
	{
		ms_Instance = this;
	}

	/// <summary>
	/// Idempotent setup. Update dereferences the player extension assigned here, so Initial must
	/// run before the first Update.
	/// </summary>
	public void Initial()
	{
		if (_initialized)
			return;

		_initialized = true;

		ms_Instance = this;
		_cameraMoveTween = EllerelExtensions.CreateDummyTween();

		_usingParam = EllerelParameter.Instance.UsingParam.ThirdMiniBossFightParameter;
		_secondPhaseCageGateIndex = _usingParam.SecondPhaseCageGateIndex;
		_thirdPhaseCageGateIndex = _usingParam.ThirdPhaseCageGateIndex;

		_cageRenderers = new List<Renderer>();
		for (int i = 0; i < _usingParam.TotalCageAmounts; i++)
		{
			// Each of the TotalCageAmounts platforms needs a "Cage_base" child with a Renderer; a
			// missing child makes this throw.
			BossFightCageCtrl cage = ThirdBossFightObjects.Get().GetPlatform(i);
			Transform cageBase = cage.Animator.transform.Find("Cage_base");
			Renderer cageRenderer = cageBase.GetComponent<Renderer>();
			_cageRenderers.Add(cageRenderer);
		}

		_player3rdBossFightCtrl = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrl3rdBossFightExt>();

		// The highest visible cage is rounded up to a multiple of 3 and is at least 9. If it comes
		// out as 12, cages 12, 13 and 14 are blocked and the finger-tap animation is attached to
		// the broken boards of cage 13.
		int currentHighestCageIndex = GetHighestVisibleCageIndex();
		ThirdBossFightObjects.Get().SetCageType(currentHighestCageIndex, eBossFightCage.BLOCK, false);
		BossFightCageCtrl ctrl = ThirdBossFightObjects.Get().SetCageType(currentHighestCageIndex + 1, eBossFightCage.BLOCK, false);
		ThirdBossFightObjects.Get().SetCageType(currentHighestCageIndex + 2, eBossFightCage.BLOCK, false);

		GameObject go = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.SPRITE_ANIM_FINGER_TAP);
		go.transform.SetParent(ctrl.GoBoardsBroken.transform, false);
		CustomSpriteRendererAnimation csa = go.GetComponent<CustomSpriteRendererAnimation>();
		csa.Initial();

		// This sets the baseline for the first LateUpdate, so the first frame does not report a
		// jump from the origin.
		_preCameraPosition = _stageCamera.transform.position;
	}

	public void StopMiniBossFight()
	{
		// Stops the scroll and cancels both scheduled loops. Bombs already spawned keep falling.
		_cameraMoveTween.Kill();
		this.RemoveDelayCall(DoScrollingScreen);
		this.RemoveDelayCall(DoThrowingBomb);

		if (ThirdBossFightObjects.Get() != null)
		{
			// The blocked ratio is zero only while the platforms are refreshed from 15 below the
			// standing index, and is restored afterwards.
			float originalRatio = ThirdBossFightObjects.Get().CustomSpawnCageTypeRatio.BlockedRatio;
			ThirdBossFightObjects.Get().CustomSpawnCageTypeRatio.BlockedRatio = 0f;
			ThirdBossFightObjects.Get().UpdatePlatform(_player3rdBossFightCtrl.StandPlatformIndex - 15);
			ThirdBossFightObjects.Get().CustomSpawnCageTypeRatio.BlockedRatio = originalRatio;
		}
	}

    /// <summary>
    /// The pending call is cancelled first so that two bomb loops never run at once; a new throw
    /// then happens immediately.
    /// </summary>
    internal void RestartBombThrowing()
    {
		this.RemoveDelayCall(DoThrowingBomb);
		DoThrowingBomb();
	}

    public void StartMiniBossFight(float scrollScreendelay, float throwingBombDelay)
	{
		this.SetDelayCall(scrollScreendelay, DoScrollingScreen);
		this.SetDelayCall(throwingBombDelay, DoThrowingBomb);
	}

	/// <summary>
	/// Computes the scroll from the cage layout and tweens the camera linearly, stopping the fight
	/// when the tween completes.
	/// </summary>
	private void DoScrollingScreen()
	{
		BossFightCageCtrl firstCage = ThirdBossFightObjects.Get().GetPlatform(0);
		BossFightCageCtrl lastCage = ThirdBossFightObjects.Get().GetPlatform(_usingParam.TotalCageAmounts - 1);
		// The distance is the height from the first cage to the last plus GoalOffsetY. For
		// example, 300 units over a 60 s ScrollingDuration gives a speed of 5 per second.
		float cameraMoveY = lastCage.transform.position.y - firstCage.transform.position.y + _usingParam.GoalOffsetY;
		_cameraMoveSpeed = cameraMoveY / _usingParam.ScrollingDuration;

		// DOMoveY goes to the absolute Y equal to that distance, not to the current Y plus the
		// distance.
		_cameraMoveTween = _stageCamera.transform.DOMoveY(cameraMoveY, _usingParam.ScrollingDuration).SetEase(Ease.Linear).OnComplete(() =>
		{
			StopMiniBossFight();
		});
	}

	/// <summary>
	/// Called once per stage from DoThrowingBomb. It applies the stage's spawn ratio, refreshes the
	/// platforms from the highest climb index, and schedules the next throw instead of throwing
	/// now.
	/// </summary>
	private void DoThrowingBombInitial()
	{
		float bombExplosionDelay = 5f;

		if (_player3rdBossFightCtrl.StandPlatformIndex >= _thirdPhaseCageGateIndex)
		{
			_3rdStageinitialized = true;
			ThirdBossFightObjects.Get().CustomSpawnCageTypeRatio = _usingParam.ThirdStageSpawnCageTypeRatio;
			ThirdBossFightObjects.Get().UpdatePlatform(_player3rdBossFightCtrl.HighestClimbCageIndex);
			// The third stage waits its between-throw delay plus 2 s, the second stage waits its
			// plain delay, and 5 s is left as the fallback below both gates.
			bombExplosionDelay = _usingParam.ThirdDelayBetweenEachBombThrowing + 2f;

			if (!_usingParam.ThirdStageThrowingBombs)
            {
				this.SetDelayCall(bombExplosionDelay, DoThrowingBomb);
				return;
			}
		}
		else if (_player3rdBossFightCtrl.StandPlatformIndex >= _secondPhaseCageGateIndex)
		{
			_2ndStageinitialized = true;
			ThirdBossFightObjects.Get().CustomSpawnCageTypeRatio = _usingParam.SecondStageSpawnCageTypeRatio;
			ThirdBossFightObjects.Get().UpdatePlatform(_player3rdBossFightCtrl.HighestClimbCageIndex);
			bombExplosionDelay = _usingParam.SecondDelayBetweenEachBombThrowing;
			if (!_usingParam.SecondStageThrowingBombs)
			{
				this.SetDelayCall(bombExplosionDelay, DoThrowingBomb);
				return;
			}
		}

		this.SetDelayCall(bombExplosionDelay, DoThrowingBomb);
	}

	/// <summary>
	/// Picks the stage by standing index, with the third gate checked first so it wins when both
	/// gates are passed. It throws the current set and reschedules itself, which keeps the loop
	/// alive until RemoveDelayCall.
	/// </summary>
	private void DoThrowingBomb()
	{
		float bombExplosionDelay = -1f;
		float bombExplosionNextCallDelay = 5f;
		FirstMiniBossFightThrowingSetIndex[] sets;
		if (_player3rdBossFightCtrl.StandPlatformIndex >= _thirdPhaseCageGateIndex)
		{
			if (!_3rdStageinitialized)
			{
				DoThrowingBombInitial();
				return;
			}
			bombExplosionDelay = _usingParam.ThirdBombFlyingDuration;
			sets = _usingParam.ThirdStageBombthrowingSets;
			bombExplosionNextCallDelay = _usingParam.ThirdDelayBetweenEachBombThrowing;

			// When third-stage throwing is off, the loop only polls again after
			// Start3rdBombThrowingDelay.
			if (!_usingParam.ThirdStageThrowingBombs)
			{
				this.SetDelayCall(_usingParam.Start3rdBombThrowingDelay, DoThrowingBomb);
				return;
			}
		}
		else if (_player3rdBossFightCtrl.StandPlatformIndex >= _secondPhaseCageGateIndex)
		{
			if (!_2ndStageinitialized)
			{
				DoThrowingBombInitial();
				return;
			}
			bombExplosionDelay = _usingParam.SecondBombFlyingDuration;
			sets = _usingParam.SecondStageBombthrowingSets;
			bombExplosionNextCallDelay = _usingParam.SecondDelayBetweenEachBombThrowing;
			if (!_usingParam.SecondStageThrowingBombs)
			{
				this.SetDelayCall(bombExplosionNextCallDelay, DoThrowingBomb);
				return;
			}
		}
		else
		{
			bombExplosionDelay = _usingParam.FirstBombFlyingDuration;
			bombExplosionNextCallDelay = _usingParam.FirstDelayBetweenEachBombThrowing;
			sets = _usingParam.FirstStageBombthrowingSets;
			if (!_usingParam.FirstStageThrowingBombs)
			{
				this.SetDelayCall(bombExplosionNextCallDelay, DoThrowingBomb);
				return;
			}
		}

		// Wraps the index. With 4 sets, index 4 becomes 0, and an index left over from a longer
		// array of an earlier stage also returns to 0. An empty array would throw on the indexing
		// below.
		_currentThrowIndex = _currentThrowIndex >= sets.Length ? 0 : _currentThrowIndex;
		// Each direction in the set spawns one bomb, using the stage's flying duration.
		IList<eBombDirection> throwDirs = sets[_currentThrowIndex].GetThrowBombDirection();

		for (int i = 0; i < throwDirs.Count; i++)
		{
			eBombDirection dir = throwDirs[i];
			SpawnBomb(dir, bombExplosionDelay);
		}

		_currentThrowIndex++;

		this.SetDelayCall(bombExplosionNextCallDelay, DoThrowingBomb);
	}

	private void Update()
	{
		// After the game ends or outside this strategy, nothing is tracked.
		if (PrototypePhase4Manager.Instance.IsGameEnd)
			return;

		if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.THIRD_MINI_BOSS_FIGHT)
			return;

		_player3rdBossFightCtrl.HighestClimbCageIndex = GetHighestVisibleCageIndex();

		// The caution bar shows exactly when the player cannot move down.
		bool canMoveDown = !_player3rdBossFightCtrl.IsAbleToMoveDown();
		if (canMoveDown)
			UILowScreenCautionBar.Get().Activate();
		else
			UILowScreenCautionBar.Get().Deactivate();

		// With no costume meshes, this frame skips the fall check and the end-of-scroll checks as
		// well.
		Renderer[] playerRenderers = PlayerCtrlPhase4.Instance.CostumeCtrl.GetCurrentCostume().GetMeshes(eBitCostumePart.ALL);
		if (playerRenderers.Length == 0)
			return;

		// A fall is punished when the highest visible cage is more than 9 above the standing one,
		// the first mesh is off-screen and input is unlocked. For example, with highest 30 and
		// standing 20 the player takes damage, gains invincibility, and is moved to cage 22, which
		// is emptied first.
		if (_player3rdBossFightCtrl.HighestClimbCageIndex - _player3rdBossFightCtrl.StandPlatformIndex > 9 && !playerRenderers[0].IsVisibleFrom(Camera.main) && !_player3rdBossFightCtrl.LockInput)
        {
			PlayerCtrlPhase4.Instance.PimmHPCtrl.ReduceHP(_usingParam.FallingDamage, 0f);
			PlayerCtrlPhase4.Instance.EnableInvincible(EllerelParameter.Instance.UsingParam.ThirdMiniBossFightParameter.GetHitInvincibilityTime);
			ThirdBossFightObjects.Get().SetCageType(GetHighestVisibleCageIndex() - 8, eBossFightCage.EMPTY, false);
			_player3rdBossFightCtrl.MoveToPlatform(GetHighestVisibleCageIndex() - 8, true);
		}

		// Input is locked at 96.5% of the scroll and the mini-bosses are signalled at 97.5%; both
		// methods act only once.
		if (_cameraMoveTween.ElapsedPercentage(true) >= 0.965f)
			LockInputAndMoveToCenter();

		if (_cameraMoveTween.ElapsedPercentage(true) >= 0.975f)
			SetMiniBossAnimatorParameter();
	}

	/// <summary>
	/// Publishes the camera delta, for example a move from y 100 to 100.5 gives (0, 0.5, 0) plus
	/// any x change. The delta is zero when the game has ended or another strategy is active.
	/// </summary>
	private void LateUpdate()
	{
		if (PrototypePhase4Manager.Instance.IsGameEnd)
		{
			_cameraMove = Vector3.zero;
			return;
		}

		if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.THIRD_MINI_BOSS_FIGHT)
		{
			_cameraMove = Vector3.zero;
			return;
		}

		_cameraMove = _stageCamera.transform.position - _preCameraPosition;
		_cameraMove.z = 0;
		_preCameraPosition = _stageCamera.transform.position;
	}

	/// <summary>
	/// One-shot end-of-scroll step. It stops the bomb loop, locks input, and moves the player to an
	/// emptied cage 11 below the total, for example cage 49 with 60 cages.
	/// </summary>
	private void LockInputAndMoveToCenter()
	{
		if (_hasLockInputAndMoveToCenter)
			return;

		_hasLockInputAndMoveToCenter = true;

		_player3rdBossFightCtrl.Animator.SetFloat(HashIDs.PimIdleType, 0f);
		this.RemoveDelayCall(DoThrowingBomb);
		_player3rdBossFightCtrl.LockPlayerInput();
		ThirdBossFightObjects.Get().SetCageType(_usingParam.TotalCageAmounts - 11, eBossFightCage.EMPTY, false);
		_player3rdBossFightCtrl.MoveToPlatform(_usingParam.TotalCageAmounts - 11, true);

		IList<RunnerBossProjectileObject> objectsAboutToBeDestroyed = new List<RunnerBossProjectileObject>();
		// Projectiles at or above the player's height are collected first and then destroyed
		// immediately, so none of them reach the now locked player.
		RunnerBossProjectileObject[] objects = FindObjectsOfType<RunnerBossProjectileObject>();

		for (int i = 0; i < objects.Length; i++)
		{
			RunnerBossProjectileObject currentObject = objects[i];
			if (currentObject.transform.position.y >= PlayerCtrlPhase4.Instance.transform.position.y)
				objectsAboutToBeDestroyed.Add(currentObject);
		}

		foreach (RunnerBossProjectileObject objectAboutToBeDestroyed in objectsAboutToBeDestroyed)
			DestroyImmediate(objectAboutToBeDestroyed.gameObject);

		objectsAboutToBeDestroyed.Clear();
		objectsAboutToBeDestroyed = null;
	}

	/// <summary>
	/// Fires the DoNext trigger once on every mini-boss animator.
	/// </summary>
	private void SetMiniBossAnimatorParameter()
	{
		if (_hasSetMiniBossAnimatorParameter)
			return;

		_hasSetMiniBossAnimatorParameter = true;
		foreach (Animator animator in _miniBossAnimators)
			animator.SetTrigger(HashIDs.DoNext);
	}

	private int GetLowestVisibleCageIndex()
	{
		int cageIndex = 0;
		for (int i = 0; i < _usingParam.TotalCageAmounts; i++)
		{
			Renderer cageRenderer = _cageRenderers[i];
			if (cageRenderer.IsVisibleFrom(Camera.main))
			{
				cageIndex = i;
				break;
			}
		}

		int fullFloor = cageIndex / 3;
		int floor = cageIndex % 3;
		if (floor > 0)
			cageIndex = (fullFloor + 1) * 3;

		cageIndex = Mathf.Clamp(cageIndex, 0, _usingParam.TotalCageAmounts);
		return cageIndex;
	}

	/// <summary>
	/// Scans from the top cage down and stops at index 1, so cage 0 is never tested. If nothing is
	/// visible, the result is 0, which the clamp turns into 9.
	/// </summary>
	private int GetHighestVisibleCageIndex()
	{
		int cageIndex = 0;
		for (int i = _usingParam.TotalCageAmounts - 1; i > 0; i--)
		{
			Renderer cageRenderer = _cageRenderers[i];
			if (cageRenderer.IsVisibleFrom(Camera.main))
			{
				cageIndex = i;
				break;
			}
		}

		// The index is rounded up to the next multiple of 3: 13 becomes 15 and 12 stays 12. The
		// clamp keeps the result between 9 and TotalCageAmounts, so it can equal the cage count.
		int fullFloor = cageIndex / 3;
		int floor = cageIndex % 3;
		if (floor > 0)
			cageIndex = (fullFloor + 1) * 3;

		cageIndex = Mathf.Clamp(cageIndex, 9, _usingParam.TotalCageAmounts);
		return cageIndex;
	}

	/// <summary>
	/// LEFT maps to -15, CENTER to 0, and RIGHT or any other value to +15 on the x offset.
	/// </summary>
	private void SpawnBomb(eBombDirection direction, float duration)
	{
		float directionX = 0f;
		switch (direction)
		{
			case eBombDirection.LEFT:
				directionX = -15f;
				break;
			case eBombDirection.CENTER:
				directionX = 0f;
				break;
			case eBombDirection.RIGHT:
			default:
				directionX = 15f;
				break;
		}

		SpawnBomb(directionX, duration);
	}

	private void SpawnBomb(float offSetX, float duration = -1f)
	{
		// A duration of -1 means the first-stage flying duration is used.
		duration = duration == -1f ? _usingParam.FirstBombFlyingDuration : duration;

		GameObject go = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.THIRD_MINI_BOSS_PROJECTILE);
        RunnerBossProjectileObject obj = go.GetComponent<RunnerBossProjectileObject>();
        obj.Initial();
        go.transform.position = _highCenterPoint.position + new Vector3(offSetX,0,0);
		obj.SetObject(eBossProjectileType.BOMB);

		// Bombs start at the high centre point plus the offset and fall 150 units linearly over
		// the duration.
		Vector3 targetPos = go.transform.position + new Vector3(0, -150, 0);
		Vector3 rndAxis = new Vector3(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100));
		rndAxis = rndAxis.normalized;
		float rndValue = UnityEngine.Random.Range(5f, 10f);

		// On each tween update the bomb spins by a random 5 to 10 degrees around a random axis,
		// except while time is paused. The object is destroyed when the tween completes.
		go.transform.DOMove(targetPos, duration).SetUpdate(false).SetEase(Ease.Linear).OnUpdate(() =>
		{
			if (Time.timeScale == 0)
				return;
			obj.CurrentObject.transform.Rotate(rndAxis, rndValue);
		}).OnComplete(() =>
		{
			Destroy(go);
		});
		
	}

	private void HideBombBags()
	{
		foreach (GameObject go in _bombBags)
			go.SetActive(false);
	}

	/// <summary>
	/// Starts the ending. It plays a particle at the boss, creates seed explosions at the first two
	/// mini-boss animators (so at least two are needed), and starts the seed reward. Two seconds
	/// later, if this strategy is still active, the bomb bags are hidden and the player's ending
	/// runs 1 s after that.
	/// </summary>
	public void DoVanishBomb(Animator bossAnimator)
	{
		Vector3 particlePos = bossAnimator.transform.position;
		EllerelEffects.Get().EnableOnceParticle(_endBombExplosionEffect.particles.gameObject, particlePos);

		bossAnimator.SetDelayCall(2f, () =>
		{
			if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.THIRD_MINI_BOSS_FIGHT)
				return;

			HideBombBags();
			this.SetDelayCall(1f, DoPimmEndingAction);
		});

		PrototypePhase4Manager.Instance.CreateSeedExplosion(_miniBossAnimators[0].gameObject.transform, new Vector3(30f, 0, 0), false);
		PrototypePhase4Manager.Instance.CreateSeedExplosion(_miniBossAnimators[1].gameObject.transform, new Vector3(-10f, 0, 20f), false);

		StartCoroutine("AddSeedsReward");

		// The achievement value of 125 is the same as the number of seeds the coroutine adds.
		AchievementDataMgr.Instance.SetAchievementDataValue("ACHIEVE06", 125);
	}

	/// <summary>
	/// Adds one seed every 0.02 s, which gives 125 seeds over about 2.5 s.
	/// </summary>
	private IEnumerator AddSeedsReward()
	{
		for (int i = 0; i < 125; i++)
		{
			UICollectedSeed.Get().Plus(1);
			yield return new WaitForSeconds(0.02f);
		}
	}

	/// <summary>
	/// One-shot chain: the player moves up, then right after 0.5 s, then after another 0.5 s plays
	/// the unlock trigger and moves to the elevator goal in 0.15 s. After a further 1.5 s the
	/// results and the completion event follow.
	/// </summary>
	private void DoPimmEndingAction()
    {
		if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.THIRD_MINI_BOSS_FIGHT)
			return;

		if (_hasPimmEndingAction)
			return;

		_hasPimmEndingAction = true;

		_player3rdBossFightCtrl.MoveUp();
		this.SetDelayCall(0.5f, () =>
		{
            _player3rdBossFightCtrl.MoveRight();
            this.SetDelayCall(0.5f, () =>
            {
                Transform playerTransform = _player3rdBossFightCtrl.transform;

                _player3rdBossFightCtrl.Animator.SetTrigger(HashIDs.DoUnlockCage);
                playerTransform.DOMove(_elevatorGoal.position, 0.15f).OnComplete(() =>
				{
                    this.SetDelayCall(1.5f, () =>
                    {
                        // The player is put into the dummy state before progression checks run and
                        // the stage-clear UI opens.
                        PlayerCtrlBossFightExt player = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlBossFightExt>();
                        player.EnterDummyState();

                        if (SceneMenuMgr.Instance.ProgressPrototype)
                        {
                            PrototypePhase4Manager.Instance.CheckChallengeRewardCitizens();
                            StageDataMgr.Instance.CheckWorldProgression();
                        }

                        AchievementDataMgr.Instance.SetAchievementDataValue("ACHIEVE03", 2);
                        UIFighterResult.Instance.StageClearUIOpen();
                        
                        OnThirdMiniBossFightPhaseOneCompleteEvent.TryInvoke();
                    });
                });
            });
        });
    }

	/// <summary>
	/// Lazy lookup; Initial is called only when the instance is found here. An instance already set
	/// by Awake is returned without running it.
	/// </summary>
	public static ThirdMiniBossFightManager Get()
	{
		if (ms_Instance == null)
		{
			ms_Instance = FindObjectOfType<ThirdMiniBossFightManager>();
			if (ms_Instance != null)
				ms_Instance.Initial();
		}

		return ms_Instance;
	}
}
