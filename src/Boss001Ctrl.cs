/*
 * Runs the first boss: it holds its HP, shows a damage popup on an HP bar that Start builds, and
 * moves between regular, fury, super-fury and fury-throw behaviour by starting and stopping attack
 * and bomb timers on BossFightManager. Awake stores the instance that Get returns and finds the
 * HPCtrl, Animator and CharacterStateMachine. Start then reads the boss parameters, sets the max
 * HP and subscribes to HPCtrl's events, so the methods that read those parameters must not run
 * before Start. Fury entry, delayed fury attacking and the repeating throw sequence are all
 * chained through SetDelayCall, and UnregisterTimer cancels each of them. The carried citizens are
 * shown, recoloured and reset by OpenAttachedCitizens, while bomb hits are counted by
 * AddHitByBombProcess and cleared by ResetHitByBombProcess.
 */
using System;
using DG.Tweening;
using Ellerel.Utility.CustomStructure;
using Manager.State;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using Vectrosity;
using Random = UnityEngine.Random;

public class Boss001Ctrl : BaseCharacterCtrl
{
  /// <summary>
  /// Set in Awake and cleared in OnDestroy; when it is null, Get falls back to FindObjectOfType.
  /// </summary>
  private static Boss001Ctrl ms_Instance;
  /// <summary>
  /// Static, so its subscribers are not tied to any one boss. It is raised at the end of
  /// EnableFuryMode, but not on the branch that goes straight to the throw sequence.
  /// </summary>
  public static Action OnEnterFuryMode;

  private const string DEFAULT_BOSS_ID = "Boss001";

  /// <summary>
  /// Raised by DoReduceHP through TryInvoke; this class does not subscribe to it, so the actual HP
  /// change depends on whatever handler is attached.
  /// </summary>
  public Action<int> ReduceHPEvent;
  /// <summary>
  /// Raised by DoGetHitByBomb with the colour preset of the citizen that struck the boss; the
  /// thrower's CitizenHitBossCallback is one caller.
  /// </summary>
  public Action<ColorTwoValueAtttribute> DoGetHitByBombEvent;

  public Action<AnimationEvent> RegularAttackEnd_AnimEvent;
  public Action<AnimationEvent> RegularAttackHitPim_AnimEvent;
  
  /// <summary>
  /// OpenAttachedCitizens shows the first count entries and hides the rest; _attachCitizenRenderers
  /// is a separate array that is indexed in the same order to recolour the last shown citizen.
  /// </summary>
  [SerializeField]
  private BossFightCitizen[] _attachCitizens;
  [SerializeField]
  private Renderer[] _attachCitizenRenderers;
  
  [SerializeField]
  private GameObject _dizzyStar;
  
  /// <summary>
  /// It's using as the shorter cooldown time for the Boss
  /// to wind up then regular atack
  /// </summary>
  private bool _isAbleToRegularWindUp;
  public bool IsAbleToRegularWindUp
  {
    get
    {
      return _isAbleToRegularWindUp;
    }
    set
    {
      _isAbleToRegularWindUp = value;
    }
  }

  /// <summary>
  /// It's using for controlling:
  /// (1) The Boss triggers the attacking animation by itself
  /// (2) The player can attack the BossHead and all the num. of citizens
  /// by clicking the left mouse button
  /// </summary>
  private bool _isAbleToBeRegularAttack;
  public bool IsAbleToBeRegularAttack
  {
    get
    {
      return _isAbleToBeRegularAttack;
    }
    set
    {
      _isAbleToBeRegularAttack = value;
    }
  }

  private bool _isInFuryMode;
  public bool IsInFuryMode
  {
    get
    {
      return _isInFuryMode;
    }
  }

  private bool _isInSuperFuryMode;
  public bool IsInSuperFuryMode
  {
    get
    {
      return _isInSuperFuryMode;
    }
  }

  /// <summary>
  /// Set to true only by the HPOverEvent handler added in Start; after Awake nothing here sets it
  /// back to false.
  /// </summary>
  private bool _isDead;

