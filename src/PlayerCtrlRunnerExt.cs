/*
 * Drives the player character in runner-style stages. Each physics step moves the root forward
 * along +Z at the horizontal speed times a multiplier, while a hidden locator holds the jump
 * height that the visible model copies. Awake builds that locator and two trigger volumes under
 * the body. Static strategy events switch runner mode on and off: they swap animator controllers,
 * re-subscribe touch input, and turn off the helper colliders for boss fights. Touch drags are
 * turned into swipe events, and tweens on the dash/skid speed component give boosts and skids; the
 * parameters read in Start must be loaded before any of these run.
 */
using DG.Tweening;using Ellerel.Character.CustomStructure;using Ellerel.Parameter.CustomStructure;using Lean;using UnityEngine;using UnityEngine.SceneManagement;using Character.State;using Character.State.Pim;using Character.State.Pim.Runner;using System;using System.Collections;using System.Collections.Generic;



public class PlayerCtrlRunnerExt : BaseCharacterCtrl
{
	/// <summary>
	/// Forward axis; MovingPlayer only ever moves the root along +Z.
	/// </summary>
	public static readonly Vector3 H_DIR = new Vector3(0f, 0f, 1f);

	private static readonly Vector3 V_DIR = new Vector3(0f, 1f, 0f);

	private const float HURT_INVINCIBLE_DURATION = 0.4f;

	/// <summary>
	/// Accumulated drag length that OnDrag needs before it classifies a swipe; shorter drags raise
	/// nothing.
	/// </summary>
	private const float DRAG_INPUT_RANGE = 20f;

	private PlayerRunnerHSpeed _hSpeeds = new PlayerRunnerHSpeed();

	private PlayerRunnerVSpeed _vSpeeds = new PlayerRunnerVSpeed();

	/// <summary>
	/// When false, SyncHeightPosition leaves the visible model where it is, so the locator's height
	/// stops driving it.
	/// </summary>
	private bool _enableSyncHeightPosition = true;

	/// <summary>
	/// Model world position recorded before each move and on entering runner mode; only
	/// OnDrawGizmos reads it.
	/// </summary>
	private Vector3 _prevColliderPosition = Vector3.zero;

	[ContextMenuItem("RelocateStandPoint", "RelocateStandPoint")]
	[SerializeField]
	private PlayerRunnerBelowRaycast _belowRaycast;

	[SerializeField]
	private RuntimeAnimatorController _defaultAnimatorController;

	[SerializeField]
	private RuntimeAnimatorController _defaultScooterAnimatorController;

	[SerializeField]
	private bool _debugFeatures;

	/// <summary>
	/// Floor colliders switched off through AddIgnoreCollider, kept so they can be re-enabled later
	/// and used for the height-group check.
	/// </summary>
	private IList<Collider> _ignoreFloorColliders;

	private EnemyCtrlRunnerExt _currentTargetEnemy;

	private Animator _scooterAnimator;

	/// <summary>
	/// Child of the root whose local position carries the jump height; SyncHeightPosition copies it
	/// onto the model.
	/// </summary>
	private Transform _hideJumpLocator;

	private CapsuleCollider _hideJumpCollider;

	private GameObject _hideGoCollider;

	private CharacterStateMachine _charStateMachine;

	/// <summary>
	/// Holds whichever dash or skid tween stage is running, so DoResetSpeedTween can kill it; Awake
	/// seeds it with a dummy tween so Kill has a tween before any boost or skid.
	/// </summary>
	private Tween _speedTween;

	private const float ACCEL_Y = -0.5f;

	private float _speedX;

	private float _speedY;

	/// <summary>
	/// Scales every movement step; set from the shared parameters in Start and lowered for a while
	/// by ObstacleSlowDown.
	/// </summary>
	private float SpeedMultiplier;

	protected CapsuleCollider _bodyCollider;

	private bool _isInvincible;

	private bool _isDashAble;

	private bool _isJumpAble;

	private bool _isOnPlatform;

	private bool _isControlLock;

	private bool _stopMoving;

	private bool _isStayingInHurtObstacle;

	private ePlatformType _standPlatformType;

	private RunnerParametersStructure _runnerParams;

