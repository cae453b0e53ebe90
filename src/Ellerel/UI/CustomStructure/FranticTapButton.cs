/*
 * Runs a timed tap challenge: the player fills a progress image by clicking the button a required
 * number of times, and reaching that count plays success effects and raises the success events.
 * Initial wires the inner and outer circle structures, the button click and the gamepad and
 * Joy-Con snap events, sets the localized label, and fetches a pooled tutorial icon when the
 * tutorial has not been shown yet; OnDestroy removes the same subscriptions. StartRunning starts
 * the circles and registers a tug-of-war timer that copies the PlayMaker FSM's "tug of war" float
 * into the player and enemy animators. DoSuccessProcess and DoFailProcess tidy up the tutorial
 * icon, show a label, stop the timer and invoke the events. The static _slastFranticButton lets
 * only the most recently targeted button drive the animators.
 */
using FMOD.Studio;
using Ellerel.UI.CustomStructure;
using Ellerel.Utility.CustomStructure;
using HutongGames.PlayMaker;
using System;
using UnityEngine;
using UnityEngine.UI;

public class FranticTapButton : BaseIAWidget
{
    #region drawing
    [SerializeField]
    private Image _filledImage = null;
    [SerializeField]
    private Button _button = null;
    [SerializeField]
    private FranticTapButtonOuterCircleStructure _outerCircle = null;
    [SerializeField]
    private FranticTapButtonInnerCircleStructure _innerCircle = null;
    #endregion

    #region supporter parameters
    [SerializeField]
    private float _preFailDuration = 0;
    [SerializeField]
    private float _delayTriggerSuccessfulEvents = 0.5f;
    [SerializeField]
    private float _failDuration = 4;
    [SerializeField]
    private float _increaseProgressPerClick = 0.1f;
    [SerializeField]
    private float _decreaseProgressValueEachFrame = 0.005f;
    /// <summary>
    /// Target count for ClickHandler; as a float division, 0 makes the fill 1 and the first click
    /// counts as success.
    /// </summary>
    [SerializeField]
    private float _requiredClickTimes;
    [SerializeField]
    private float _decreaseTugOfWarValueEachFrame = 0.005f;
    #endregion

    #region interact tools
    [SerializeField]
    private PlayMakerFSM _pmFsmMain = null;
    [SerializeField]
    private GameObject _goFailLabel = null;
    [SerializeField]
    private GameObject _goNiceLabel = null;

    #endregion

    #region special case
    private bool _wontFailButReduceHp = false;
    /// <summary>
    /// Seconds between HP reductions in DoWontFailButReduceHpProcess.
    /// </summary>
    private float _reduceHpLatency = 1.0f;
    /// <summary>
    /// HP removed on each of those reductions.
    /// </summary>
    private float _reduceHpValue = 10;

    #endregion
    [SerializeField]
    private FranticTapButtonTugOfWarStructure _tugOfWarParams = new FranticTapButtonTugOfWarStructure();
    [SerializeField]
    private GameObject _switch_ButtonLabel = null;
    [SerializeField]
    private GameObject _xbox_ButtonLabel = null;
    [SerializeField]
    private TMPro.TextMeshProUGUI lab_Good;

    private float PerfectThreshold = 1.0f;
    /// <summary>
    /// The button that last received SetTugOfWarTargets; TugOfWarCallback on any other button
    /// returns at once.
    /// </summary>
    private static FranticTapButton _slastFranticButton = null;
    private Animator _enemyAnimator = null;
    private Animator _playerAnimator = null;
    /// <summary>
    /// Clicks so far and tug-of-war progress; the progress is reset to 0.5 in Initial.
    /// </summary>
    private float _accuClickTimes = 0, _tugOfWarProgress = 0;

    private float _startTime = 0f;
    /// <summary>
    /// Counts FMOD tap plays; sent as the TouchCount parameter.
    /// </summary>
    private int _accuFMODPlayTimes = 0;

    private GameObject TIA_TutorialIcon = null; // If it's the first time to see the Frantic Button, a hint UI element will be show in the scene. If player / controller Succeed, this UIElement will disappear.



