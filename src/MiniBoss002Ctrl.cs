/*
 * Drives the second mini boss, which rides a car, throws bombs at the player and carries a looping
 * engine sound. Start finds the hand rig, starts the engine event and delays the trail smoke.
 * Enable, disable and destroy then restart, stop and release that event. ShowProjectileOnHand and
 * ThrowProjectile show and hide the hand objects around each throw and pass the bomb to the
 * projectile spawner at a chosen height. FixedUpdate pans the engine sound by the boss's z
 * distance from the player.
 */
using Ellerel.CustomCamera;
using Ellerel.Utility.CustomStructure;
using System;
using UnityEngine;

public class MiniBoss002Ctrl : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; Get falls back to a scene search.
	/// </summary>
	static MiniBoss002Ctrl ms_Instance;
	public Action CallEndGameEvent; 

    private static readonly string _engineFMODSmallEvent = "car.small.engine_idle";

    [SerializeField]
    private Animator _animator;

	[SerializeField]
	private Animator _carAnimator;

	[SerializeField]
	private PositionConstraint _positionConstraint;
	public PositionConstraint PositionConstraint { get { return this._positionConstraint; } }

	[Header("Effects GameObjects"), SerializeField]
	GameObject _whiteTrailSmokeEffect;
	[SerializeField]
	GameObject _endingParticleEffect;

    [SerializeField]
    Collider _engineVisibleCollider;

	Transform _handObjects;

	private FMODAudioDescription _usingFMODDesc;
    /// <summary>
    /// Null until Start creates the engine event, and stays null if the description has no such
    /// event.
    /// </summary>
    private FMOD.Studio.EventInstance? _engineInstance;

    void Awake()
	{
		ms_Instance = this;
        this._usingFMODDesc = FMODAudioManager.GetDefaultDesc();
    }

	// Use this for initialization
	void Start()
	{
		RigDictionary rigD = this._animator.GetComponent<RigDictionary>();
		// Without a RigDictionary the hand objects are never found, and the hand methods rely on
		// them.
		if (rigD != null)
		{
			_handObjects = rigD.FindRigTransformByName("Hand");
            DeactiveHandObjects();
		}

        var fmodSmallEvt = _engineFMODSmallEvent;
        var fmodSmallEvtSrt = this._usingFMODDesc.GetEvent(fmodSmallEvt);
        if(fmodSmallEvtSrt != null)
        {
            this._engineInstance = FMODUnity.RuntimeManager.CreateInstance(fmodSmallEvtSrt);
            this._engineInstance.Value.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(this.gameObject));
            this._engineInstance.Value.start();
            // Starts panned to -2, the same value used while the engine is off screen.
            this._engineInstance.Value.setParameterValue("Pan", -2);
        }

		this._whiteTrailSmokeEffect.SetActive(false);
		// The smoke turns on after 2 s, but only if it still exists.
		this.SetDelayCall(2f, () =>
		{
			if (_whiteTrailSmokeEffect != null)
			{
				_whiteTrailSmokeEffect.SetActive(true);
			}
		});
	}

	private void OnEnable()
	{
        // Null on the first enable, which runs before Start, so this only restarts the sound on
        // later re-enables.
        if(this._engineInstance != null)
        {
            if (this._engineInstance.Value.isValid())
            {
                this._engineInstance.Value.start();
            }
        }
    }

    private void OnDisable()
    {
        if (this._engineInstance != null)
        {
            if (this._engineInstance.Value.isValid())
            {
                this._engineInstance.Value.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }
        }
    }

	private void OnDestroy()
	{
		ms_Instance = null;

        if (this._engineInstance != null)
        {
            this._engineInstance.Value.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            this._engineInstance.Value.release();
        }
    }

    public void DoNext()
	{
		_animator.SetTrigger(HashIDs.DoNext);

		_carAnimator.SetTrigger(HashIDs.DoNext);
		CameraCtrl.Get().SetAnimationCamera(0.1f);
		CameraCtrl.Get().Animator.SetBool("IsSecondMiniBossStage", true);
		CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoNext);
		AchievementDataMgr.Instance.SetAchievementDataValue("ACHIEVE02", 1);
	}

	public void EnableEndingParticleEffect()
	{
		_endingParticleEffect.SetActive(true);
	}

	private void ActivateHandObjects()
	{
		this._handObjects.gameObject.SetActive(true);
	}

	private void DeactiveHandObjects()
	{
		this._handObjects.gameObject.SetActive(false);
	}

	public void ShowProjectileOnHand()
	{
		ActivateHandObjects();
	}

	public void ThrowProjectile(int assignHeightParam)
	{
		DeactiveHandObjects();

		eRunnerBossProjectileHeight assignHeight = eRunnerBossProjectileHeight.LOW;

		// Maps 0 to 3 onto specific heights; any other value keeps LOW.
		assignHeight = assignHeightParam == 0 ? eRunnerBossProjectileHeight.DOUBLE_JUMP_FOR_ATHLETIC_CITIZEN : assignHeight;
		assignHeight = assignHeightParam == 1 ? eRunnerBossProjectileHeight.BASIC : assignHeight;
		assignHeight = assignHeightParam == 2 ? eRunnerBossProjectileHeight.BASIC_JUMP2 : assignHeight;
		assignHeight = assignHeightParam == 3 ? eRunnerBossProjectileHeight.DOUBLE_JUMP : assignHeight;

		RunnerBossProjectileSpawner.Get().ThrowObjectToPim(eBossProjectileType.BOMB, _handObjects, assignHeight);
	}

	private void FixedUpdate()
	{
		// Panning runs only in the test runner and the second mini boss fight.
		if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.TEST_RUNNER &&
			GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.SECOND_MINI_BOSS_FIGHT)
		{
			return;
		}

		if (this._engineInstance != null)
		{
			if (this._engineInstance.Value.isValid())
			{
                // When the main camera cannot see the engine, the sound goes to -2 and the
                // distance panning is skipped.
                if (!this._engineVisibleCollider.IsVisibleFrom(Camera.main))
                {
                    this._engineInstance.Value.setParameterValue("Pan", -2);
                    return;
                }

                var _pan = 0f;
                var cziPos = this._engineVisibleCollider.transform.position.z;
                var pimPos = PlayerCtrlPhase4.Instance.transform.position.z;
                var offset = Mathf.Abs(pimPos - cziPos);
                // The z gap is scaled to 0..2 over 90 units, and Mathf.Lerp clamps anything beyond
                // that. The pan is negated when the engine is ahead of the player. Example: engine
                // at z 145 and player at 100 give a gap of 45, pan 1, and -1 because the engine is
                // ahead.
                _pan = Mathf.Lerp(0, 2, offset / 90f);
                _pan = cziPos > pimPos ? -_pan : _pan;
                this._engineInstance.Value.setParameterValue("Pan", _pan);
            }           
        }
    }

	//Find第一个实例呼叫的必定是Awake后而Start前的单例  Find仅为寻找呼家，一定要注意呼叫的时机
	public static MiniBoss002Ctrl Get()
	{
		if (ms_Instance == null)
		{
			ms_Instance = FindObjectOfType<MiniBoss002Ctrl>();
		}
		return ms_Instance;
	}
}