	private BoxCollider _throughPlatformCollider;

	private bool _enableDragInput;

	private Vector2 _accuDragVector;

	/// <summary>
	/// Local position forced onto the world joint every LateUpdate while a runner strategy is
	/// active.
	/// </summary>
	private Vector3 _fixedWorldJointLocalPos = new Vector3(0f, -1f, 0f);

	private Transform _worldJoint;

	/// <summary>
	/// Set by the first ShowRunnerResult call, so the result sequence runs only once.
	/// </summary>
	private bool isShowResult;

	public Animator Animator => _animator;

	public PlayerRunnerHSpeed HSpeeds => _hSpeeds;

	public PlayerRunnerVSpeed VSpeeds => _vSpeeds;

	public BoxCollider ThroughPlatformCollider => _throughPlatformCollider;

	public Animator ScooterAnimator
	{
		get
		{
			return _scooterAnimator;
		}
		set
		{
			_scooterAnimator = value;
		}
	}

	public bool IsInvincible => _isInvincible;

	public bool IsOnPlatform
	{
		get
		{
			return _isOnPlatform;
		}
		set
		{
			_isOnPlatform = value;
		}
	}

	public bool IsDashAble
	{
		get
		{
			return _isDashAble;
		}
		set
		{
			_isDashAble = value;
		}
	}

	public bool IsJumpAble
	{
		get
		{
			return _isJumpAble;
		}
		set
		{
			_isJumpAble = value;
		}
	}

	public bool IsControlLock
	{
		get
		{
			return _isControlLock;
		}
		set
		{
			_isControlLock = value;
		}
	}

	public bool IsStayingInHurtObstacle => _isStayingInHurtObstacle;

	public Transform JumpLocator => _hideJumpLocator;

	public EnemyCtrlRunnerExt CurrentTargetEnemy => _currentTargetEnemy;

	public ePlatformType StandPlatformType
	{
		get
		{
			return _standPlatformType;
		}
		set
		{
			_standPlatformType = value;
		}
	}

	public Vector3 FixedWorldJointLocalPos
	{
		get
		{
			return _fixedWorldJointLocalPos;
		}
		set
		{
			_fixedWorldJointLocalPos = value;
		}
	}

	public CharacterStateMachine CharStateMachine => _charStateMachine;

	public Action StartJumpUpAnimEvent;
	public Action EndJumpUpAnimEvent;
	public Action EndJumpFallAnimEvent;
	public Action DoPositiveActionEvent;
	public Action DoDashEvent;
	public Action DoSlideEvent;
	public Action<Collider> OnBodyTriggerEnterEvent;
	public Action<Collider> OnBodyTriggerStayEvent;
	public Action<Collider> OnBodyTriggerExitEvent;
	public Action<LeanFinger> OnSwipeUpEvent;
	public Action<LeanFinger> OnSwipeRightEvent;
	public Action<LeanFinger> OnSwipeDownEvent;
	public Action<LeanFinger> OnSwipeLeftEvent;

	/// <summary>
	/// Passes the body's trigger callback on to subscribers; does nothing when none are attached.
	/// </summary>
	public void OnBodyTriggerEnter(Collider other)
	{
		if (this.OnBodyTriggerEnterEvent != null)
		{
			this.OnBodyTriggerEnterEvent(other);
		}
	}

	public void OnBodyTriggerStay(Collider other)
	{
		if (this.OnBodyTriggerStayEvent != null)
		{
			this.OnBodyTriggerStayEvent(other);
		}
	}

	public void OnBodyTriggerExit(Collider other)
	{
		if (this.OnBodyTriggerExitEvent != null)
		{
			this.OnBodyTriggerExitEvent(other);
		}
	}

	public void DoPositiveAction()
	{
		this.DoPositiveActionEvent.TryInvoke();
	}

	public void DoDash()
	{
		this.DoDashEvent.TryInvoke();
	}

	public void StartJumpUpAnim()
	{
		if (this.StartJumpUpAnimEvent != null)
		{
			this.StartJumpUpAnimEvent();
		}
	}

	public void EndJumpUpAnim()
	{
		if (this.EndJumpUpAnimEvent != null)
		{
			this.EndJumpUpAnimEvent();
		}
	}