  private HPCtrl _hpCtrl;
  public HPCtrl HpCtrl
  {
    get
    {
      return _hpCtrl;
    }
  }
  
  /// <summary>
  /// Both labels are found under the HP bar in Start; the outline label always copies the main
  /// label's text.
  /// </summary>
  private TextMeshProUGUI _damageText;
  private TextMeshProUGUI _damageOutlineText;

  private GameObject _goHpBar;
  public GameObject GoHpBar
  {
    get
    {
      return _goHpBar;
    }
  }

  private CharacterStateMachine _charStateMachine;

  /// <summary>
  /// Shown only when ChainMgrPhase4 reports the attack bonus threshold, and it carries the same
  /// number as the main damage label.
  /// </summary>
  private GameObject grp_BonusDamage;

  private TextMeshProUGUI lab_BonusDamage;

  /// <summary>
  /// Starts as a dummy tween from Awake, so ShowDamageValue can call Kill on it before any real
  /// tween exists.
  /// </summary>
  private Tween _damageTextTween;

  /// <summary>
  /// Record of player getting hit by pim chain
  /// </summary>
  private bool _repeatLastEasyAttack;

  /// <summary>
  /// Record of player getting hit by bomb
  /// </summary>
  private int _getHitByBomb;
  public int GetHitByBomb
  {
    get
    {
      return _getHitByBomb;
    }
  }

  /// <summary>
  /// Cached in Start; IsFuryMode, IsSuperFuryMode and Delay_StartFuryAttacking read it.
  /// </summary>
  private Ellerel.Parameter.CustomStructure.Boss1Structure _usingParam;

  /// <summary>
  /// Holds the repeating throw closure from the latest EnableFuryThrowMode, because that local
  /// lambda can only be cancelled through this stored reference. It is never set back to null.
  /// </summary>
  private Action _furyThrowCallback;

  protected override void Awake()
	{
    ms_Instance = this;

    _isDead = false;
    
    // Uses an HPCtrl from a child when one exists, otherwise adds one here, so Start can always
    // call SetMaxHP.
    _hpCtrl = GetComponentInChildren<HPCtrl>();
    if (_hpCtrl == null)
    {
      _hpCtrl = gameObject.AddComponent<HPCtrl>();
    }

    _animator = GetComponentInChildren<Animator>();
    _damageTextTween = HamsterdamExtensions.CreateDummyTween();
    _charStateMachine = GetComponentInChildren<CharacterStateMachine>();
  }

  protected override void Start() 
  {
    _usingParam = HamsterdamParameter.Instance.UsingParam.Boss1Parameter;
    
    // Max HP comes from the same Boss1Parameter as _usingParam and also sizes the UIBossHP
    // display.
    _hpCtrl.SetMaxHP(HamsterdamParameter.Instance.UsingParam.Boss1Parameter.MaxHP);
    UIBossHP.Instance.Init(_hpCtrl.MaxHP);

    // Builds a floating HP bar under UILifeMeter; its background is turned off and the bar stays
    // hidden until other code activates GoHpBar.
    var go = Instantiate<GameObject>(PrototypePhase4Manager.Instance.UIHPBarPrefab);
    go.transform.SetParent(UILifeMeter.Instance.gameObject.transform);
    go.transform.localScale = new Vector3(1f, 1f, 1f);
    go.transform.localPosition = new Vector3(0f, 120f, 60f);
    _goHpBar = go;
    
    _goHpBar.transform.Find("pic_BarBG").gameObject.SetActive(false);
    _goHpBar.SetActive(false);
    
    // These child names must exist in the prefab. Otherwise Find returns null and the chained
    // GetComponent call throws.
    _damageText = _goHpBar.transform.Find("lab_Damage").GetComponent<TextMeshProUGUI>();
    _damageOutlineText = _damageText.transform.Find("lab_Damage_outline").GetComponent<TextMeshProUGUI>();
    _damageText.text = string.Empty;
    _damageOutlineText.text = string.Empty;
    
    grp_BonusDamage = _damageText.transform.Find("Text FX Anim").gameObject;
    lab_BonusDamage = grp_BonusDamage.transform.Find("lab_Damage_Bonus").GetComponent<TextMeshProUGUI>();
    lab_BonusDamage.text = string.Empty;
    
    // Each HP change shows the amount rounded to an int and pushes the new HP to UIBossHP; for
    // example, 12.6 is displayed as 13.
    _hpCtrl.HPChangeEvent += (Subtrahend) =>
    {
      ShowDamageValue(Mathf.RoundToInt(Subtrahend));
      UIBossHP.Instance.SetHP(_hpCtrl.NowHP);
    };
    
    _hpCtrl.HPOverEvent += () =>
    {
      _isDead = true;
    };

    OpenAttachedCitizens(0, null);
  }