    #region Unity Methods + ...

    public override void Initial()
    {
        base.Initial();
        _innerCircle.Initial(this);
        _outerCircle.Initial(this);
        _button.onClick.AddListener(ClickHandler);


        // Each subscription here has a matching removal in OnDestroy, so these events hold no
        // reference to a destroyed widget.
        GamepadController.OnTIA_FranticTap += this.ControllerClickProcess;
        MotionController.Get().RightJoyConSnapUpEvent += ControllerClickProcess;
        MotionController.Get().RightJoyConSnapDownEvent += ControllerClickProcess;
        MotionController.Get().RightJoyConSnapLeftEvent += ControllerClickProcess;
        MotionController.Get().RightJoyConSnapRightEvent += ControllerClickProcess;

        
    // Looked up by hierarchy path; Find returns null if the child is missing, and GetComponent
    // would then throw.
    lab_Good = this.gameObject.transform.Find("Labels/Text Good").GetComponent<TMPro.TextMeshProUGUI>();   
    lab_Good.text = StringDataMgr.Instance.GetString("Str_InLevel_04");
        // Tug-of-war progress starts at the midpoint.
        _tugOfWarProgress = 1 / 2.0f;
        // An immediate call pushes the current FSM value to the animators before the timer starts.
        if (_tugOfWarParams.Enable) TugOfWarCallback();
        

        if (GlobalManager.Instance.IsConnectXBoxController()) _xbox_ButtonLabel.SetActive(true);

        if (!StageDataMgr.Instance.AlreadyTeachFranticButton)
        {
            // Pooled icon placed under this button's parent; it goes back to the pool on success
            // or failure.
            TIA_TutorialIcon = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.TIA_TUTORIAL_ICON, false);
            TIA_TutorialIcon.transform.SetParent(this.transform.parent,false);
        }
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        _innerCircle.Stop();
        _outerCircle.Stop();
        _button.onClick.RemoveListener(ClickHandler);
        GamepadController.OnTIA_FranticTap -= this.ControllerClickProcess;
        MotionController.Get().RightJoyConSnapUpEvent -= ControllerClickProcess;
        MotionController.Get().RightJoyConSnapDownEvent -= ControllerClickProcess;
        MotionController.Get().RightJoyConSnapLeftEvent -= ControllerClickProcess;
        MotionController.Get().RightJoyConSnapRightEvent -= ControllerClickProcess;

