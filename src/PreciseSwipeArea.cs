/*
 * A timed swipe prompt widget that settles on one direction per run. It tracks raw LeanTouch
 * finger down, drag and up to build a drag vector and sorts it into four directions on its own
 * internal actions. It also listens to LeanTouch swipe and drag events and to gamepad and
 * motion-controller events. InitialSwipeEvents routes every direction to WrongSwipe, then moves
 * the expected direction to VerifyingTheSwipe and the controller handler. The first verdict sets
 * _isComplete, sends "SUCCESS" or "FAIL" to the _pmFsmSwipe PlayMaker FSM and unhooks input
 * through RemoveSwipeEvents. Initial must run before InitialSwipeEvents.
 */
using DG.Tweening;
using Ellerel.UI.CustomStructure;
using Lean;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PreciseSwipeArea : BaseIAWidget
{
    [SerializeField]
    private RectTransform _rtSwipeArea;
    [SerializeField]
    private Image _swipeImageRect;
    [SerializeField]
    private PreciseSwipeObject _swipeObject;
    [SerializeField]
    private PlayMakerFSM _pmFsmMain;
    [SerializeField]
    private PlayMakerFSM _pmFsmSwipe;
    [SerializeField]
    private float _preFailDuration;
    [SerializeField]
    private bool _useWholeScreenArea;
    [SerializeField]
    private ePreciseSwipeType _swipeType;
    [SerializeField]
    private GameObject _goFailLabel;
    [SerializeField]
    private GameObject _goNiceLabel;

    [SerializeField]
    private GameObject _controller_ButtonLabel;
    [SerializeField]
    private RectTransform _controller_Arrow;
    [SerializeField]
    private Image _arrowImage;

    /// <summary>
    /// When false, WrongSwipe returns at once, so a wrong direction is ignored and the prompt waits
    /// for the right one or for the countdown.
    /// </summary>
    [Tooltip("If players swipe the wrong direction, fail")]
    [SerializeField]
    private bool _strictMode = true;
    public bool StrictMode
    {
        get { return _strictMode; }
        set { _strictMode = value; }
    }
    private float _startTime;
    /// <summary>
    /// Armed on finger down and cleared on finger up or after one direction is classified, so one
    /// press yields at most one internal direction event.
    /// </summary>
    private bool _enableDragInput;
    /// <summary>
    /// Fallback finger for the swipe handlers when the event that fired carries none.
    /// </summary>
    private LeanFinger _draggingFinger;
    /// <summary>
    /// Latches the first verdict; every later input is ignored by WrongSwipe, VerifyingTheSwipe and
    /// VerifyingControllerInput.
    /// </summary>
    private bool _isComplete;
    private Vector2 _accuDragVector = Vector2.zero;
    /// <summary>
    /// Minimum length of the summed drag deltas before OnDrag classifies a direction.
    /// </summary>
    private const float DRAG_INPUT_RANGE = 20;
    private GameObject SpecialAtkTutorialIcon;
    private GameObject TIA_TutorialIcon;

    private float PerfectThreshold = 0.8f;

    /// <summary>
    /// Internal direction events raised by OnDrag and wired to WrongSwipe or VerifyingTheSwipe by
    /// InitialSwipeEvents.
    /// </summary>
    private Action<LeanFinger> OnSwipeUpEvent;
    private Action<LeanFinger> OnSwipeRightEvent;
    private Action<LeanFinger> OnSwipeDownEvent;
    private Action<LeanFinger> OnSwipeLeftEvent;

    /// <summary>
    /// Read by PreciseSwipeObject.Initial so the hit area turns with the arrow.
    /// </summary>
    internal RectTransform SwipeArea
    {
        get { return _rtSwipeArea; }
    }
    public ePreciseSwipeType SwipeType
    {
        get { return _swipeType; }
        set { _swipeType = value; }
    }
    public float PreFailDuration
    {
        get { return _preFailDuration; }
        set { _preFailDuration = value; }
    }

    public bool UseWholeScreenArea
    {
        get { return _useWholeScreenArea; }
        set { _useWholeScreenArea = value; }
    }

    /// <summary>
    /// Subscribes the raw touch handlers that feed OnDrag. RemoveSwipeEvents also unsubscribes
    /// them, so drag tracking stops after a verdict.
    /// </summary>
    public override void Initial()
    {
        base.Initial();
        // Debug aid that tints the hit area half-transparent green so its bounds can be seen.
        if (DebugButtonColliderBoxAlphaToggle.Get().ToggleValue)
        {
            Color c = Color.green;
            c.a = 0.5f;
            _swipeImageRect.color = c;
        }

        LeanTouch.OnDrag += OnDrag;
        LeanTouch.OnFingerUp += OnFingerUp;
        LeanTouch.OnFingerDown += OnFingerDown;
        _goNiceLabel.GetComponent<Text>().text = (StringDataMgr.Instance.GetString("Str_InLevel_05"));

        // With a controller connected, shows the button hint and hides the touch arrow.
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            _controller_ButtonLabel.SetActive(true);
            _arrowImage.enabled = false;
        }
    }

    /// <summary>
    /// The LeanTouch events are static, so handlers left attached would keep calling into a
    /// destroyed widget. Pending hint calls are also cancelled.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        RemoveSwipeEvents();
        LeanTouch.OnDrag -= OnDrag;
        LeanTouch.OnFingerUp -= OnFingerUp;
        LeanTouch.OnFingerDown -= OnFingerDown;
        Timer.Unregister(this);
        this.RemoveDelayCall(CallTutorialSwipeHint);
        this.RemoveDelayCall(CallTutorialLrgTIAHint);
    }

    /// <summary>
    /// Each new press restarts the accumulated drag and re-arms classification.
    /// </summary>
    private void OnFingerDown(LeanFinger finger)
    {
        _draggingFinger = finger;
        _accuDragVector = Vector2.zero;
        _enableDragInput = true;
    }

    private void OnFingerUp(LeanFinger finger)
    {
        _draggingFinger = null;
        _enableDragInput = false;
    }

    /// <summary>
    /// Measures the angle clockwise from up: Vector2.Angle gives 0–180, and a positive
    /// cross-product Z (vector left of up) maps it to 360 - angle. For example, (-15, 15) has
    /// magnitude about 21.2, so it passes the range check; its angle is 45 and its cross Z is 0*15
    /// - 1*(-15) = 15 &gt; 0, giving 315, which counts as up. At exact boundaries the earlier
    /// branch wins: 45 is up, 135 right, 225 down, 315 up.
    /// </summary>
    private void OnDrag(Vector2 deltaPosion)
    {
        if (!_enableDragInput) return;

        _accuDragVector += deltaPosion;
        if (_accuDragVector.magnitude < DRAG_INPUT_RANGE) return;

        float angle = Vector2.Angle(new Vector2(0, 1), _accuDragVector);
        angle = Vector3.Cross(new Vector2(0, 1), _accuDragVector).z > 0 ? 360 - angle : angle;
        // Cleared before dispatch, so the next press starts its sum from zero.
        _accuDragVector = Vector2.zero;

        if (angle >= 315 || angle <= 45)
        {
            OnSwipeUpEvent.TryInvoke();
        }
        else if (angle >= 45 && angle <= 135)
        {
            OnSwipeRightEvent.TryInvoke();
        }
        else if (angle >= 135 && angle <= 225)
        {
            OnSwipeDownEvent.TryInvoke();
        }
        else if (angle >= 225 && angle <= 315)
        {
            OnSwipeLeftEvent.TryInvoke();
        }

        // Blocks further classification until the next finger down.
        _enableDragInput = false;
    }

    /// <summary>
    /// Scheduled by InitialSwipeEvents at half the pre-fail duration.
    /// </summary>
    private void CallTutorialSwipeHint()
    {
        SpecialAtkTutorialIcon.GetComponent<TIATutorialIconCtrl>().CallSwipingHint(_swipeType);
    }
    private void CallTutorialLrgTIAHint()
    {
        TIA_TutorialIcon.GetComponent<TIATutorialIconCtrl>().CallSwipingHint(_swipeType);
    }

    public override void StartRunning()
    {
        base.StartRunning();
    }

    /// <summary>
    /// Call once per prompt after Initial and after _swipeType is set. Controller inputs are hooked
    /// only for the expected direction, so a wrong stick or Joy-Con direction never fails the
    /// prompt.
    /// </summary>
    public void InitialSwipeEvents()
    {
        LeanTouch.OnFingerSwipeRight += WrongSwipe;
        LeanTouch.OnFingerSwipeUp += WrongSwipe;
        LeanTouch.OnFingerSwipeLeft += WrongSwipe;
        LeanTouch.OnFingerSwipeDown += WrongSwipe;

        LeanTouch.OnDragRight += WrongSwipe;
        LeanTouch.OnDragUp += WrongSwipe;
        LeanTouch.OnDragLeft += WrongSwipe;
        LeanTouch.OnDragDown += WrongSwipe;

        OnSwipeRightEvent += WrongSwipe;
        OnSwipeUpEvent += WrongSwipe;
        OnSwipeLeftEvent += WrongSwipe;
        OnSwipeDownEvent += WrongSwipe;

        switch (_swipeType)
        {
            case ePreciseSwipeType.SWIPE_RIGHT:
                LeanTouch.OnFingerSwipeRight -= WrongSwipe;
                LeanTouch.OnFingerSwipeRight += VerifyingTheSwipe;
                LeanTouch.OnDragRight -= WrongSwipe;
                LeanTouch.OnDragRight += VerifyingTheSwipe;
                OnSwipeRightEvent -= WrongSwipe;
                OnSwipeRightEvent += VerifyingTheSwipe;
                GamepadController.OnTIA_SwipeRight += VerifyingControllerInput;
                MotionController.Get().DoubleJoyConSnapRightEvent += VerifyingControllerInput;
                _controller_Arrow.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                break;
            case ePreciseSwipeType.SWIPE_UP:
                LeanTouch.OnFingerSwipeUp -= WrongSwipe;
                LeanTouch.OnFingerSwipeUp += VerifyingTheSwipe;
                LeanTouch.OnDragUp -= WrongSwipe;
                LeanTouch.OnDragUp += VerifyingTheSwipe;
                OnSwipeUpEvent -= WrongSwipe;
                OnSwipeUpEvent += VerifyingTheSwipe;
                GamepadController.OnTIA_SwipeUp += VerifyingControllerInput;
                MotionController.Get().DoubleJoyConSnapUpEvent += VerifyingControllerInput;
                _controller_Arrow.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                break;
            case ePreciseSwipeType.SWIPE_LEFT:
                LeanTouch.OnFingerSwipeLeft -= WrongSwipe;
                LeanTouch.OnFingerSwipeLeft += VerifyingTheSwipe;

                LeanTouch.OnDragLeft -= WrongSwipe;
                LeanTouch.OnDragLeft += VerifyingTheSwipe;
                OnSwipeLeftEvent -= WrongSwipe;
                OnSwipeLeftEvent += VerifyingTheSwipe;
                GamepadController.OnTIA_SwipeLeft += VerifyingControllerInput;
                MotionController.Get().DoubleJoyConSnapLeftEvent += VerifyingControllerInput;
                _controller_Arrow.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                break;
            case ePreciseSwipeType.SWIPE_DOWN:
                LeanTouch.OnFingerSwipeDown -= WrongSwipe;
                LeanTouch.OnFingerSwipeDown += VerifyingTheSwipe;

                LeanTouch.OnDragDown -= WrongSwipe;
                LeanTouch.OnDragDown += VerifyingTheSwipe;

                OnSwipeDownEvent -= WrongSwipe;
                OnSwipeDownEvent += VerifyingTheSwipe;
                GamepadController.OnTIA_SwipeDown += VerifyingControllerInput;
                MotionController.Get().DoubleJoyConSnapDownEvent += VerifyingControllerInput;
                _controller_Arrow.localRotation = Quaternion.Euler(new Vector3(0, 0, 270));
                break;
            // An unknown type unhooks all input, raw touch included, so the widget then only ends
            // through the countdown.
            default:
                RemoveSwipeEvents();
                break;
        }

        //Tutorial Icon
        if (!StageDataMgr.Instance.AlreadyTeachSwipePattern)
        {
            // The icon is parented to this widget's parent with local values kept. Its hint fires
            // after half the pre-fail time, for example 2 s of 4 s.
            SpecialAtkTutorialIcon = ObjectPoolManager.Get().GetObjectForType(Ellerel.Utility.CustomStructure.eObjetPoolType.TIA_TUTORIAL_ICON);
            SpecialAtkTutorialIcon.transform.SetParent(this.transform.parent, false);
            this.SetDelayCall(_preFailDuration / 2f, CallTutorialSwipeHint);
        }
        // Independent of the swipe tutorial above; both icons can be active at once.
        if (StageDataMgr.Instance.TeachLrgTIANow)
        {
            TIA_TutorialIcon = ObjectPoolManager.Get().GetObjectForType(Ellerel.Utility.CustomStructure.eObjetPoolType.TIA_TUTORIAL_ICON);
            TIA_TutorialIcon.transform.SetParent(this.transform.parent, false);
            this.SetDelayCall(_preFailDuration / 2f, CallTutorialLrgTIAHint);
        }
    }

    /// <summary>
    /// Removing a delegate that was never added is a no-op in C#, so this can run from any state,
    /// including OnDestroy after a verdict.
    /// </summary>
    public void RemoveSwipeEvents()
    {
        LeanTouch.OnDrag -= OnDrag;
        LeanTouch.OnFingerUp -= OnFingerUp;
        LeanTouch.OnFingerDown -= OnFingerDown;

        LeanTouch.OnFingerSwipeRight -= VerifyingTheSwipe;
        LeanTouch.OnFingerSwipeUp -= VerifyingTheSwipe;
        LeanTouch.OnFingerSwipeLeft -= VerifyingTheSwipe;
        LeanTouch.OnFingerSwipeDown -= VerifyingTheSwipe;

        LeanTouch.OnFingerSwipeRight -= WrongSwipe;
        LeanTouch.OnFingerSwipeUp -= WrongSwipe;
        LeanTouch.OnFingerSwipeLeft -= WrongSwipe;
        LeanTouch.OnFingerSwipeDown -= WrongSwipe;

        LeanTouch.OnDragRight -= VerifyingTheSwipe;
        LeanTouch.OnDragUp -= VerifyingTheSwipe;
        LeanTouch.OnDragLeft -= VerifyingTheSwipe;
        LeanTouch.OnDragDown -= VerifyingTheSwipe;

        LeanTouch.OnDragRight -= WrongSwipe;
        LeanTouch.OnDragUp -= WrongSwipe;
        LeanTouch.OnDragLeft -= WrongSwipe;
        LeanTouch.OnDragDown -= WrongSwipe;


        OnSwipeRightEvent -= WrongSwipe;
        OnSwipeUpEvent -= WrongSwipe;
        OnSwipeLeftEvent -= WrongSwipe;
        OnSwipeDownEvent -= WrongSwipe;

        GamepadController.OnTIA_SwipeUp -= VerifyingControllerInput;
        GamepadController.OnTIA_SwipeDown -= VerifyingControllerInput;
        GamepadController.OnTIA_SwipeRight -= VerifyingControllerInput;
        GamepadController.OnTIA_SwipeLeft -= VerifyingControllerInput;

        MotionController.Get().DoubleJoyConSnapRightEvent -= WrongSwipe;
        MotionController.Get().DoubleJoyConSnapUpEvent -= WrongSwipe;
        MotionController.Get().DoubleJoyConSnapLeftEvent -= WrongSwipe;
        MotionController.Get().DoubleJoyConSnapDownEvent -= WrongSwipe;

        MotionController.Get().DoubleJoyConSnapRightEvent -= VerifyingControllerInput;
        MotionController.Get().DoubleJoyConSnapUpEvent -= VerifyingControllerInput;
        MotionController.Get().DoubleJoyConSnapLeftEvent -= VerifyingControllerInput;
        MotionController.Get().DoubleJoyConSnapDownEvent -= VerifyingControllerInput;
    }

    /// <summary>
    /// Full credit to the timed-input attack score; AddGoodTIAPoints gives half.
    /// </summary>
    public void AddPerfectTIAPoints()
    {
        TimedInputAttackManager.Get().SetTIADegreePoint(1);
    }

    public void AddGoodTIAPoints()
    {
        TimedInputAttackManager.Get().SetTIADegreePoint(0.5f);
    }

    /// <summary>
    /// Only success records the swipe tutorial as taught, both in StageDataMgr and the saved
    /// "TeachSwipe" key, so later prompts skip that icon. The large-attack tutorial icon is
    /// returned to the pool but nothing is recorded for it.
    /// </summary>
    public override void DoSuccessProcess()
    {
        base.DoSuccessProcess();
        if (SpecialAtkTutorialIcon != null)
        {
            this.RemoveDelayCall(CallTutorialSwipeHint);
            SpecialAtkTutorialIcon.GetComponent<TIATutorialIconCtrl>().DisableSwipingHint();
            ObjectPoolManager.Get().PoolObject(SpecialAtkTutorialIcon);
            // save progress
            StageDataMgr.Instance.AlreadyTeachSwipePattern = true;
            HamsterSave.SetInt("TeachSwipe", 1);
            HamsterSave.Save(false);
        }
        if (TIA_TutorialIcon != null)
        {
            this.RemoveDelayCall(CallTutorialLrgTIAHint);
            TIA_TutorialIcon.GetComponent<TIATutorialIconCtrl>().DisableSwipingHint();
            ObjectPoolManager.Get().PoolObject(TIA_TutorialIcon);
        }
        // Deactivated before the success events fire, so listeners already see the widget hidden.
        this.gameObject.SetActive(false);
        OnProgressSuccessfulEvents?.Invoke(this);
        OnSuccessfulEvents?.Invoke();
        RemoveSwipeEvents();
    }

    /// <summary>
    /// DEBUG_AUTO_COMPLETE turns every failure into a success. Otherwise the tutorial icons are
    /// returned to the pool without recording progress, the fail sound plays and listeners are
    /// told.
    /// </summary>
    public override void DoFailProcess()
    {
        if (DEBUG_AUTO_COMPLETE)
        {
            DoSuccessProcess();
            return;
        }
        base.DoFailProcess();
        if (SpecialAtkTutorialIcon != null)
        {
            SpecialAtkTutorialIcon.GetComponent<TIATutorialIconCtrl>().DisableSwipingHint();
            ObjectPoolManager.Get().PoolObject(SpecialAtkTutorialIcon);
        }
        if (TIA_TutorialIcon != null)
        {
            TIA_TutorialIcon.GetComponent<TIATutorialIconCtrl>().DisableSwipingHint();
            ObjectPoolManager.Get().PoolObject(TIA_TutorialIcon);
        }
        string FMOD_LARGE_ENEMY_FAIL_NOTIFY = FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.LargeEnemyFailNotifyEvent;
        FMODAudioManager.Get().PlayOneShot(FMOD_LARGE_ENEMY_FAIL_NOTIFY);
        OnFailEvents?.Invoke();
    }

    /// <summary>
    /// Adapter for events that carry no finger argument.
    /// </summary>
    void WrongSwipe()
    {
        WrongSwipe(null);
    }

    /// <summary>
    /// If the finger started outside the swipe rect and the whole screen is not in use, the input
    /// is ignored instead of failing. With no finger at all, the region check is skipped.
    /// </summary>
    void WrongSwipe(LeanFinger finger = null)
    {
        if (_isDisable) return;
        if (!_strictMode) return;
        if (_isComplete) return;
        // Events without a finger fall back to the finger currently held down, so the region check
        // still uses its start position.
        finger = finger ?? _draggingFinger;
        if (finger != null && finger.Tap)
        {
            string FMOD_SWIPE = FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.SwipeEvent;
            FMODAudioManager.Get().PlayLoopSound(FMOD_SWIPE);
        }
        if (finger != null
            && (!_useWholeScreenArea && !_rtSwipeArea.ContainThePointInRect(finger.StartScreenPosition)))
        {//limit swipting region
            return;
        }

        // Latched before the FSM event so input arriving during the verdict is dropped.
        _isComplete = true;

        _pmFsmSwipe.SendEvent("FAIL");
        RemoveSwipeEvents();

    }

    void VerifyingTheSwipe()
    {
        VerifyingTheSwipe(null);
    }

    /// <summary>
    /// Same guards and region rule as WrongSwipe except strict mode, which only decides whether
    /// wrong directions count.
    /// </summary>
    void VerifyingTheSwipe(LeanFinger finger = null)
    {
        if (_isDisable) return;
        if (_isComplete) return;
        finger = finger ?? _draggingFinger;
        string FMOD_SWIPE = string.Empty;
        if (finger != null && finger.Tap)
        {
            FMOD_SWIPE = FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.SwipeEvent;
            FMODAudioManager.Get().PlayLoopSound(FMOD_SWIPE);
        }
        if (!_useWholeScreenArea
            && finger != null && !_rtSwipeArea.ContainThePointInRect(finger.StartScreenPosition))
        {//limit swipting region
            return;
        }

        _isComplete = true;

        _pmFsmSwipe.SendEvent("SUCCESS");
        string FMOD_LARGE_ENEMY_SUCCESS_NOTIFY = FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.LargeEnemySuccessNotifyEvent;
        FMODAudioManager.Get().PlayOneShot(FMOD_LARGE_ENEMY_SUCCESS_NOTIFY);
        RemoveSwipeEvents();
    }
    /// <summary>
    /// Controller input has no screen position, so there is no region check, and it always plays
    /// the swipe sound.
    /// </summary>
    void VerifyingControllerInput()
    {
        if (_isDisable) return;
        if (_isComplete) return;
        _isComplete = true;
        string FMOD_SWIPE = string.Empty;
        FMOD_SWIPE = FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.SwipeEvent;
        FMODAudioManager.Get().PlayLoopSound(FMOD_SWIPE);
        _pmFsmSwipe.SendEvent("SUCCESS");
        string FMOD_LARGE_ENEMY_SUCCESS_NOTIFY = FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.LargeEnemySuccessNotifyEvent;
        FMODAudioManager.Get().PlayOneShot(FMOD_LARGE_ENEMY_SUCCESS_NOTIFY);
        RemoveSwipeEvents();
    }

    private bool ContainThePointInRect(Vector2 screenPoint)
    {
        return RectTransformUtility.RectangleContainsScreenPoint(_rtSwipeArea, screenPoint, null);
    }
}
