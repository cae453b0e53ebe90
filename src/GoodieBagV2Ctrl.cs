/*
 * Goodie bag that the player breaks for HP by tapping or scribbling across its collider, or
 * through a gamepad or left Joy-Con snap event. Initial registers it in a static active list, pops
 * it in with an elastic scale, and then starts input listening plus a timer that shrinks and pools
 * it if it is not broken in time. Breaking it counts the bag, heals the player, plays effects and
 * sounds, fires the break callback and returns it to the pool. Both the break and the timeout
 * clear the callbacks and remove the bag from the active list.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Lean;
using Manager;
using Manager.State;
using UnityEngine;

public class GoodieBagV2Ctrl : BaseCharacterCtrl
{
  public Action GoodieBagV2BreakEvent;
  public Action GoodieBagV2DestroySelfEvent;
  [SerializeField] private Collider _collider; // 觸發收集的Collider
  [SerializeField] private float _autoDestroyTimer = 5f; // 寶箱在畫面上能夠停留的時間
  [SerializeField] private int _requireScribbleCount = 5; // 觸發收集要求的次數
  [SerializeField] private TMPro.TextMeshPro _buttonPrompt; // 遊戲手把按鈕提示圖示

  public static IList<GoodieBagV2Ctrl> ActiveGoodieBags => ms_activeGoodieBags;
  /// <summary>
  /// Shared by all bags: entries are added in Initial and removed on break, timeout or destroy.
  /// </summary>
  private static IList<GoodieBagV2Ctrl> ms_activeGoodieBags = new List<GoodieBagV2Ctrl>();

  private float _recoverValue;
  public float RecoverValue
  {
    get
    {
      return _recoverValue;
    }
    set
    {
      _recoverValue = value;
    }
  }

  public float AutoDestroyTimer
  {
    get
    {
      return _autoDestroyTimer;
    }
    set
    {
       _autoDestroyTimer = value;
    }
  }


  private bool _rightJoyConCW; // 右手把CW是否轉過一次
  private bool _leftJoyConCCW; // 左手把CCW是否轉過一次

  private int _accuScribbleCount; // 塗鴉次數
  private bool _scribbleOn; // 塗鴉是否有碰到collider

  private Tween _tween;

  /// <summary>
  /// Stays zero until the first Initial, so a pooled bag reused later grows back to its first
  /// captured scale, not to the zero scale it was shrunk to.
  /// </summary>
  private Vector3 _originScale = Vector3.zero;

  public void Initial()
  {
    ms_activeGoodieBags.Add(this);

    _recoverValue = HamsterdamParameter.Instance.UsingParam.GoodieBagParameter.RecoverHpAmount;
    if (_originScale == Vector3.zero)
    {
      _originScale = transform.localScale;
    }
    _accuScribbleCount = 0;
    transform.localScale = Vector3.zero;
    // Scales from zero to the original scale over 0.2 s; input and the auto-destroy timer start
    // only after the pop-in finishes.
    _tween = DOTween
      .To(() => transform.localScale, value => transform.localScale = value, _originScale, 0.2f)
      .SetEase(Ease.OutElastic)
      .OnComplete(() =>
      {
        this.SetDelayCall(_autoDestroyTimer, DestroySelf);
        EnableScribble();
      });

    if (GlobalManager.Instance.IsConnectXBoxController())
    {
      _buttonPrompt.text = "<sprite=4>";
      _buttonPrompt.gameObject.SetActive(true);
    }
  }

  /// <summary>
  /// Timeout path: shrinks over 0.15 s, then cues the loop sound, fires the destroy callback,
  /// clears both callbacks, pools the object and sets NoMissGoodieBag to false.
  /// </summary>
  private void DestroySelf()
  {
    ms_activeGoodieBags.Remove(this);
    DisableScribble();

    DOTween.To(
        () => transform.localScale,
        value => transform.localScale = value,
        Vector3.zero,
        0.15f)
      .SetEase(Ease.OutCubic)
      .OnComplete(() =>
      {
        string evtName = FMODAudioManager.GetDefaultDesc().CoreCombatFMODParams.GoodieBagAppearEvent;
        FMODAudioManager.Get().CueLoopSound(evtName);

        if (GoodieBagV2DestroySelfEvent != null)
        {
          GoodieBagV2DestroySelfEvent();
        }
        GoodieBagV2BreakEvent = null;
        GoodieBagV2DestroySelfEvent = null;
        ObjectPoolManager.Get().PoolObject(this.gameObject);

        PrototypePhase4Manager.Instance.NoMissGoodieBag = false;
      });
  }

  /// <summary>
  /// Unsubscribes from the static input events so they no longer call into a destroyed bag.
  /// </summary>
  protected override void OnDestroy()
  {
    ms_activeGoodieBags.Remove(this);
    DisableScribble();

    GoodieBagV2BreakEvent = null;
    GoodieBagV2DestroySelfEvent = null;
  }

  #region 供外界使用的觸發動作
  /// <summary>
  /// Unlike Initial, restarts input and the timer at once, without the pop-in and without adding
  /// the bag to the active list.
  /// </summary>
  public void Activate()
  {
    if (this == null || this.gameObject == null)
    {
      return;
    }
    EnableScribble();
    this.SetDelayCall(_autoDestroyTimer, DestroySelf);
    this.gameObject.SetActive(true);
  }

  public void Deactivate()
  {
    if (this == null || this.gameObject == null)
    {
      return;
    }
    // Killing the pop-in tween stops its completion from restarting input and the timer after
    // deactivation.
    _tween.Kill();
    this.RemoveDelayCall(DestroySelf);
    DisableScribble();
    this.gameObject.SetActive(false);
  }
  #endregion

  public void EnableScribble()
  {
    // Unsubscribing first means repeated calls never leave duplicate handlers, which would make
    // one input count more than once.
    DisableScribble();
    LeanTouch.OnFingerTap += OnTap;
    LeanTouch.OnFingerDrag += OnDrag;
    GamepadController.OnGetGoodieEvent += GoodieBagV2BreakProcess;
    MotionController.Get().LeftJoyConSnapLeftEvent += GoodieBagV2BreakProcess;
  }

  public void DisableScribble()
  {
    LeanTouch.OnFingerTap -= OnTap;
    LeanTouch.OnFingerDrag -= OnDrag;
    GamepadController.OnGetGoodieEvent -= GoodieBagV2BreakProcess;
    MotionController.Get().LeftJoyConSnapLeftEvent -= GoodieBagV2BreakProcess;
  }

  #region Logic
  void OnFingerDown(LeanFinger finger)
  {
  }

  void OnFingerUp(LeanFinger finger)
  {
  }

  void OnTap(LeanFinger finger)
  {
    if (this == null || this.gameObject == null)
    {
      return;
    }
    Ray ray = finger.GetRay();
    // Raycasts only against the layer of the bag's own collider and then needs a hit on that exact
    // collider, so another bag on the same layer is skipped.
    RaycastHit[] hits = Physics.RaycastAll(ray,
        float.PositiveInfinity,
        1 << _collider.gameObject.layer);

    if (hits.Length == 0)
    {
      return;
    }

    for (int i = 0; i < hits.Length; i++)
    {
      Collider c = hits[i].collider;
      if (c != _collider) // 點擊空氣
      {
        continue;
      }
      _accuScribbleCount += 1;
      ScribbleAccuCountCheckProcess();
      return;
    }
  }

  /// <summary>
  /// Each transition between on and off the collider counts one scribble. With a required count of
  /// 5, dragging on, off, on, off, on breaks the bag.
  /// </summary>
  void OnDrag(LeanFinger finger)
  {
    if (this == null || this.gameObject == null)
    {
      return;
    }
    Ray ray = finger.GetRay();
    RaycastHit[] hits = Physics.RaycastAll(ray,
        float.PositiveInfinity,
        1 << _collider.gameObject.layer);

    if (hits.Length == 0)
    {
      ScribbleOff();
      return;
    }

    for (int i = 0; i < hits.Length; i++)
    {
      Collider c = hits[i].collider;
      if (c == _collider) // 塗鴉在Collider上
      {
        ScribbleOn();
        return;
      }
    }
    ScribbleOff();
  } 

  void ScribbleOn()
  {
    if (!_scribbleOn)
    {
      _scribbleOn = true;
      _accuScribbleCount += 1;
    }

    ScribbleAccuCountCheckProcess();
  }

  void ScribbleOff()
  {
    if (_scribbleOn)
    {
      _scribbleOn = false;
      _accuScribbleCount += 1;
    }

    ScribbleAccuCountCheckProcess();
  }

  void ScribbleAccuCountCheckProcess()
  {
    // Any input path that reaches the count disables input before breaking, so further taps or
    // drags cannot break the bag again.
    if (_accuScribbleCount >= _requireScribbleCount)
    {
      DisableScribble();
      GoodieBagV2BreakProcess();
    }
  }

  /// <summary>
  /// Also subscribed directly to the gamepad and Joy-Con events, so those break the bag at once,
  /// without the scribble count.
  /// </summary>
  void GoodieBagV2BreakProcess()
  {
    ms_activeGoodieBags.Remove(this);
    string evtName = string.Empty;
    int count = 0;
    GoodieBagV2Ctrl[] c = GameObject.FindObjectsOfType<GoodieBagV2Ctrl>();
    foreach (GoodieBagV2Ctrl ct in c)
    {
      if (ct.enabled)
      {
        count += 1;
      }
    }
    // The loop sound is cued only when the scene search finds exactly one enabled bag; the search
    // runs before this bag is pooled.
    if (count == 1)
    {
      evtName = FMODAudioManager.GetDefaultDesc().CoreCombatFMODParams.GoodieBagAppearEvent;
      FMODAudioManager.Get().CueLoopSound(evtName);
    }

    // Cancels the timeout so a broken bag is not shrunk and pooled a second time.
    this.RemoveDelayCall(this.DestroySelf);
    PrototypePhase4Manager.Instance.GoodieBagCounter += 1;
    AchievementDataMgr.Instance.SetAchievementDataValue("ACHIEVE17", 1);

    HPCtrl hp = PlayerCtrlPhase4.Instance.PimmHPCtrl;
    float recoverValue = _recoverValue;
    // Example: a base of 20 doubles to 40 with the goodie bag item buff; with HEAL_ABSORB at
    // strength 25 it becomes 40 * 25 / 100 = 10, so strength is the percentage of the heal kept.
    recoverValue = PlayerCtrlPhase4.Instance.GoodieBagsItemBuff ? recoverValue * 2 : recoverValue;
    if (PlayerCtrlPhase4.Instance.HasDebuff(eDebuffType.HEAL_ABSORB))
    {
      recoverValue = recoverValue * PlayerCtrlPhase4.Instance.HealAbsorbStrength / 100;
    }
    hp.IncreaseHP(recoverValue);
    UILifeMeter.Instance.SetPimmHP(hp.NowHP);
    
    // The particle effect shows only when some HP is recovered and is switched off after 1 s.
    if (recoverValue > 0)
    {
      // 恢復音效特效
      HamsterdamEffects.Get().EnableEffect("HPRecover_Particle", PlayerCtrlPhase4.Instance.transform.position);
      this.SetDelayCall(1f, () =>
      {
        HamsterdamEffects.Get().DisableEffect("HPRecover_Particle");
      });
    }

    {
      // +1特效與音效
      evtName = FMODAudioManager.GetDefaultDesc().CoreCombatFMODParams.GoodieBagPlusOneParticleEvent;
      FMODAudioManager.Get().PlayOneShot(evtName);
      // The plus-one sound plays now and again through a delayed call at 0.2 s; SetDelayCall also
      // receives 5.
      this.SetDelayCall(0.2f, () =>
      {
        evtName = FMODAudioManager.GetDefaultDesc().CoreCombatFMODParams.GoodieBagPlusOneParticleEvent;
        FMODAudioManager.Get().PlayOneShot(evtName);
      }, 5);
      
      evtName = FMODAudioManager.GetDefaultDesc().CoreCombatFMODParams.GoodieBagCollectEvent;
      FMODAudioManager.Get().PlayOneShot(evtName);
    }

    if (GoodieBagV2BreakEvent != null)
    {
      GoodieBagV2BreakEvent();
    }
    // Cleared after firing so a pooled and reused bag starts without the previous owner's
    // listeners.
    GoodieBagV2BreakEvent = null;
    GoodieBagV2DestroySelfEvent = null;
    ObjectPoolManager.Get().PoolObject(this.gameObject);

    // Repeats the unsubscriptions from DisableScribble, which also covers the gamepad and Joy-Con
    // paths that reach here without the count check.
    LeanTouch.OnFingerTap -= OnTap;
    LeanTouch.OnFingerDrag -= OnDrag;
    GamepadController.OnGetGoodieEvent -= GoodieBagV2BreakProcess;
    MotionController.Get().LeftJoyConSnapLeftEvent -= GoodieBagV2BreakProcess;
  }
  #endregion
}
