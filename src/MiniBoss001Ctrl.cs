/*
 * Runs the first mini boss fight, where the boss throws scripted projectiles and a thrown citizen
 * that reaches it counts as a hit. Each FightData entry is one round: its basic throwing sets play
 * once, then its final sets repeat until a hit. Only the last throw of the last final set is a
 * citizen. DoThrowingSet polls every 0.1 s and advances the shared round, set and index counters,
 * while DoThrow spawns the projectiles. A hit stops throwing, moves to the next round, updates the
 * head-following HP bar and restarts after a delay; the last round ends in victory.
 */
using Ellerel.Utility.CustomStructure;
using Ellerel.Parameter.CustomStructure;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MiniBoss001Ctrl : Boss001ProjectileThrowerCtrl
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; Get falls back to a scene search when it is empty.
	/// </summary>
	static MiniBoss001Ctrl ms_Instance;

	[SerializeField]
	GameObject _endingParticleEffect;

	private FirstMiniBossFightStructure _usingParam;
	/// <summary>
	/// Round counter into FightData; only CitizenHitBossCallback advances it.
	/// </summary>
	int _fightDataIdx;
	int _currentThrowingIndex;
	int _currentThrowingSetIndex;
	FirstMiniBossFightData _currentFightData;
	FirstMiniBossFightThrowingSet _currentThrowingData;
	FirstMiniBossFightThrowingSetIndex _currentThrowingSet;
	/// <summary>
	/// Decides whether BasicThrowingSet or FinalThrowingSet is used when a set runs out.
	/// </summary>
	bool _isThrowingBasicSet = true;
	int _getHitByCitizen = 0;
	private GameObject _goHpBar;

	private Slider BarSlider;

	// 这种情况下Awake如果往后误调整顺序，"MiniBoss001CtrlNew.CS"上的Get()要相应改为执行StartCoroutine(WaitToFind()) 因需等一帧
	void Awake()
	{
		ms_Instance = this;
	}

	// Use this for initialization
	void Start()
	{
		this._usingParam = HamsterdamParameter.Instance.UsingParam.FirstMiniBossFightParameter;
		// Unsubscribed in OnDestroy; a game end stops all throwing.
		PrototypePhase4Manager.GameEndEvent += GameEndHandler;

		//set up citizen hing's hp bar
		GameObject goHpBar = GameObject.Instantiate(PrototypePhase4Manager.Instance.UIHPBarPrefab_NEW);
		goHpBar.transform.SetParent(UILifeMeter.Instance.gameObject.transform);
		goHpBar.transform.localScale = new Vector3(1f, 1f, 1f);
		goHpBar.transform.Find("lab_Damage").gameObject.SetActive(false);

		// seek the rig of head
		RigDictionary rigD = this.Animator.gameObject.GetComponent<RigDictionary>();
		Transform headRigTrans = rigD.FindRigTransformByName("Head");
		goHpBar.GetComponent<UGUIFollowObj>().SetFollowObj(headRigTrans.gameObject);

		//set ui behind the citizen
		goHpBar.transform.SetAsFirstSibling();

		// Only the slider is kept; the hit callback sets its value directly.
		BarSlider = goHpBar.transform.Find("pic_BarBG/Slider").GetComponent<Slider>(); ;
	}

	private void OnDestroy()
	{
		ms_Instance = null;
		PrototypePhase4Manager.GameEndEvent -= GameEndHandler;
	}

	public void StartThrowingAttacks()
	{
		// Once every round is used up the boss simply stops; this is also how the delayed restart
		// after the winning hit ends.
		if (_fightDataIdx >= this._usingParam.FightData.Length)
		{
			Debug.Log("Already run out of the throwing patterns. GameClear");
			StopThrowing();
			return;
		}

		_isThrowingBasicSet = true;
		_currentThrowingSetIndex = 0;
		_currentFightData = this._usingParam.FightData[_fightDataIdx];
		_currentThrowingData = _currentFightData.BasicThrowingSet[_currentThrowingSetIndex];

		// Registered with -1 and polled every 0.1 s. Every exit from the polling removes it with
		// RemoveDelayCall before the next step is scheduled.
		this.SetDelayCall(0.1f, DoThrowingSet, -1);
	}

	private void DoThrowingSet()
	{
		// Waits out the current throw animation, so a set advances one throw per animation.
		if (IsInThrowingAnimation)
		{
			return;
		}

		// Example: a round with two basic sets of three throws each. Set 0 throws indices 0, 1 and
		// 2, then the next poll moves to set 1 after its DelayBetweenEachThrowingSet. When set 1
		// runs out, the final sets start with no delay.
		if (_currentThrowingIndex >= _currentThrowingData.ThrowingIndexs.Length)
		{
			_currentThrowingIndex = 0;
			_currentThrowingSetIndex++;

			FirstMiniBossFightThrowingSet[] _useSet = this._isThrowingBasicSet ? this._currentFightData.BasicThrowingSet : this._currentFightData.FinalThrowingSet;
			if (_currentThrowingSetIndex >= _useSet.Length)
			{
				if (_isThrowingBasicSet)
				{
					this.RemoveDelayCall(DoThrowingSet);
					StartFinalThrowingAttacks();
				}
				else
				{
					this.RemoveDelayCall(DoThrowingSet);
					// Final sets that run out restart from their first set after
					// DelayAfterFinalThrowing, so they loop until a citizen hits the boss.
					StartFinalThrowingAttacks(_currentThrowingData.DelayAfterFinalThrowing);
				}
			}
			else
			{
				_currentThrowingData = _useSet[_currentThrowingSetIndex];

				this.RemoveDelayCall(DoThrowingSet);
				this.SetDelayCall(_currentThrowingData.DelayBetweenEachThrowingSet, Delay_DoThrowingSet);
			}
		}
		else
		{
			_currentThrowingSet = _currentThrowingData.ThrowingIndexs[_currentThrowingIndex];

			// Each set plays its throws at its own animation speed.
			_animator.SetFloat(HashIDs.CommonAnimSpeed, _currentThrowingData.AnimationSpeed);

			// Example: with two final sets of three throws each, only set 1 index 2 throws a
			// citizen; every other throw, including all basic ones, is a bomb.
			if (_isThrowingBasicSet == false &&
				_currentThrowingIndex + 1 >= _currentThrowingData.ThrowingIndexs.Length &&
				_currentThrowingSetIndex + 1 >= _currentFightData.FinalThrowingSet.Length)
			{
				DoThrowAnimation(eBossProjectileType.CITIZEN);
			}
			else
			{
				DoThrowAnimation(eBossProjectileType.BOMB);
			}

			_currentThrowingIndex++;
		}
	}

	private void StartFinalThrowingAttacks(float delayTime = 0f)
	{
		_isThrowingBasicSet = false;//这一个设定会在攻击击中pim以后立刻停止，下一回合开始起算的时候又会被设定回true，需注意。

		_currentThrowingIndex = 0;
		_currentThrowingSetIndex = 0;
		_currentThrowingData = _currentFightData.FinalThrowingSet[_currentThrowingSetIndex];

		this.SetDelayCall(delayTime, Delay_DoThrowingSet);
	}

	/// <summary>
	/// Re-registers the 0.1 s polling after a set delay, because DoThrowingSet removed itself
	/// before scheduling this.
	/// </summary>
	private void Delay_DoThrowingSet()
	{
		this.SetDelayCall(0.1f, DoThrowingSet, -1);
	}

	/// <summary>
	/// Also cancels a restart scheduled by a hit, so a game end during the post-hit delay leaves
	/// the boss idle.
	/// </summary>
	public void StopThrowing()
	{
		this.RemoveDelayCall(DoThrowingSet);
		this.RemoveDelayCall(Delay_DoThrowingSet);
		this.RemoveDelayCall(StartThrowingAttacks);
	}

	public override void DoThrow()
	{
		// Cleared even when behaviour is locked.
		_inThrowingAnimation = false;

		if (_lockBehaviour)
		{
			return;
		}

		HideProjectileOnHand();

		// Projectiles start at the hand bomb's position, dropped to ground height.
		var bombPos = _bombOnHand.transform.position;
		bombPos.y = 0f;

		// Uses the set chosen by the last DoThrowingSet; each entry's list position is passed as
		// its index, and types other than bomb and citizen are ignored.
		var list = _currentThrowingSet.GetProjectileList();
		for (var i = 0; i < list.Count; i++)
		{
			eBossProjectileType type = list[i];
			switch (type)
			{
				case eBossProjectileType.BOMB:
				case eBossProjectileType.CITIZEN:
					{
						var go = BossFightManager.Get().DoThrowProjectileElement(i, type, bombPos);

						if (type != eBossProjectileType.BOMB)
						{
							// Thrown citizens get the boss transform and the hit callback, which
							// is how a hit reaches CitizenHitBossCallback.
							BossFightProjectileCitizen citizen = go.GetComponent<BossFightProjectileCitizen>();
							if (citizen != null)
							{
								citizen.SetColorPreset(_citizenColorPreset); //随机的颜色一开始是随机出好几个preset但是目前给他固定死了hing的preset
								citizen.BossTransform = this.GetCitizenBossTransform();
								citizen.HitBossCallback = CitizenHitBossCallback;
							}
						}
					}
					break;
			}
		}
	}

	private void Update()
	{
		// The keyboard shortcuts work only when the test flag is on; each Z, X or C press also
		// raises the animator speed by 0.05, and the increases add up.
		if (!SceneMenuMgr.ENABLE_KEYBOARD_TEST_FUNCTION)
			return;
		if (Input.GetKeyDown(KeyCode.Z))
		{
			_index = 2;
			DoThrowAnimation(eBossProjectileType.BOMB);
			_animator.speed += 0.05f;
		}
		if (Input.GetKeyDown(KeyCode.X))
		{
			_index = 1;
			DoThrowAnimation(eBossProjectileType.BOMB);
			_animator.speed += 0.05f;
		}
		if (Input.GetKeyDown(KeyCode.C))
		{
			_index = 0;
			DoThrowAnimation(eBossProjectileType.BOMB);
			_animator.speed += 0.05f;
		}

		if (Input.GetKeyDown(KeyCode.V))
		{
			StartThrowingAttacks();
		}
	}

    public void EnableEndingParticleEffect()
    {
        _endingParticleEffect.SetActive(true);
    }
    
    protected override Transform GetCitizenBossTransform()
    {
        return this.transform;
    }

    protected override void CitizenHitBossCallback(BossFightProjectileCitizen citizen)
    {
        //被hing击中
        StopThrowing();
        _getHitByCitizen++;
        _fightDataIdx++;

        // Example with three rounds: hits one and two set the bar to 0.7 and 0.3 and wait
        // AttackDelayAfterGetHit. Hit three empties the bar and waits 3.5 s, and the restart then
        // finds no round left and stops.
        var delay = this._usingParam.AttackDelayAfterGetHit;

        if (_fightDataIdx >= this._usingParam.FightData.Length)
        {
            //胜利
            BarSlider.value = 0f;
            delay = 3.5f;
            _animator.SetTrigger(HashIDs.DoLastHit);

            // The player is centred and frozen for the ending when it carries the boss fight
            // extension.
            var ctrl = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlBossFightExt>();
            if (ctrl != null)
            {
                ctrl.MoveCenter();
                ctrl.IsAbleToMove = false;
            }

            RigDictionary rigD = this.GetComponentInChildren<RigDictionary>();
            PrototypePhase4Manager.Instance.CreateSeedExplosion(rigD.FindRigTransformByName("Face"), Vector3.zero,false);

            // Started by name, so renaming AddSeedsReward silently stops the reward.
            this.StartCoroutine("AddSeedsReward");
            AchievementDataMgr.Instance.SetAchievementDataValue("ACHIEVE04", 25);
        }
        else
        {
			if (_getHitByCitizen == 1)
			{
				BarSlider.value = 0.7f;
			}
			if (_getHitByCitizen == 2)
			{
				BarSlider.value = 0.3f;
			}
			_animator.SetTrigger(HashIDs.DoGetHitNow);
        }

        this.SetDelayCall(delay, StartThrowingAttacks);
    }

    IEnumerator AddSeedsReward()
    {
        // Adds 25 seeds one at a time, 0.1 s apart, so the reward takes about 2.5 s.
        int amount = 25;
        for (int i = 0; i < amount; ++i)
        {
            UICollectedSeed.Get().Plus(1);
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void Test_CallGetHitByCitizen()
    {
    	// The callback never reads its argument, so null works here.
    	CitizenHitBossCallback(null);
    }

    void GameEndHandler()
	{
		StopThrowing();
	}

	//Find第一个实例呼叫的必定是Awake后而Start前的单例  Find仅为寻找呼家，一定要注意呼叫的时机
	public static MiniBoss001Ctrl Get()
	{
		if (ms_Instance == null)
		{
			ms_Instance = FindObjectOfType<MiniBoss001Ctrl>();
		}

		return ms_Instance;
	}
}