  protected override void OnDestroy()
  {
    ms_Instance = null;
    // Assigning null removes every subscriber from both events, not only the two lambdas added in
    // Start.
    _hpCtrl.HPChangeEvent = null;
    _hpCtrl.HPOverEvent = null;
  }

  protected override void Update()
  {
  }

  public void ActivateDizzyStar()
  {
    _dizzyStar.SetActive(true);
  }

  public void DeactivateDizzyStar()
  {
    _dizzyStar.SetActive(false);
  }

  /// <summary>
  /// Restarts the popup on each call. The running tween is killed and the scale is reset to 1, then
  /// a 0.3 s OutBounce grows the text to 1.3 and clears all three labels when it finishes. Because
  /// Kill does not fire OnComplete, an older tween cannot blank the new value.
  /// </summary>
  private void ShowDamageValue(float damageValue)
  {
    _damageText.text = damageValue.ToString();
    _damageOutlineText.text = _damageText.text;

    _damageText.transform.localScale = Vector3.one;
    lab_BonusDamage.text = string.Empty;
    var t = _damageText.transform;
    
    _damageTextTween.Kill();
    _damageTextTween = DOTween.To(() => t.localScale, value => t.localScale = value, new Vector3(1.3f, 1.3f, 1f), 0.3f)
      .SetEase(Ease.OutBounce)
      .OnComplete(() =>
      {
        _damageText.text = string.Empty;
        _damageOutlineText.text = string.Empty;
        lab_BonusDamage.text = string.Empty;
      });
    
    // The bonus flag is consumed here, so each time the threshold is met, only one popup shows the
    // bonus copy.
    if ( ChainMgrPhase4.Instance.MetAttackBonusThreshold )
    {
      ChainMgrPhase4.Instance.MetAttackBonusThreshold = false;
      lab_BonusDamage.text = damageValue.ToString();
      grp_BonusDamage.SetActive(true);
    }
  }

  public void DoReduceHP(int reduceHpValue)
  {
    ReduceHPEvent.TryInvoke(reduceHpValue);
  }

  public void DoGetHitByBomb(ColorTwoValueAtttribute citizenColorPreset)
  {
    DoGetHitByBombEvent?.Invoke(citizenColorPreset);
  }

  /// <summary>
  /// Animation events of the boss's attack clips (the hand lands, the attack ends), handed on to
  /// the attacking state.
  /// </summary>
  private void Boss001_RegularAttackHitPim(AnimationEvent e)
  {
    RegularAttackHitPim_AnimEvent?.Invoke(e);
  }

  private void Boss001_RegularAttackEnd(AnimationEvent e)
  {
    RegularAttackEnd_AnimEvent?.Invoke(e);
  }

  /// <summary>
  /// Trigger by #DoCitizenProjectilCtrl#Start
  /// </summary>
  public void AddHitByBombProcess()
  {
    _getHitByBomb++;
    // Clearing this flag makes the next EnableFuryMode run the full fury attack instead of going
    // to the throw sequence.
    _repeatLastEasyAttack = false;
  }