	public void EndJumpFallAnim()
	{
		if (this.EndJumpFallAnimEvent != null)
		{
			this.EndJumpFallAnimEvent();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		_isDashAble = true;
		_isJumpAble = true;
		_isInvincible = false;
		_isOnPlatform = false;
		_ignoreFloorColliders = new List<Collider>();
		// The body capsule and the world joint are looked up under this Animator, so the model
		// hierarchy must contain both.
		this._animator = GetComponentInChildren<Animator>();
		_speedTween = HamsterdamExtensions.CreateDummyTween();
		_bodyCollider = this._animator.GetComponentInChildren<CapsuleCollider>();
		_worldJoint = this._animator.transform.Find("Pim_WorldJoint");
		GameObject gameObject = new GameObject();
		gameObject.name = "HideJumpLocator";
		gameObject.layer = LayerMask.NameToLayer("Player");
		gameObject.transform.SetParent(base.transform);
		_hideJumpLocator = gameObject.transform;
		// The locator's trigger capsule copies the body capsule's center, radius, height and axis,
		// so it covers the same shape as the body.
		_hideJumpCollider = gameObject.AddComponent<CapsuleCollider>();
		_hideJumpCollider.isTrigger = true;
		_hideJumpCollider.center = _bodyCollider.center;
		_hideJumpCollider.radius = _bodyCollider.radius;
		_hideJumpCollider.height = _bodyCollider.height;
		_hideJumpCollider.direction = _bodyCollider.direction;
		_hideGoCollider = new GameObject();
		_hideGoCollider.name = "HideGoCollider";
		_hideGoCollider.layer = LayerMask.NameToLayer("HiddenLayer");
		_hideGoCollider.AddComponent<CountingPassedSeeds>();
		// A kinematic rigidbody lets this trigger box report contacts while it moves with its
		// parent rather than by physics.
		Rigidbody rigidbody = _hideGoCollider.AddComponent<Rigidbody>();
		rigidbody.isKinematic = true;
		BoxCollider boxCollider = _hideGoCollider.AddComponent<BoxCollider>();
		boxCollider.isTrigger = true;
		boxCollider.size = new Vector3(10f, 200f, 5f);
		// Parented to the body collider's transform, so the 10 x 200 x 5 box travels with the
		// model.
		_hideGoCollider.transform.SetParent(_bodyCollider.transform);
		gameObject = new GameObject();
		gameObject.name = "ThroughPlatformCollider";
		gameObject.layer = LayerMask.NameToLayer("HiddenLayer");
		rigidbody = gameObject.AddComponent<Rigidbody>();
		rigidbody.isKinematic = true;
		_throughPlatformCollider = gameObject.AddComponent<BoxCollider>();
		_throughPlatformCollider.isTrigger = true;
		_throughPlatformCollider.size = new Vector3(10f, 12.5f, 30f);
		gameObject.transform.SetParent(_bodyCollider.transform);
		_charStateMachine = GetComponent<CharacterStateMachine>();
		// These events are static and outlive this object, hence the matching removals in
		// OnDestroy.
		TestRunnerStrategy.OnEnterRunnerStrategyEvent += OnEnterRunnerStrategyHandler;
		TestRunnerStrategy.OnExitRunnerStrategyEvent += OnExitRunnerStrategyHandler;
		ThirdBossFight_RunnerStageStrategy.OnEnterThirdBossFight_RunnerStageStrategyEvent += OnEnterThirdBossRunnerStrategyHandler;
		ThirdBossFightStrategy.OnEnterThirdBossFightStrategyEvent += OnEnterThirdBossFightStrategyHandler;
		ThirdMiniBossFightStrategy.OnEnterThirdMiniBossFightStrategyEvent += OnEnterThirdMiniBossFightStrategyHandler;
	}

	protected override void Start()
	{
		base.Start();
		// Runner parameters are read here, after every Awake, and the speed tweens rely on them.
		_runnerParams = HamsterdamParameter.Instance.UsingParam.RunnerParameters;
		SetSpeedMultiplier(HamsterdamParameter.Instance.UsingParam.PimmSpeedMultiplier);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		LeanTouch.OnDrag -= OnDrag;
		LeanTouch.OnFingerUp -= OnFingerUp;
		LeanTouch.OnFingerDown -= OnFingerDown;
		TestRunnerStrategy.OnEnterRunnerStrategyEvent -= OnEnterRunnerStrategyHandler;
		TestRunnerStrategy.OnExitRunnerStrategyEvent -= OnExitRunnerStrategyHandler;
		ThirdBossFight_RunnerStageStrategy.OnEnterThirdBossFight_RunnerStageStrategyEvent -= OnEnterThirdBossRunnerStrategyHandler;
		ThirdBossFightStrategy.OnEnterThirdBossFightStrategyEvent -= OnEnterThirdBossFightStrategyHandler;
		ThirdMiniBossFightStrategy.OnEnterThirdMiniBossFightStrategyEvent -= OnEnterThirdMiniBossFightStrategyHandler;
	}

	protected override void Update()
	{
		base.Update();
		if (GameplayStrategy.Get().IsRunnerStrategy())
		{
		}
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();
		if (GameplayStrategy.Get().IsRunnerStrategy())
		{
			// LateUpdate runs after animation each frame, so any offset an animation gives the
			// world joint is replaced with the fixed value.
			_worldJoint.localPosition = this._fixedWorldJointLocalPos;
		}
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		if (_debugFeatures)
		{
			DebugFeatureUpdate();
		}
		// Movement runs only in the three listed strategies, and only while StopMoving has not
		// paused it.
		if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.TEST_RUNNER && GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.RUNNER_BOSS_FIGHT && GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.SECOND_MINI_BOSS_FIGHT)
		{
		}
		else if (!_stopMoving)
		{
			MovingPlayer();
		}
	}

