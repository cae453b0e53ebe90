/*
 * Runs a rhythm prompt in which an outer ring grows in, then resizes toward a goal size, and a
 * click is graded by how long after the start it lands. StartRunning records Time.time, subscribes
 * ClickHandler and starts both circle structures. The outer circle sets Clickable near the end of
 * its first resize and calls DoFailProcess if its second resize finishes without a click.
 * ClickHandler stops both circles, then grades a clickable press as great or perfect against
 * PerfectThreshold, or fails an early press. Initial must run before StartRunning, because it
 * caches the button RectTransform and hands this widget to both circles.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using Ellerel.UI.CustomStructure;
using Ellerel.Utility.CustomStructure;

public class RhythmButton : BaseIAWidget
{

    /// <summary>
    /// Seconds the outer ring spends on its first resize. Clicks become accepted near the end of
    /// this span.
    /// </summary>
    [ContextMenuItem("DebugRun", "DebugRun")]
    [SerializeField]
    private float _preClickableDuration;
    /// <summary>
    /// Seconds the outer ring spends on its second resize. If that resize ends without a click, the
    /// button fails.
    /// </summary>
    [SerializeField]
    private float _preFailDuration;
    /// <summary>
    /// How many seconds before the end of the first resize clicks are already accepted.
    /// </summary>
    [SerializeField]
    private float _toleratedEarlyClickTime;

    [SerializeField]
    private PlayMakerFSM _pmFsmMain;
    [SerializeField]
    private Button _button;
    [SerializeField]
    private Image _buttonImage;
    [SerializeField]
    private RectTransform _innerCircleGrp;
    [SerializeField]
    private RhythmButtonInnerCircleStructure _innerCircle;
    [SerializeField]
    private RhythmButtonOuterCircleStructure _outerCircle;
    [SerializeField]
    private GameObject _goFailLabel;
    [SerializeField]
    private GameObject _goGreatLabel;
    [SerializeField]
    private GameObject _goPerfectLabel;

    private RectTransform _btnImgRT;

    private float _startTime;
    private bool _clickable;
    private int _attackType;

    /// <summary>
    /// Seconds measured from StartRunning, so the outer ring's fade-in counts toward this
    /// threshold.
    /// </summary>
    private float PerfectThreshold = 1.3f; 

    public override void Initial()
    {
        base.Initial();
        _btnImgRT = _buttonImage.GetComponent<RectTransform>();
        _innerCircle.Initial(this);
        _outerCircle.Initial(this);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        _innerCircle.Destroy();
        _outerCircle.Destroy();
        // The listener is added in StartRunning and is also removed on either kind of success.
        _button.onClick.RemoveListener(ClickHandler);
    }
    public override void StartRunning()
    {
        base.StartRunning();
        _startTime = Time.time;
        _button.onClick.AddListener(ClickHandler);
        _innerCircle.Start();
        _outerCircle.Start();
    }
    private void DebugRun()
    {
        // Only Initial sets _btnImgRT, so null here means the widget has not been initialised yet.
        if (_btnImgRT == null)
        {
            Initial();
        }
        StartRunning();
    }
    public void PlayButtonFMODEvent()
    {
        string EventPath = FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.TimedTapEvent;
        FMODAudioManager.Get().PlayOneShot(EventPath);
    }
    public override void DoSuccessProcess()
    {
        base.DoSuccessProcess();

        string EventPath = FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.MediumEnemySuccessNotifyEvent;
        FMODAudioManager.Get().PlayOneShot(EventPath);
        if (OnProgressSuccessfulEvents != null)
        {
            OnProgressSuccessfulEvents.Invoke(this);
        }
        if (OnSuccessfulEvents != null)
        {
            OnSuccessfulEvents.Invoke();
        }
    }
    public override void DoFailProcess()
    {
        // With DEBUG_AUTO_COMPLETE on, a failure becomes an immediate success, and the base fail
        // logic and fail sound are skipped.
        if (DEBUG_AUTO_COMPLETE)
        {
            DoSuccessProcess();
            return;
        }
        base.DoFailProcess();

        string EventPath = FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.MediumEnemyFailNotifyEvent;
        FMODAudioManager.Get().PlayOneShot(EventPath);

        if ( OnFailEvents != null)
        {
            OnFailEvents.Invoke();
        }
    }
    public void AddPerfectTIAPoints()
    {
        TimedInputAttackManager.Get().SetTIADegreePoint(1.0f );
    }

    public void AddGoodTIAPoints()
    {
        TimedInputAttackManager.Get().SetTIADegreePoint(0.5f);
    }
    private void DoGreatSuccessProcess()
    {
        _goGreatLabel.GetComponent<Text>().text ="GOOD!!";
        _goGreatLabel.GetComponent<Text>().color = Color.green;
        _goGreatLabel.SetActive(true);
        _outerCircle.PlayGreatSuccessfulEffect();
        _innerCircle.PlayGreatSuccessfulEffect();
        // Clearing Clickable and removing the listener means later clicks neither grade the button
        // nor fail it.
        _clickable = false;
        _button.onClick.RemoveListener(ClickHandler);
        
        // After 0.2 s the object is hidden and success is raised. The null check covers an object
        // destroyed in the meantime.
        this.SetDelayCall(0.2f, () =>
        {
            if (this.gameObject != null)
            {
                this.gameObject.SetActive(false);
            }
            DoSuccessProcess();
        });
    }
    private void DoPerfectSuccessProcess()
    {
        _goPerfectLabel.SetActive(true);
        _goPerfectLabel.GetComponent<Text>().color = Color.yellow;
        _outerCircle.PlayPerfectSuccessfulEffect();
        _innerCircle.PlayPerfectSuccessfulEffect();
        _clickable = false;
        _button.onClick.RemoveListener(ClickHandler);
        
        this.SetDelayCall(0.2f, () =>
        {
            if (this.gameObject != null)
            {
                this.gameObject.SetActive(false);
            }
            DoSuccessProcess();
        });
    }
    public void EnableClick()
    {
        _clickable = true;
    }
    /// <summary>
    /// Example with a fade-in of 0.2, PreClickableDuration 1.0 and a tolerance of 0.3: clicks are
    /// accepted from about 0.9 s. A click at 1.0 s is graded great with 0.5 points, a click at 1.5
    /// s is perfect with 1.0, and a click at 0.5 s fails.
    /// </summary>
    private void ClickHandler()
    {
        if (_isDisable)
        {
            return;
        }
        // Both circles stop on any handled click, including an early one, so the outer ring can no
        // longer call DoFailProcess on its own.
        _innerCircle.Stop();
        _outerCircle.Stop();
        if (_clickable)
        {
            float elapsedTime = Time.time - _startTime;
            if (elapsedTime < PerfectThreshold)
            {
                DoGreatSuccessProcess();
                TimedInputAttackManager.Get().SetTIADegreePoint(0.5f);
            }
            else
            {
                DoPerfectSuccessProcess();
                TimedInputAttackManager.Get().SetTIADegreePoint(1.0f);
            }
        }
        else
        {
            Debug.Log("Failed Click");
            DoFailProcess();
        }
    }

    #region Properties
    public bool Clickable
    {
        get
        {
            return _clickable;
        }
        set
        {
            _clickable = value;
        }
    }

    public int AttackType
    {
        get
        {
            return _attackType;
        }
        set
        {
            _attackType = value;
        }
    }

    public float PreFailDuration
    {
        get
        {
            return _preFailDuration;
        }
        set
        {
            _preFailDuration = value;
        }
    }

    public float PreClickableDuration
    {
        get
        {
            return _preClickableDuration;
        }
        set
        {
            _preClickableDuration = value;
        }
    }

    public float ToleratedEarlyClickTime
    {
        get
        {
            return _toleratedEarlyClickTime;
        }
        set
        {
            _toleratedEarlyClickTime = value;
        }
    }

    public Vector2 ButtonSize
    {
        get
        {
            // Valid only after Initial has cached _btnImgRT.
            return _btnImgRT.sizeDelta;
        }
    }
    #endregion
}

namespace Ellerel.UI.CustomStructure
{
    /// <summary>
    /// Outer ring: it scales from 0.1 to 1, then its sizeDelta moves to _ringSize during the
    /// clickable lead-in and to _goalSize during the fail window.
    /// </summary>
    [Serializable]
    public class RhythmButtonOuterCircleStructure
    {

        [SerializeField]
        private float _fadeInDuration = 0.2f;
        [SerializeField]
        private float _successfulDuration = 0.2f;

        [SerializeField]
        private Image _image;
        [SerializeField]
        private Color _failGoalColor;
        [SerializeField]
        private Color _clickableGoalColor;
        [SerializeField]
        private Color _successfulGoalColor;

        [SerializeField]
        private Vector2 _ringSize = new Vector2(225, 225);
        [SerializeField]
        private Vector2 _goalSize = new Vector2(120, 120);
        

        /// <summary>
        /// Captured in Initial so PlayMainEffect can restore the colour and size left over from an
        /// earlier run.
        /// </summary>
        private Color _defaultColor;
        private Vector2 _defaultSize;
        private RectTransform _rectTransform;

        private Tweener _shrinkTween;
        private RhythmButton _rhythmButton;

        public void Initial(RhythmButton rhythmButton)
        {
            _rhythmButton = rhythmButton;
            _defaultColor = _image.color;
            _rectTransform = _image.GetComponent<RectTransform>();
            _defaultSize = _rectTransform.sizeDelta;
            _shrinkTween = EllerelExtensions.CreateDummyTween();
            // The fade-in in Start scales up from this 0.1.
            _rectTransform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

        }

        public void Destroy()
        {
            _shrinkTween.Kill();
        }
        public void Stop()
        {
            _shrinkTween.Kill();
        }
        public void Start()
        {
            
            // The fade-in's completion callback chains into the main effect.
            PlayFadeInEffect(PlayMainEffect);
        }
        private void PlayFadeInEffect(System.Action completeCallback)
        {
            Vector3 startScale = _rectTransform.localScale;
            Vector3 goalScale = Vector3.one;
            _shrinkTween = DOTween.To
            (
                    getter: ()=> {
                        return _rectTransform.localScale;
                    },
                    setter: (newScale) => {
                        _rectTransform.localScale = newScale;
                    },
                    endValue: goalScale,
                    duration: _fadeInDuration
            ).SetEase(Ease.InOutBack).OnComplete(() => {
                // InOutBack overshoots, so the scale is pinned to exactly 1 before the main effect
                // continues.
                _rectTransform.localScale = goalScale;
                completeCallback();
            });

        }

        private void PlayMainEffect()
        {
            _image.color = _defaultColor;
            _image.rectTransform.sizeDelta = _defaultSize;

            float preFailDuration = _rhythmButton.PreFailDuration;
            float preClickableDuration = _rhythmButton.PreClickableDuration;

            // Example with preClickable 1.0 and a tolerance of 0.3: once Elapsed reaches 0.7, 1.0
            // − 0.7 ≤ 0.3 holds and clicking is enabled.
            _shrinkTween = DOTween.To(
                   getter: () =>
                   {
                       return _rectTransform.sizeDelta;
                   },
                   setter: (value) =>
                   {
                       value = _rectTransform.sizeDelta = value;
                   },
                   endValue: _ringSize,
                   duration: preClickableDuration
            ).SetEase(Ease.Linear).OnUpdate(() => 
            {
                // The Clickable check makes EnableClick run only once during the lead-in.
                if (!_rhythmButton.Clickable)
                {
                    if (preClickableDuration - _shrinkTween.Elapsed() <= _rhythmButton.ToleratedEarlyClickTime)
                    {
                        _rhythmButton.EnableClick();
                    }
                }
            }).OnComplete(() => {
                // Covers a tolerance of zero, or a final frame on which the update check never
                // passed.
                if (!_rhythmButton.Clickable)
                {
                    _rhythmButton.EnableClick();
                }
                // The second tween replaces the field, so a Stop triggered by a click kills it and
                // its fail callback never runs.
                _shrinkTween  = DOTween.To(
                getter: () =>
                {
                    return _rectTransform.sizeDelta;
                },
                setter: (value) =>
                {
                    value = _rectTransform.sizeDelta = value;
                },
                endValue: _goalSize,
                duration: preFailDuration
                ).SetEase(Ease.Linear).OnUpdate(()=> 
                {
                }).OnComplete(() => {
                    Debug.Log("OuterCircle: fail now.");
                    _rhythmButton.DoFailProcess();
                });
            });
            
        }

        public void PlayFailEffect()
        {
            _image.color = _failGoalColor;
        }

        public void PlayGreatSuccessfulEffect()
        {
            Stop();
            
                // Example: at 200×200 the goal is 20×20. The ring jumps toward zero and then grows
                // linearly to 20×20, passing 10×10 halfway through.
                Vector2 goalSize = _rectTransform.sizeDelta * 0.1f;
                Color goalColor = _image.color;
                // Another dummy tween used only as a tick. The size comes from Elapsed divided by
                // _successfulDuration, not from the tween's own value.
                _shrinkTween = DOTween.To(
                () => 0,
                x =>
                {
                    x = 0;

                },
                0, _successfulDuration).OnUpdate(() =>
                {
                    float elapsedTime = _shrinkTween.Elapsed();
                    float t = elapsedTime / _successfulDuration;
                    var newSize = goalSize * t;
                    _rectTransform.sizeDelta = newSize;
                }).OnComplete(()=> 
                {
                });
            
        }
        public void PlayPerfectSuccessfulEffect()
        {
            Stop();
            // A perfect hit hides the ring at once instead of animating it.
            _rectTransform.gameObject.SetActive(false);
        }
    }
}