  /// <summary>
  /// Trigger by #Manager.State#RunnerBoss_Phase1#ResetCitizenProjectilCtrl
  /// </summary>
  public void ResetHitByBombProcess()
  {
    _getHitByBomb = 0;
    _repeatLastEasyAttack = false;
  }

  public void UnregisterTimer()
  {
    // Cancels every delayed call this class schedules, including the repeating throw closure kept
    // in _furyThrowCallback.
    this.RemoveDelayCall(EnableFuryMode);
    this.RemoveDelayCall(EnableSuperFuryMode);
    this.RemoveDelayCall(DoEnableFuryToThrowMode);
    this.RemoveDelayCall(Delay_StartFuryAttacking);
    if (_furyThrowCallback != null) this.RemoveDelayCall(_furyThrowCallback);
  }

  /// <summary>
  /// Runs the fury entry first, then marks super fury and sets the animator speed to 1.75, which
  /// replaces whatever speed EnableFuryMode set. Delay_StartFuryAttacking fires later, so it
  /// already sees the flag and uses the super latency.
  /// </summary>
  public void EnableSuperFuryMode()
  {
    EnableFuryMode();

    _isInSuperFuryMode = true;
    _animator.speed = 1.75f;
  }

  /// <summary>
  /// _repeatLastEasyAttack picks the branch. When the flag is clear, it is set and the fury attack
  /// starts: animator speed 1.25, music section 3, the Boss01Phase02 curved-world params, both
  /// regular timers stopped, the fury material on, and attacking delayed by
  /// FuryModeAttackDelayTime. When the flag is already set, the boss goes straight to the throw
  /// sequence, so without a bomb hit in between, every later call takes that branch.
  /// </summary>
  public void EnableFuryMode()
  {
    _isInFuryMode = true;
        
    if ( _repeatLastEasyAttack )
    {
      DoEnableFuryToThrowMode();
      return;
    }
    _repeatLastEasyAttack = true;
        
    _animator.speed = 1.25f;
    
    FMODAudioManager.Get().SetParameterOnMainBossMusic("Boss_Stage_Section", 3f);
    
    Ellerel.Parameter.CustomStructure.CurvedWorldParam param = HamsterdamParameter.Instance.UsingParam.CurvedWorldParams.Boss01Phase02;
    CurvedWorld_Assistant.SetParams(param);
    
    BossFightManager.Get().StopBoss001Attacking();
    BossFightManager.Get().StopBoss001ThrowingBomb();
    
    // Enable material effect
    MaterialEffects meCtrl = GetComponentInChildren<MaterialEffects>();
    MaterialEffect me = meCtrl.GetMaterialEffect( HamsterdamDefine.ME_FURY_MODE );
    me.SetProgressValue(1);
    this.SetDelayCall(HamsterdamParameter.Instance.UsingParam.Boss1Parameter.FuryModeAttackDelayTime, Delay_StartFuryAttacking);

    OnEnterFuryMode?.Invoke();
  }

  /// <summary>
  /// The latency is chosen when the delay ends, not when it is scheduled, so a super fury entered
  /// in the meantime gets SuperFuryAttackLatency.
  /// </summary>
  private void Delay_StartFuryAttacking()
  {
    var attackLatency = !_isInSuperFuryMode ? _usingParam.FuryAttackLatency : _usingParam.SuperFuryAttackLatency;
    BossFightManager.Get().StartAttacking_Boss001(attackLatency);
  }

  public void DoEnableFuryToThrowMode()
  {
    // Resets the speed to 1 so the fury speed does not carry into the throw sequence.
    _animator.speed = 1f;
    EnableFuryThrowMode();
  }