	public Animator GetAnimator()
	{
		return _animator;
	}

	public void EnableInvincible()
	{
		_isInvincible = true;
	}

	public void DisableInvincible()
	{
		_isInvincible = false;
	}

	public void UpdateStayTimeInHurtObstacle(float stayDuration = 0.1f)
	{
		this._isStayingInHurtObstacle = true;
		// Each call cancels the pending reset and schedules a new one; e.g. calls every 0.05 s
		// with the default 0.1 s keep the flag true until 0.1 s after the last call.
		this.RemoveDelayCall(SetStayingInHurtObstacleFasle);
		this.SetDelayCall(stayDuration, SetStayingInHurtObstacleFasle);
	}

	private void SetStayingInHurtObstacleFasle()
	{
		this._isStayingInHurtObstacle = false;
	}

	public void DoHurtInvincibleProcess()
	{
		this._isInvincible = true;
		// Invincibility ends 0.4 s later through DisableHurtInvincible.
		this.SetDelayCall(0.4f, DisableHurtInvincible);
	}

	private void DisableHurtInvincible()
	{
		this._isInvincible = false;
	}

	private void OnExitRunnerStrategyHandler()
	{
		if (this._scooterAnimator != null)
		{
			// Once Unity destroys the scooter, this field compares equal to null, so the scooter
			// null checks in this class skip it.
			UnityEngine.Object.Destroy(this._scooterAnimator.gameObject);
		}
	}

	private void OnEnterRunnerStrategyHandler()
	{
		Debug.Log(this._animator.name + " replaced runner animator");
		this._prevColliderPosition = this._animator.transform.position;
		PlayerCtrlTransitionExt componentInChildren = GetComponentInChildren<PlayerCtrlTransitionExt>();
		// A scooter animator is taken from a child transition controller when one exists;
		// otherwise any earlier reference is kept.
		if (componentInChildren != null && componentInChildren.Scooter != null)
		{
			this._scooterAnimator = componentInChildren.Scooter.Animator;
		}
		this._animator.runtimeAnimatorController = this._defaultAnimatorController;
		if (this._scooterAnimator != null)
		{
			this._scooterAnimator.runtimeAnimatorController = this._defaultScooterAnimatorController;
		}
		TargetFacing component = this._animator.GetComponent<TargetFacing>();
		component.SetIsTargeting(false);
		// Clearing the model's local offset and rotation places it back on the root before runner
		// movement starts.
		this._animator.transform.localPosition = Vector3.zero;
		this._animator.transform.localRotation = Quaternion.identity;
		// Each entry into a runner strategy removes the touch handlers before adding them, so
		// they stay subscribed once until OnDestroy.
		LeanTouch.OnDrag -= OnDrag;
		LeanTouch.OnFingerUp -= OnFingerUp;
		LeanTouch.OnFingerDown -= OnFingerDown;
		LeanTouch.OnDrag += OnDrag;
		LeanTouch.OnFingerUp += OnFingerUp;
		LeanTouch.OnFingerDown += OnFingerDown;
	}