        // The timer is keyed by the params object, so this stops the callback registered in
        // StartRunning.
        Timer.Unregister(_tugOfWarParams);
        HamsterdamExtensions.RemoveDelayCall(this, CallTutorialFranticHint);

    }
    public override void StartRunning()
    {
        base.StartRunning();
        _startTime = Time.time;
        _innerCircle.Start();
        _outerCircle.Start();
        // Registered with Latency as the interval and the params object as key, the same key that
        // success, failure and OnDestroy unregister.
        if (_tugOfWarParams.Enable) Timer.Register(_tugOfWarParams, _tugOfWarParams.Latency, TugOfWarCallback, -1);
        if (!StageDataMgr.Instance.AlreadyTeachFranticButton)
        {
            // The hint appears halfway through the fail duration, e.g. 4 s gives 2 s, unless
            // success removes the delayed call first.
            this.SetDelayCall(_failDuration / 2.0f, CallTutorialFranticHint);
        }
    }

    private void CallTutorialFranticHint()
    {
        TIA_TutorialIcon.GetComponent<TIATutorialIconCtrl>().CallFranticHint(new Vector2(0, 70));
    }

    #endregion
    public void SetTugOfWarTargets(Animator playerAnimator, Animator enemyAnimator)
    {
        // Calling this makes this button the one whose tug-of-war callback drives the animators.
        _slastFranticButton = this;
        _playerAnimator = playerAnimator;
        _enemyAnimator = enemyAnimator;
    }
    private void TugOfWarCallback()
    {
        if (_slastFranticButton != this)
            return;
        // If the FSM has no "tug of war" float, the animators are left unchanged.
        HutongGames.PlayMaker.FsmFloat property = this._pmFsmMain.FsmVariables.FindFsmFloat("tug of war");
        if (property == null) return;
        if (_playerAnimator != null) _playerAnimator.SetFloat(HashIDs.AttackProgress, property.Value);
        if (_enemyAnimator != null) _enemyAnimator.SetFloat(HashIDs.AttackProgress, property.Value);

    }

    #region FMOD Methods
    public void PlayFranticFMODEvent()
    {
        // Incremented before use, so the first play sends TouchCount 1.
        _accuFMODPlayTimes++;
        string path = FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.FranticTapEvent;
        EventInstance? temp = FMODAudioManager.Get().PlayOneShot(path);
        // PlayOneShot returns a nullable instance; the parameter is set only when one exists.
        if (temp != null)
        {
            // Setting FMOD Parameter, [Touch Count] crossfade
            temp.Value.setParameterValue("TouchCount", _accuFMODPlayTimes);
        }
    }
    public void AddPerfectTIAPoints()
    {
        // A perfect result gives a degree point of 1.0 and a good one gives 0.5.
        TimedInputAttackManager.Get().SetTIADegreePoint(1.0f);
        string path = FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.SmallEnemySuccessNotifyEvent;
        FMODAudioManager.Get().PlayOneShot(path);
    }
    public void AddGoodTIAPoints()
    {
        TimedInputAttackManager.Get().SetTIADegreePoint(0.5f);
        string path = FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.SmallEnemySuccessNotifyEvent;
        FMODAudioManager.Get().PlayOneShot(path);
    }
    #endregion

    public override void DoSuccessProcess()
    {
        base.DoSuccessProcess();
        // On first success the tutorial is marked done and "TeachFrantic" = 1 is saved, so later
        // buttons skip the icon.
        if (TIA_TutorialIcon != null)
        {
            HamsterdamExtensions.RemoveDelayCall(this, CallTutorialFranticHint);
            TIA_TutorialIcon.GetComponent<TIATutorialIconCtrl>().DisableFranticHint();
            ObjectPoolManager.Get().PoolObject(TIA_TutorialIcon);
            StageDataMgr.Instance.AlreadyTeachFranticButton = true;
            HamsterSave.SetInt("TeachFrantic", 1);
            HamsterSave.Save();
        }

        // Ends any HP drain started by DoWontFailButReduceHpProcess.
        StopWontFailButReduceHpProcess();
        _goNiceLabel.SetActive(true);
        Timer.Unregister(_tugOfWarParams);
        // The progress event receives this widget; both events are null-checked.
        if (OnProgressSuccessfulEvents != null) OnProgressSuccessfulEvents(this);
        if (OnSuccessfulEvents != null) OnSuccessfulEvents();
        
    }
    public override void DoFailProcess()
    {
        // With the debug flag set, a failure is turned into a success.
        if (DEBUG_AUTO_COMPLETE)
        {
            DoSuccessProcess();
            return;
        }
        base.DoFailProcess();
        // On failure the icon is pooled but the tutorial flag stays unset, so the hint returns
        // next time.
        if (TIA_TutorialIcon != null)
        {
            TIA_TutorialIcon.GetComponent<TIATutorialIconCtrl>().DisableFranticHint();
            ObjectPoolManager.Get().PoolObject(TIA_TutorialIcon);
        }

        string path = FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.SmallEnemyFailNotifyEvent;
        FMODAudioManager.Get().PlayOneShot(path);
        _goFailLabel.SetActive(true);
        Timer.Unregister(_tugOfWarParams);
        if (OnFailEvents != null) OnFailEvents();
    }

    #region special case methods
    /// <summary>
    /// -1 is infinity
    /// </summary>
    public void DoWontFailButReduceHpProcess()
    {
        // Calls ReducePimmHp every _reduceHpLatency seconds until StopWontFailButReduceHpProcess
        // removes it, which DoSuccessProcess does.
        this.SetDelayCall(_reduceHpLatency, ReducePimmHp, -1);
    }
    private void StopWontFailButReduceHpProcess()
    {
        HamsterdamExtensions.RemoveDelayCall(this, ReducePimmHp);
    }
    private void ReducePimmHp()
    {
        // HP is reduced only while alive, and DoGetHitNow is reset only if the hit did not kill.
        if (!PlayerCtrlPhase4.Instance.PimmHPCtrl.IsDead())
        {
            PlayerCtrlPhase4.Instance.PimmHPCtrl.ReduceHP(_reduceHpValue);
            if (!PlayerCtrlPhase4.Instance.PimmHPCtrl.IsDead())
                PlayerCtrlPhase4.Instance.AM.ResetTrigger(HashIDs.DoGetHitNow);
        }
    }

    #endregion

    #region private methods

    #region controller logic

    /// <summary>
    /// Controller input sends only "FINISHED" to the FSM; it does not change the click count.
    /// </summary>
    private void ControllerClickProcess()
    {
        if (_pmFsmMain != null)
        {
            _pmFsmMain.SendEvent("FINISHED");
        }
    }
    #endregion

    private void ClickHandler()
    {
        // _isDisable comes from the base widget; clicks are ignored while it is set.
        if (_isDisable) return;
        _accuClickTimes += 1;
        // Clamp01 keeps the fill in [0, 1], e.g. 3 of 10 clicks gives 0.3.
        _filledImage.fillAmount = Mathf.Clamp01(_accuClickTimes / _requiredClickTimes);

        // Each click adds 1 / required, e.g. 0.1 for 10 clicks, so progress goes from 0.5 to 1.5
        // at success.
        float tempValue = 1.0f / _requiredClickTimes;

        _tugOfWarProgress += tempValue;
        if (_accuClickTimes >= _requiredClickTimes)
        {
            _innerCircle.Stop();
            _outerCircle.Stop();
            _innerCircle.PlaySuccessfulEffect();
            _outerCircle.PlaySuccessfulEffect();
            // Removing the listener stops further clicks from repeating the success.
            _button.onClick.RemoveListener(ClickHandler);
            DoSuccessProcess();
        }
    }

    #endregion


    #region public methods
    public FranticTapButtonTugOfWarStructure TugOfWarParams { get => _tugOfWarParams; }
    public float PreFailDuration { get => _preFailDuration; set => _preFailDuration = value; }
    public float RequiredClickTimes { get => _requiredClickTimes; set => _requiredClickTimes = value; }
    public float TugOfWarProgress { get => _tugOfWarProgress; }
    public float FailDuration { get => _failDuration; set => _failDuration = value; }
    public float IncreaseProgressPerClick { get => _increaseProgressPerClick; set => _increaseProgressPerClick = value; }
    public float DecreaseProgressValueEachFrame { get => _decreaseProgressValueEachFrame; set => _decreaseProgressValueEachFrame = value; }
    public float DecreaseTugOfWarValueEachFrame { get => _decreaseTugOfWarValueEachFrame; set => _decreaseTugOfWarValueEachFrame = value; }
    public float ReduceHpValue { get => _reduceHpValue; set => _reduceHpValue = value; }
    public float ReduceHpLatency { get => _reduceHpLatency; set => _reduceHpLatency = value; }
    public bool WontFailButReduceHp { get => _wontFailButReduceHp; set => _wontFailButReduceHp = value; }


    #endregion
}

namespace Ellerel.UI.CustomStructure
{
    /// <summary>
    /// Tug-of-war settings: Enable gates the initial callback and the timer registration, and
    /// Latency is the timer interval.
    /// </summary>
    [Serializable]
    public class FranticTapButtonTugOfWarStructure
    {
        [Header("If this is enable, it will decrease the accu value by latency")]
        [SerializeField]
        private bool _enable = false;
        [Tooltip("Decreasing how many seconds")]
        [SerializeField]
        private float _latency = 1;
        [SerializeField]
        private float _decreaseValue = 1;

        public bool Enable { get => _enable; set => _enable = value; }
        public float Latency { get => _latency; set => _latency = value; }
        public float DecreaseValue { get => _decreaseValue; set => _decreaseValue = value; }
    }

}