  /// <summary>
  /// Stops both attack timers and schedules a callback with repeat count -1, first run after
  /// FuryThrowActionLatency, which throws one projectile per tick. In fury there are 8 throws and
  /// in super fury 16. Ticks 0–6 of the 8 throw bombs and tick 7 throws a T-shape object. On tick 8
  /// the callback removes itself and schedules the matching fury entry 3 s later.
  /// </summary>
  private void EnableFuryThrowMode()
  {
    _animator.SetTrigger(HashIDs.DoIdle);
    _animator.SetInteger(HashIDs.GenericType, 2);

    BossFightManager.Get().StopBoss001Attacking();
    BossFightManager.Get().StopBoss001ThrowingBomb();

    // Lane indices for DoThrowProjectileFull sweep 0,1,2,1 and repeat; the super-fury list runs
    // that pattern twice as often.
    var indexs1 = new []{ 0, 1, 2, 1, 0, 1, 2, 1 };
    var indexs2 = new [] { 0, 1, 2, 1, 0, 1, 2, 1, 0, 1, 2, 1, 0, 1, 2, 1 };

    var indexs = (_isInSuperFuryMode) ? indexs2 : indexs1;
    var animSpeed = (_isInSuperFuryMode) ? 1.5f : 1.25f;
    BossFightManager.Get().SetThrowerAnimatorSpeed(animSpeed);
    
    var currentIndex = 0;
    Action throwCallback = null;
    throwCallback = () =>
    {
      // After the game ends, each tick returns without advancing, so the callback stays scheduled
      // but does nothing.
      if ( PrototypePhase4Manager.Instance.IsGameEnd ) return;

      if ( currentIndex >= indexs.Length )
      {
        this.RemoveDelayCall(throwCallback);

        if (_isInSuperFuryMode)
        {
          this.SetDelayCall(3f, EnableSuperFuryMode);
        }
        else
        {
          this.SetDelayCall(3f, EnableFuryMode);
        }
        
        return;
      }

      if ( currentIndex != indexs.Length - 1 )
      {
        BossFightManager.Get().DoThrowProjectileFull(indexs[currentIndex], eBossProjectileType.BOMB);
      }
      else
      {
        BossFightManager.Get().DoThrowProjectileFull(indexs[currentIndex], eBossProjectileType.T_SHAPE_OBJECT);
      }

      currentIndex++;
    };
    
    _furyThrowCallback = throwCallback;
    this.SetDelayCall(HamsterdamParameter.Instance.UsingParam.Boss1Parameter.FuryThrowActionLatency, throwCallback, -1);
  }

  /// <summary>
  /// Restarts the regular loop: both timers stop, then bombs restart with zero initial delay and
  /// RegularThrowingBombLatency, and attacking restarts with RegularAttackLatency. The fury
  /// material is reset and the music returns to section 1. Fury delayed calls are cancelled by
  /// UnregisterTimer, not here.
  /// </summary>
  public void EnableRegularMode()
  {
    BossFightManager.Get().StopBoss001Attacking();
    BossFightManager.Get().StopBoss001ThrowingBomb();
    BossFightManager.Get().StartBoss001ThrowingBomb(0f,
      HamsterdamParameter.Instance.UsingParam.Boss1Parameter.RegularThrowingBombLatency);
    BossFightManager.Get().StartAttacking_Boss001(HamsterdamParameter.Instance.UsingParam.Boss1Parameter.RegularAttackLatency, true);
    
    // Disable material effect
    MaterialEffects meCtrl = GetComponentInChildren<MaterialEffects>();
    MaterialEffect me = meCtrl.GetMaterialEffect(HamsterdamDefine.ME_FURY_MODE);
    me.ResetMaterial();

    FMODAudioManager.Get().SetParameterOnMainBossMusic("Boss_Stage_Section", 1f);
  }

  public void CitizenDoNext()
  {
    foreach (var citizen in _attachCitizens)
    {
      citizen.DoNext();
    }
  }

  /// <summary>
  /// The clamp turns -1, which OpenAttachedCitizens passes for count 0, into index 0. The array
  /// must not be empty, because the upper bound would then be -1 and index 0 would still be used.
  /// </summary>
  public void CitizenDoReset(int index)
  {
    index = Mathf.Clamp(index, 0, _attachCitizens.Length - 1);
    _attachCitizens[index].DoReset();
  }

  public void CitizenDoResetAll()
  {
    foreach (var citizen in _attachCitizens)
    {
      citizen.DoReset();
    }
  }