	private void OnEnterThirdBossRunnerStrategyHandler()
	{
		OnEnterRunnerStrategyHandler();
	}

	private void OnEnterThirdBossFightStrategyHandler()
	{
		this._hideGoCollider.gameObject.SetActive(false);
		this._hideJumpCollider.gameObject.SetActive(false);
		this._throughPlatformCollider.gameObject.SetActive(false);
	}

	private void OnEnterThirdMiniBossFightStrategyHandler()
	{
		this._hideGoCollider.gameObject.SetActive(false);
		this._hideJumpCollider.gameObject.SetActive(false);
		this._throughPlatformCollider.gameObject.SetActive(false);
	}

	public void SetCurrentTargetEnemy(EnemyCtrlRunnerExt enemy)
	{
		_currentTargetEnemy = enemy;
	}

	public void ClearCurrentTargetEnemy()
	{
		_currentTargetEnemy = null;
	}

	public void DoGoThroughStageProcess()
	{
		// Stops the runner, locks control and zeroes horizontal speed before moving the model, so
		// nothing pushes it while it is being reset.
		RunnerExtendManager.Get().Deactivate();
		this._charStateMachine.SetState(new DummyState());
		IsControlLock = true;
		this.HSpeeds.AbsSpeed = 0f;
		// RelocateStandPoint still tilts the world joint toward the ground normal; its locator
		// placement is overwritten by the zeroing on the next line.
		RelocateStandPoint();
		this._hideJumpLocator.localPosition = Vector3.zero;
		this._animator.transform.localPosition = Vector3.zero;
		if (this._scooterAnimator != null)
		{
			this._scooterAnimator.transform.localPosition = Vector3.zero;
		}
		// All listed triggers are cleared before the positive reaction is set, so a queued jump,
		// fall, slide or hit trigger cannot play first.
		PlayerCtrlPhase4.Instance.AM.SetInteger("Acting", 0);
		PlayerCtrlPhase4.Instance.AM.ResetTrigger(HashIDs.Jump);
		PlayerCtrlPhase4.Instance.AM.ResetTrigger(HashIDs.Fall);
		PlayerCtrlPhase4.Instance.AM.ResetTrigger(HashIDs.DoSlide);
		PlayerCtrlPhase4.Instance.AM.ResetTrigger(HashIDs.DoBeKO);
		PlayerCtrlPhase4.Instance.AM.ResetTrigger(HashIDs.RunToIdle);
		PlayerCtrlPhase4.Instance.AM.ResetTrigger(HashIDs.ToGetHit);
		PlayerCtrlPhase4.Instance.AM.ResetTrigger(HashIDs.ToForceFall);
		PlayerCtrlPhase4.Instance.AM.ResetTrigger(HashIDs.DoPositiveReaction);
		if (this._scooterAnimator != null)
		{
			this._scooterAnimator.SetInteger("Acting", 0);
		}
		if (this._scooterAnimator != null)
		{
			this._scooterAnimator.ResetTrigger(HashIDs.Jump);
		}
		if (this._scooterAnimator != null)
		{
			this._scooterAnimator.ResetTrigger(HashIDs.Fall);
		}
		if (this._scooterAnimator != null)
		{
			this._scooterAnimator.ResetTrigger(HashIDs.DoSlide);
		}
		if (this._scooterAnimator != null)
		{
			this._scooterAnimator.ResetTrigger(HashIDs.DoBeKO);
		}
		if (this._scooterAnimator != null)
		{
			this._scooterAnimator.ResetTrigger(HashIDs.RunToIdle);
		}
		if (this._scooterAnimator != null)
		{
			this._scooterAnimator.ResetTrigger(HashIDs.ToGetHit);
		}
		if (this._scooterAnimator != null)
		{
			this._scooterAnimator.ResetTrigger(HashIDs.ToForceFall);
		}
		if (this._scooterAnimator != null)
		{
			this._scooterAnimator.ResetTrigger(HashIDs.DoPositiveReaction);
		}
		// Body and scooter get the same trigger and float, so both play the matching reaction.
		this._animator.SetTrigger(HashIDs.DoPositiveReaction);
		this._animator.SetFloat(HashIDs.GenericAnimType, 2f);
		if ((bool)this.ScooterAnimator)
		{
			this.ScooterAnimator.SetTrigger(HashIDs.DoPositiveReaction);
			this.ScooterAnimator.SetFloat(HashIDs.GenericAnimType, 2f);
		}
	}

