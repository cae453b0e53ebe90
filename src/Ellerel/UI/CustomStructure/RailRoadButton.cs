/*
 * Drives a timed-input prompt in which a button spins while a ring shrinks toward it, and reports
 * a single success or failure. RailRoadButton reads its settings, shows a controller label,
 * fetches a pooled tutorial icon while the trail pattern is still untaught, and passes visual
 * commands to its serialized RailRoadButtonStructure. The structure owns the button and ring
 * images and two tweens. Its Initial must run before Activate, Start or any effect, because it
 * caches the RectTransforms and creates placeholder tweens that Stop can kill. Duration should be
 * set before Initial, which passes it to the structure.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using Ellerel.UI.CustomStructure;
using Ellerel.Utility.CustomStructure;
using TMPro;

/// <summary>
/// ● Tutorial 專用 TIA ●
/// [功能]
/// 加入了兩個動態效果
/// 依照下旋方向進行轉圈動態
/// 逐漸縮小範圍動態
/// ---
/// [執行狀態]
/// +進入準備播放(StartRunning)
/// +Ready播放(Activate)
/// 【ON】Vector3(4f,4f,4f)、alpha 0.2
/// +旋轉、縮小同時(Start)
/// +執行結束(Success、Fail、Deactive)
/// + 右下方的Button Label顯示特效(ControllerButtonEffect)
/// ---
/// </summary>
public class RailRoadButton : BaseIAWidget
{
    /// <summary>
    /// ContextMenuItem entries let each Debug_ method, and DebugRun, be run from the Inspector by
    /// right-clicking this field.
    /// </summary>
    [ContextMenuItem("DebugRun", "DebugRun")]
    [ContextMenuItem("Debug_Initial", "Debug_Initial")]
    [ContextMenuItem("Debug_Start", "Debug_Start")]
    [ContextMenuItem("Debug_Stop", "Debug_Stop")]
    [ContextMenuItem("Debug_Activate", "Debug_Activate")]
    [ContextMenuItem("Debug_Deactivate", "Debug_Deactivate")]
    [ContextMenuItem("Debug_Success", "Debug_Success")]
    [ContextMenuItem("Debug_Fail", "Debug_Fail")]
    [SerializeField]
    private RailRoadButtonStructure _hooked;
    [SerializeField]
    private Image _switch_ButtonLabel;
    [SerializeField]
    private Image _xbox_ButtonLabel;

    /// <summary>
    /// Seconds the ring takes to shrink. Initial reads it, so a value only takes effect if it is
    /// set through Duration before Initial runs.
    /// </summary>
    private float _duration;
    private int _attackType;
    /// <summary>
    /// Set to true by the first call to DoSuccessProcess(float) or DoFailProcess(float), and this
    /// class only ever sets it to true. Later calls to either method therefore return right after
    /// their base call, and the tutorial icon is pooled only once.
    /// </summary>
    private bool _isComplete = false;

   
    public GameObject TIA_TutorialIcon;
    public override void Initial()
    {
        base.Initial();
        _hooked.Initial(_duration);
        // When an Xbox controller is connected, the label's parent is shown and the label is made
        // opaque white.
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            _xbox_ButtonLabel.transform.parent.gameObject.SetActive(true);
            _xbox_ButtonLabel.color = new Color(1, 1, 1, 1);
        }

        // The tutorial icon is fetched only while the trail pattern has not been taught. It is
        // parented to this widget's parent with worldPositionStays false, so it keeps its local
        // layout values.
        if (!StageDataMgr.Instance.AlreadyTeachTrailPattern )
        {
            TIA_TutorialIcon = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.TIA_TUTORIAL_ICON, false);
            TIA_TutorialIcon.transform.SetParent(this.transform.parent, false);
        }
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        _hooked.Destroy();
    }
    public override void StartRunning()
    {
        base.StartRunning();
    }
    private void DebugRun()
    {
        StartRunning();
    }
    public void PlayButtonFMODEvent() //======動畫中播放
    {
        string EventPath = FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.TimedTapEvent;
        FMODAudioManager.Get().PlayOneShot(EventPath);
    }
    /// <summary>
    /// Plays the success sound, hands the parameterless override to SetDelayCall with delayTime so
    /// the success events are raised from there, and returns the tutorial icon to the pool. For
    /// example, DoSuccessProcess(0.5f) followed by DoFailProcess(0.5f) gives only the success sound
    /// and events, because the second call finds _isComplete already set.
    /// </summary>
    public void DoSuccessProcess(float delayTime)
    {
        // The base call comes before the guard, so it runs on every call, even after completion.
        base.DoSuccessProcess();
        if (_isComplete)
        {
            return;
        }
        _isComplete = true;

        string EventPath = FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.MediumEnemySuccessNotifyEvent;
        FMODAudioManager.Get().PlayOneShot(EventPath);

        this.SetDelayCall(delayTime, this.DoSuccessProcess);

        // TIA_TutorialIcon stays non-null after pooling. Only the _isComplete guard above keeps it
        // from being pooled a second time.
        if (TIA_TutorialIcon != null)
        {
            TIA_TutorialIcon.GetComponent<TIATutorialIconCtrl>().DisableTrainHint();
            ObjectPoolManager.Get().PoolObject(TIA_TutorialIcon);
        }
    }
    /// <summary>
    /// Raises the progress and success events without calling base. This is the method
    /// DoSuccessProcess(float) schedules.
    /// </summary>
    public override void DoSuccessProcess()
    {
        if (OnProgressSuccessfulEvents != null)
        {
            OnProgressSuccessfulEvents.Invoke(this);
        }
        if (OnSuccessfulEvents != null)
        {
            OnSuccessfulEvents.Invoke();
        }
    }
    public void DoFailProcess(float delayTime)
    {
        // With DEBUG_AUTO_COMPLETE on, every failure becomes a success delayed by 0.1 s, and the
        // base fail logic is never reached.
        if (DEBUG_AUTO_COMPLETE)
        {
            DoSuccessProcess(0.100f);
            return;
        }
        base.DoFailProcess();
        if (_isComplete)
        {
            return;
        }
        _isComplete = true;
        
        string EventPath = FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.MediumEnemyFailNotifyEvent;
        FMODAudioManager.Get().PlayOneShot(EventPath);

        this.SetDelayCall(delayTime, this.DoFailProcess);

        if (TIA_TutorialIcon != null)
        {
            TIA_TutorialIcon.GetComponent<TIATutorialIconCtrl>().DisableTrainHint();
            ObjectPoolManager.Get().PoolObject(TIA_TutorialIcon);
        }

    }
    /// <summary>
    /// Raises only the fail events, with no base call.
    /// </summary>
    public override void DoFailProcess()
    {
        if (OnFailEvents != null)
        {
            OnFailEvents.Invoke();
        }
    }
    /// <summary>
    /// A perfect hit records a degree of 1.0; AddGoodTIAPoints below records 0.5.
    /// </summary>
    public void AddPerfectTIAPoints()
    {
        TimedInputAttackManager.Get().SetTIADegreePoint(1.0f);
    }

    public void AddGoodTIAPoints()
    {
        TimedInputAttackManager.Get().SetTIADegreePoint(0.5f);
    }
    private void DoGreatSuccessProcess()
    {
        
    }
    private void DoPerfectSuccessProcess()
    {
      
    }


    #region 提供外界操控
    /// <summary>
    /// The order matters. Initial re-caches and calls Deactive, which hides the ring. Activate then
    /// shows it at scale 4 with alpha 0.2. Start captures that 0.2 alpha as the starting point of
    /// its fade.
    /// </summary>
    public void PlayActivateEffect(float duration)
    {
        _hooked.Initial(duration);
        _hooked.Activate();
        _hooked.Start();
    }
    public void PlayDeactiveEffect()
    {
        _hooked.Deactive();
    }

    public void PlayFailedEffect()
    {
        _hooked.PlayFailEffect();
    }

    public void PlaySuccessEffect()
    {
        _hooked.PlaySuccessEffect();
    }


    /// <summary>
    /// Tints both labels with the same fixed colour. The Xbox label is only visible if Initial
    /// enabled its parent.
    /// </summary>
    public void ControllerButtonEffect()
    {
        _switch_ButtonLabel.color = new Color(0.8980392f , 0.73333335f, 0.15686275f, 1f);

        _xbox_ButtonLabel.color = new Color(0.8980392f, 0.73333335f, 0.15686275f, 1f);
    }

    #endregion

    #region debug用
    private void Debug_Initial()
    {
        // Uses a fixed 5-second shrink duration for testing from the Inspector.
        _hooked.Initial(5);
    }
    private void Debug_Stop()
    {
        _hooked.Stop();
    }
    private void Debug_Start()
    {
        _hooked.Start();
    }

    private void Debug_Deactivate()
    {
        _hooked.Deactive();
    }
    private void Debug_Activate()
    {
        _hooked.Activate();
    }
    private void Debug_Success()
    {
        _hooked.PlaySuccessEffect();
    }
    private void Debug_Fail()
    {
        _hooked.PlayFailEffect();
    }
    #endregion
    #region Propoties

    public bool IsComplete
    {
        get
        {
            return _isComplete;
        }
    }
    public float Duration
    {
        get
        {
            return _duration;
        }
        set
        {
            _duration = value;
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
    #endregion
}
namespace Ellerel.UI.CustomStructure
{
    //TIA Tutorial專屬調整處


    [Serializable]
    public class RailRoadButtonStructure
    {
        [SerializeField]
        private Image _buttonImage;
        [SerializeField]
        private Image _ringImage;
        [Header("Deactive settings")]
        [SerializeField]
        private Color _deactiveButtonColor;
        [Header("Activate and Run settings")]
        [SerializeField]
        private Color _activateButtonColor;
        [Header("Success settings")]
        [SerializeField]
        private Color _successButtonColor;
        [SerializeField]
        private ParticleSystem _successParticle;
        [SerializeField]
        private GameObject[] _successEffectObjects;

        [SerializeField]
        private TextMeshProUGUI lab_Good;

        [Header("Failed settings")]
        [SerializeField]
        private Color _failButtonColor;
        [SerializeField]
        private GameObject[] _failEffectObjects;

        /// <summary>
        /// Ring shrink time in seconds, replaced on every Initial call.
        /// </summary>
        float duration = 2;

        private RectTransform _rtRing;
        private RectTransform _rtButton;

        /// <summary>
        /// Both tweens are placeholders from Initial until Start replaces them. Stop kills
        /// whichever tweens are current.
        /// </summary>
        private Tweener _shrinkTween;
        private Tweener _selfSpinTween;

        public void Initial(float duration)
        {
            this.duration = duration;
            _rtRing = _ringImage.transform as RectTransform;
            _rtButton = _buttonImage.transform as RectTransform;

            // When there are at least two success objects, the second one is taken as the "good"
            // label and given its localized text, replacing the serialized reference.
            if (_successEffectObjects.Length > 1)
            {
                lab_Good = _successEffectObjects[1].GetComponent<TextMeshProUGUI>();
                lab_Good.text = StringDataMgr.Instance.GetString("Str_InLevel_03");
            }

            _selfSpinTween = EllerelExtensions.CreateDummyTween();
            _shrinkTween = EllerelExtensions.CreateDummyTween();

            // Leaves the ring hidden and the button in the deactive colour until Activate is
            // called.
            Deactive();
        }

        public void Destroy()
        {
            Stop();
        }
        public void Stop()
        {
            _selfSpinTween.Kill();
            _shrinkTween.Kill();
        }
        public void Start()
        {
            // A 0-to-0 tween over 100 s that loops forever serves only as a per-frame tick, and
            // its setter changes nothing. Each update turns the button 1 degree about the z axis,
            // so the spin speed follows the frame rate: at 60 fps it is 60 degrees per second.
            _selfSpinTween = DOTween.To(
                () => 0,
                x =>
                {
                    x = 0;

                },
                0, 100).SetLoops(-1).OnUpdate(() => 
                {
                    //●旋轉速度改變
                    _rtButton.Rotate(Vector3.forward, 1);
                });
            // Read before tweening, so the fade starts from whatever alpha Activate left.
            float startAlpha = _ringImage.color.a;
            // Scale goes from its current value (4 after Activate) to 1.2 over duration, while
            // alpha is lerped by the elapsed fraction. With a start alpha of 0.2 and a duration of
            // 2, alpha at 1 s is 0.2 + 0.8 × 0.5 = 0.6, and it reaches 1 at the end.
            _shrinkTween = DOTween.To(() => _rtRing.localScale, (value) => _rtRing.localScale = value,
              new Vector3(1.2f, 1.2f, 1.2f), duration)
                .OnUpdate(() => 
                {
                    //●Ring的渲染
                    float newAlpha = Mathf.Lerp(startAlpha, 1f, _shrinkTween.ElapsedPercentage());
                    _ringImage.SetAlpha(newAlpha);
                });
            
        }
        public void Deactive()
        {
            _rtRing.gameObject.SetActive(false);
            _buttonImage.color = _deactiveButtonColor;
            // Stopping here leaves a half-shrunk ring at its partial scale, but hidden.
            this.Stop();
        }
        public void Activate()
        {
            _buttonImage.color = _activateButtonColor;

            _rtRing.gameObject.SetActive(true);
            // Reset so that Start always shrinks the ring from scale 4 at alpha 0.2.
            _rtRing.localScale = new Vector3(4, 4, 4);
            _ringImage.SetAlpha(0.2f);
            this.Stop();
        }
        public void PlayFailEffect()
        {
            //●成功或失敗後的緩和
            Stop();
            // Ring and button take the same fail colour after the tweens are killed, and the ring
            // snaps to scale 1.
            _ringImage.color = _failButtonColor;
            _buttonImage.color = _failButtonColor;
            _rtRing.localScale = new Vector3(1, 1, 1);
            
            foreach (var obj in _failEffectObjects)
            {
                obj.SetActive(true);
            }
        }
        public void PlaySuccessEffect()
        {
            //●成功或失敗後的緩和
            Stop();
            // Only the button changes colour; the ring keeps its current colour.
            _buttonImage.color = _successButtonColor;
            
            _successParticle.Play();
            _rtRing.localScale = new Vector3(1, 1, 1);
            
            // When there are two or more success objects, this also shows the good label set up in
            // Initial.
            foreach (var obj in _successEffectObjects)
            {
                obj.SetActive(true);
            }
        }
   
}
}