  /// <summary>
  /// Clamps count to the array length, then activates citizens below count and deactivates the
  /// rest. With a preset, every material of the last shown citizen's renderer is recoloured, and
  /// that citizen is reset. Example: with 5 citizens and count 3, citizens 0–2 show, 3–4 hide, and
  /// index 2 is recoloured and reset. Start passes 0 and null, which hides all and resets citizen
  /// 0.
  /// </summary>
  public void OpenAttachedCitizens(int count, ColorTwoValueAtttribute lastCitizenColorPreset)
  {
    count = Mathf.Clamp(count, 0, _attachCitizens.Length);

    for (int i = 0; i < count; i++)
    {
      _attachCitizens[i].gameObject.SetActive(true);
    }
    
    for (int i = count; i < _attachCitizens.Length; i++)
    {
      _attachCitizens[i].gameObject.SetActive(false);
    }

    // The bound is checked against the renderer array, because it is indexed separately from
    // _attachCitizens.
    if ( lastCitizenColorPreset != null && count > 0 && count <= _attachCitizenRenderers.Length )
    {
      var lastCitizen = _attachCitizenRenderers[count - 1];
      lastCitizen.materials.ForEach( m =>
      {
        RandomCitizenColorsDescription.Get().SetCitizenMaterial(m, lastCitizenColorPreset);
      });
    }

    CitizenDoReset(count - 1);
  }

  public void HideAttachedCitizens()
  {
    for (int i = 0; i < _attachCitizens.Length; i++)
    {
      _attachCitizens[i].gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Clamps to 0..1 and sets HP to that share of MaxHP; for example, 0.25 with MaxHP 400 gives 100.
  /// </summary>
  public void SetHPRatio(float ratio)
  {
    ratio = Mathf.Clamp01(ratio);
    
    _hpCtrl.SetNowHP(ratio * _hpCtrl.MaxHP);
  }

  public void SetState(Type type)
  {
    _charStateMachine.SetState(type);
  }

  public bool IsInState<T>()
  {
    return _charStateMachine.IsInState<T>();
  }

  /// <summary>
  /// float.MinValue marks "no value given", in which case the current HP is used. Returns true when
  /// HP divided by MaxHP is at or below FuryModeGate; for example, 120 of 400 gives 0.3, which
  /// passes a gate of 0.3.
  /// </summary>
  public bool IsFuryMode(float checkValue = float.MinValue)
  {
    checkValue = (checkValue == float.MinValue) ? _hpCtrl.NowHP : checkValue;
    var ratio = checkValue / _hpCtrl.MaxHP;
    
    return ( ratio <= _usingParam.FuryModeGate );
  }

  /// <summary>
  /// Same test as IsFuryMode, against SuperFuryModeGate.
  /// </summary>
  public bool IsSuperFuryMode(float checkValue = float.MinValue)
  {
    checkValue = (checkValue == float.MinValue) ? _hpCtrl.NowHP : checkValue;
    var ratio = checkValue / _hpCtrl.MaxHP;
    
    return ( ratio <= _usingParam.SuperFuryModeGate );
  }

  // For Test
  public void Test_DoLastHitPrepare()
  {
    _hpCtrl.SetNowHP(1f);
    
    _isInFuryMode = true;
    _isInSuperFuryMode = true;
    
    BossFightObjects.Get().DisableThrowBehaviour();
    _animator.SetInteger(HashIDs.GenericType, 1);
    _animator.SetTrigger(HashIDs.DoGetHitNow);
    
    BossFightManager.Get().CleanPlaneBossAttackStatus();
  }

  public static Boss001Ctrl Get()
  {
    if (ms_Instance == null)
    {
      ms_Instance = FindObjectOfType<Boss001Ctrl>();
    }

    return ms_Instance;
  }

  public bool IsDead
  {
    get
    {
      return _isDead;
    }
  }

  public Animator Animator
  {
    get
    {
      return _animator;
    }
  }
}