	public void SetRotationVector(Vector3 upVector)
	{
		this._worldJoint.up = upVector;
	}

	public void RelocateStandPoint()
	{
		Vector3? hitPoint = _belowRaycast.GetHitPoint();
		// With no ground hit the locator and the joint keep their current pose.
		if (!hitPoint.HasValue)
		{
		}
		else
		{
			_hideJumpLocator.position = hitPoint.Value;
			Vector3 localPosition2 = _hideJumpLocator.localPosition;
			// Only the height is kept relative to the root; x and z go back to zero, so the model
			// stays on the running line.
			_hideJumpLocator.localPosition = new Vector3(0f, localPosition2.y, 0f);
			if (!_belowRaycast.Hitted)
			{
				Debug.Log("Hitted == false");
			}
			// The joint's up is set halfway between the model's up and the ground normal; e.g. up
			// (0,1,0) and normal (0,0.6,0.8) give (0,0.8,0.4) before Unity normalises it.
			SetRotationVector(Vector3.Lerp(this._animator.transform.up, _belowRaycast.GetHitPointNormal(), 0.5f));
		}
	}

	public void DoSpeedBoost(Action completeCallback = null)
	{
		DoResetSpeedTween();
		float dashDuration = _runnerParams.DashDuration;
		float dashIncreaseSpeed = _runnerParams.DashIncreaseSpeed;
		float dashDeceaseDuration = _runnerParams.DashDeceaseDuration;
		// Two chained stages: DashSkidSpeed rises from its current value to DashIncreaseSpeed over
		// DashDuration, then falls to 0 over DashDeceaseDuration, and only then does the callback
		// run. E.g. 0.3 s up and 1 s down give 1.3 s in total.
		_speedTween = DOTween.To(() => _hSpeeds.DashSkidSpeed, delegate (float speed)
		{
			_hSpeeds.DashSkidSpeed = speed;
		}, dashIncreaseSpeed, dashDuration).OnComplete(delegate
		{
			// The second stage is stored back in _speedTween, so DoResetSpeedTween can stop the
			// fall as well.
			_speedTween = DOTween.To(() => _hSpeeds.DashSkidSpeed, delegate (float speed)
			{
				_hSpeeds.DashSkidSpeed = speed;
			}, 0f, dashDeceaseDuration).OnComplete(delegate
			{
				DoResetSpeedTween();
				if (completeCallback != null)
				{
					completeCallback();
				}
			});
		});
	}

	public void DoSpeedSkid(Action completeCallback = null)
	{
		DoResetSpeedTween();
		float skidDecreaseSpeed = _runnerParams.SkidDecreaseSpeed;
		float skidDuration = _runnerParams.SkidDuration;
		float skidIncreaseDuration = _runnerParams.SkidIncreaseDuration;
		// A skid drives DashSkidSpeed down to the negative of SkidDecreaseSpeed over SkidDuration,
		// then back to 0 over SkidIncreaseDuration.
		_speedTween = DOTween.To(() => _hSpeeds.DashSkidSpeed, delegate (float speed)
		{
			_hSpeeds.DashSkidSpeed = speed;
		}, 0f - skidDecreaseSpeed, skidDuration).OnComplete(delegate
		{
			_speedTween = DOTween.To(() => _hSpeeds.DashSkidSpeed, delegate (float speed)
			{
				_hSpeeds.DashSkidSpeed = speed;
			}, 0f, skidIncreaseDuration).OnComplete(delegate
			{
			});
			// Unlike the boost, this callback runs as soon as the low point is reached, while the
			// recovery tween is still running.
			if (completeCallback != null)
			{
				completeCallback();
			}
		});
	}

	public void SetEnableSyncHeightPosition(bool enable)
	{
		this._enableSyncHeightPosition = enable;
	}

	public void SyncHeightPosition()
	{
		if (this._enableSyncHeightPosition)
		{
			// The model copies the locator's whole local position, so any x or z offset on the
			// locator moves the model as well.
			this._animator.transform.localPosition = this._hideJumpLocator.localPosition;
		}
	}

	public void DoResetSpeedTween()
	{
		this._speedTween.Kill();
	}

	public void StartMoving()
	{
		this._stopMoving = false;
	}

	public void StopMoving()
	{
		this._stopMoving = true;
	}

	public float GetCalcHSpeed()
	{
		return _hSpeeds.GetCalcSpeed();
	}

	private void DebugFeatureUpdate()
	{
		if (!SceneMenuMgr.ENABLE_KEYBOARD_TEST_FUNCTION) {
		}
		else if (Input.GetKeyDown(KeyCode.Q))
		{
			_charStateMachine.SetState(new Character.State.Pim.Runner.RunnerFall());
		}
	}

	private void OnFingerDown(LeanFinger finger)
	{
		// Each press starts a fresh accumulation, and only drags between finger down and finger up
		// count.
		_accuDragVector = Vector2.zero;
		_enableDragInput = true;
	}

	private void OnFingerUp(LeanFinger finger)
	{
		_enableDragInput = false;
	}

	private void OnDrag(Vector2 deltaPosion)
	{
		if (!_enableDragInput)
		{
		}
		else
		{
			_accuDragVector += deltaPosion;
			// Deltas add up until their length reaches 20; e.g. (8,0) twice gives 16 and nothing
			// happens, and a third (8,0) gives 24, which is classified.
			if (!(_accuDragVector.magnitude < DRAG_INPUT_RANGE))
			{
				float dragAngle = Vector2.Angle(new Vector2(0f, 1f), _accuDragVector);
				// The cross product's z is minus the drag's x, so leftward drags get 360 minus the
				// angle, which measures clockwise from up; e.g. (-30,0) gives 90, then 270.
				dragAngle = ((Vector3.Cross(new Vector2(0f, 1f), _accuDragVector).z > 0f) ? (360f - dragAngle) : dragAngle);
				// Resetting after each classification lets one long drag produce several swipes.
				_accuDragVector = Vector2.zero;
				// Up covers 315 to 45 degrees, down 135 to 225 and left 225 to 315; a boundary
				// value goes to the first band that matches in this order, e.g. exactly 45 counts
				// as up.
				if (dragAngle >= 315f || dragAngle <= 45f)
				{
					this.OnSwipeUpEvent.TryInvoke(null);
				}
				else if (dragAngle >= 45f && dragAngle <= 135f)
				{
				}
				else if (dragAngle >= 135f && dragAngle <= 225f)
				{
					this.OnSwipeDownEvent.TryInvoke(null);
				}
				else if (dragAngle >= 225f && dragAngle <= 315f)
				{
					this.OnSwipeLeftEvent.TryInvoke(null);
				}
			}
		}
	}

	private void MovingPlayer()
	{
		// Time.deltaTime returns the fixed step inside FixedUpdate; e.g. speed 10, step 0.02 and
		// multiplier 1.5 move the root 0.3 units along +Z.
		Vector3 step = H_DIR * _hSpeeds.GetCalcSpeed() * Time.deltaTime * SpeedMultiplier;
		// The model position is recorded before the height sync and the root move, so the gizmo
		// shows last step's start point.
		this._prevColliderPosition = this._animator.transform.position;
		SyncHeightPosition();
		base.transform.position += step;
	}

	private void SetSpeedMultiplier(float Multiplier)
	{
		this.SpeedMultiplier = Multiplier;
	}

	public void ResetSpeedMultiplier()
	{
		SetSpeedMultiplier(HamsterdamParameter.Instance.UsingParam.PimmSpeedMultiplier);
	}

	public void ObstacleSlowDown()
	{
		// Each slow-down cancels the pending restore and schedules a new one, so repeated hits
		// extend the slow period from the latest hit.
		SetSpeedMultiplier(HamsterdamParameter.Instance.UsingParam.ObstacleSlowDown_Speed);
		this.RemoveDelayCall(ResetSpeedMultiplier);
		this.SetDelayCall(HamsterdamParameter.Instance.UsingParam.ObstacleSlowDown_RecoveryOverTime, ResetSpeedMultiplier);
	}

	public void ShowRunnerResult()
	{
		if (isShowResult)
		{
		}
		else
		{
			isShowResult = true;
			ResetRunnerLayerWeight();
			FMODAudioManager.Get().StopLoopSound(FMODAudioManager.GetDefaultDesc().RunnerParams.ScooterLoopEvent);
			// Runner enemies still alive are destroyed, and entries already destroyed are skipped
			// before the list is cleared.
			for (int i = 0; i < PrototypePhase4Manager.Instance.RegularEnemiesInRunner.Count; i++)
			{
				if (PrototypePhase4Manager.Instance.RegularEnemiesInRunner[i] != null)
				{
					UnityEngine.Object.Destroy(PrototypePhase4Manager.Instance.RegularEnemiesInRunner[i].gameObject);
				}
			}
			PrototypePhase4Manager.Instance.RegularEnemiesInRunner.Clear();
			int currentCollected = UICollectedSeed.Get().CurrentCollected;
			Vector3 worldPosition = UICollectedSeed.Get().GetWorldPosition();
			Vector3 worldPosOfLabel = UIKilled.Instance.GetWorldPosOfLabel();
			// After the cleanup the player goes into the locked stage-exit reaction, and the bonus
			// panel opens 3 s later.
			DoGoThroughStageProcess();
			this.SetDelayCall(3f, UIBonusRunner.Instance.Active);
		}
	}

	public void AddIgnoreCollider(Collider collider)
	{
		// The collider is switched off at once; adding the same collider twice lists it twice, and
		// re-enabling it twice does no harm.
		collider.enabled = false;
		_ignoreFloorColliders.Add(collider);
	}

	public void ResetAllIgnoreCollider()
	{
		foreach (Collider ignoreFloorCollider in _ignoreFloorColliders)
		{
			// Colliders destroyed since they were added compare equal to null and are skipped; the
			// list is emptied either way.
			if (ignoreFloorCollider != null)
			{
				ignoreFloorCollider.enabled = true;
			}
		}
		_ignoreFloorColliders.Clear();
	}

	/// <summary>
	/// Returns true when any recorded collider's height is within 3 units of other's; an empty list
	/// gives false.
	/// </summary>
	public bool CheckSameGroupWithIgnoreColliders(Collider other)
	{
		bool result = false;
		foreach (Collider item in _ignoreFloorColliders)
		{
			if (!(item == null))
			{
				// E.g. a recorded floor at y = 10 matches other at y = 12.5 (gap 2.5) but not at y
				// = 13.5 (gap 3.5).
				if (Mathf.Abs(item.transform.position.y - other.transform.position.y) <= 3f)
				{
					result = true;
				}
			}
		}
		return result;
	}

	private void OnDrawGizmos()
	{
		if (Application.isPlaying)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawLine(_prevColliderPosition, this._animator.transform.position);
			Gizmos.DrawSphere(_prevColliderPosition, 0.5f);
		}
	}

	public void ResetRunnerLayerWeight()
	{
		// Layers 1 to 3 of the body and scooter animators are set to weight 0, and base layer 0 is
		// left as it is.
		this._animator.SetLayerWeight(1, 0f);
		this._animator.SetLayerWeight(2, 0f);
		this._animator.SetLayerWeight(3, 0f);
		if (this._scooterAnimator != null)
		{
			this._scooterAnimator.SetLayerWeight(1, 0f);
		}
		if (this._scooterAnimator != null)
		{
			this._scooterAnimator.SetLayerWeight(2, 0f);
		}
		if (this._scooterAnimator != null)
		{
			this._scooterAnimator.SetLayerWeight(3, 0f);
		}
	}
}
