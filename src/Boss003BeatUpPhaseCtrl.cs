/*
 * Runs the boss's beat-up phase, in which the boss is fought through one TIA pattern widget at a
 * time. Awake caches the state machine, rig dictionary and phase parameters, and splits the
 * serialized comma-separated pattern strings into arrays. Before each non-initial pattern opens,
 * those arrays are rebuilt, so the fury and last-crush flags decide which tier the next pattern is
 * drawn from. OpenTIAPattern builds the widget and its attack list, and reports success, failure
 * and progress to PlayerCtrlPhase4. It then clears _currentRunningIAWidget once the widget is
 * gone, which is what lets the next pattern open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ellerel.Manager;
using Ellerel.Parameter.CustomStructure;

    public class Boss003BeatUpPhaseCtrl : BaseCharacterCtrl
    {
        /// <summary>
        /// Only stored here; SetBlockingIconVisible resets it to 0 each time it runs.
        /// </summary>
        public float BlockingDisarmedProgress
        {
            get
            {
                return this._blockingDisarmedProgress;
            }

            set
            {
                this._blockingDisarmedProgress = value;
            }
        }

        public GameObject BlockingIcon
        {
            get
            {
                return this.blockingIcon;
            }

            set
            {
                this.blockingIcon = value;
            }
        }

        public Image BlockingProgress
        {
            get
            {
                return this.blockingProgress;
            }

            set
            {
                this.blockingProgress = value;
            }
        }

        /// <summary>
        /// The initial pattern array is only built by the call at the end of Awake, because
        /// OpenInitialTIAPattern never rebuilds it.
        /// </summary>
        protected override void Awake()
        {
            Boss003BeatUpPhaseCtrl.ms_Instance = this;
            this._csm = base.GetComponent<CharacterStateMachine>();
            // _animator is not assigned in this class, so it must already be set when Awake runs,
            // or this lookup throws.
            this._rigDictionary = this.Animator.GetComponent<RigDictionary>();
            this._usingParam = HamsterdamParameter.Instance.UsingParam.ThirdBossFightPhase3Parameter;
            this.UpdateUsingTIAPatterns();
        }

        /// <summary>
        /// Rebuilds the three tiered arrays, with the last-crush string winning over the fury
        /// string. For example, fury on and last crush off gives the fury strings, and both on
        /// gives the super-fury strings. A string with no comma becomes a one-element array.
        /// </summary>
        private void UpdateUsingTIAPatterns()
        {
            // The initial pattern has no fury tiers and ignores both flags.
            this._initialTIAPattern = this._initialTIAPatternString.Split(',');
            string patternString = this._franticTIAPatternString;
            patternString = ((!this._isInFuryMode) ? patternString : this._furyFranticTIAPatternString);
            patternString = ((!this._hasLastCrush) ? patternString : this._superFuryFranticTIAPatternString);
            this._franticTIAPattern = patternString.Split(',');
            patternString = this._swipeTIAPatternString;
            patternString = ((!this._isInFuryMode) ? patternString : this._furySwipeTIAPatternString);
            patternString = ((!this._hasLastCrush) ? patternString : this._superFurySwipeTIAPatternString);
            this._swipeTIAPattern = patternString.Split(',');
            patternString = this._timedTapTIAPatternString;
            patternString = ((!this._isInFuryMode) ? patternString : this._furyTimedTapTIAPatternString);
            patternString = ((!this._hasLastCrush) ? patternString : this._superFuryTimedTapTIAPatternString);
            this._timedTapTIAPattern = patternString.Split(',');
        }

        protected override void Start()
        {
            this.Initial();
        }

        protected override void OnEnable()
        {
        }

        protected override void OnDisable()
        {
        }

        protected override void OnDestroy()
        {
        }

        /// <summary>
        /// Depends on Boss003Ctrl having already built its HP bar in its own Start. A missing child
        /// name makes Find return null, which then throws. _hpCtrl fetched here is what IsFuryMode
        /// and IsSuperFuryMode read.
        /// </summary>
        private void Initial()
        {
            this.BlockingIcon = Boss003Ctrl.Get().GoHpBar.transform.Find("pic_BlockingIcon").gameObject;

            this.BlockingProgress = this.BlockingIcon.transform.Find("pic_Center").GetComponent<Image>();
            this._hpCtrl = base.GetComponent<HPCtrl>();
        }

        public void ActivateDizzyStar()
        {
            this._dizzyStar.SetActive(true);
        }

        public void DeactivateDizzyStar()
        {
            this._dizzyStar.SetActive(false);
        }

        /// <summary>
        /// Random.Range with ints excludes the upper bound, so a three-name array yields index 0, 1
        /// or 2.
        /// </summary>
        public void OpenInitialTIAPattern()
        {
            this._lastTIAType = Boss003BeatUpPhaseCtrl.eBoss003Phase03TIA.INITIAL;
            this.OpenTIAPattern(this._initialTIAPattern[Random.Range(0, this._initialTIAPattern.Length)]);
        }

        /// <summary>
        /// _lastTIAType is set before OpenTIAPattern because it selects the attack set there. It
        /// stays changed even when OpenTIAPattern returns early.
        /// </summary>
        public void OpenFranticTIAPattern()
        {
            this._lastTIAType = Boss003BeatUpPhaseCtrl.eBoss003Phase03TIA.FRANTIC;
            this.UpdateUsingTIAPatterns();
            this.OpenTIAPattern(this._franticTIAPattern[Random.Range(0, this._franticTIAPattern.Length)]);
        }

        public void OpenSwipeTIAPattern()
        {
            this._lastTIAType = Boss003BeatUpPhaseCtrl.eBoss003Phase03TIA.SWIPE;
            this.UpdateUsingTIAPatterns();
            this.OpenTIAPattern(this._swipeTIAPattern[Random.Range(0, this._swipeTIAPattern.Length)]);
        }

        public void OpenTimedTapTIAPattern()
        {
            this._lastTIAType = Boss003BeatUpPhaseCtrl.eBoss003Phase03TIA.TIMED_TAP;
            this.UpdateUsingTIAPatterns();
            this.OpenTIAPattern(this._timedTapTIAPattern[Random.Range(0, this._timedTapTIAPattern.Length)]);
        }

        /// <summary>
        /// Opens nothing while this class still holds a widget, or while UIIAPatterns reports any
        /// pattern running. This keeps at most one TIA widget per call path. A type with no
        /// matching branch (NONE) leaves the attack list empty.
        /// </summary>
        private void OpenTIAPattern(string patternName)
        {
            if (this._currentRunningIAWidget != null)
            {
                return;
            }
            if (UIIAPatterns.Get().HasPatternRunning())
            {
                return;
            }
            BaseIAWidget iawidget = UIIAPatterns.Get().AddPattern(patternName, HamsterdamUGUIManager.Get().ScreenSpaceCanvas);
            UIIAWidgetPattern uiiawidgetPattern = iawidget as UIIAWidgetPattern;
            IList<int> list = new List<int>();
            if (this._lastTIAType == Boss003BeatUpPhaseCtrl.eBoss003Phase03TIA.INITIAL)
            {
                list = UIIAWidgetPattern.CreateAttackSet_ThirdBossPhase03_InitialTIA();
            }
            else if (this._lastTIAType == Boss003BeatUpPhaseCtrl.eBoss003Phase03TIA.SWIPE)
            {
                list = uiiawidgetPattern.CreateAttackSet_ThirdBossPhase03_SwipeTIA();
            }
            else if (this._lastTIAType == Boss003BeatUpPhaseCtrl.eBoss003Phase03TIA.TIMED_TAP)
            {
                list = uiiawidgetPattern.SetAttackType_ThirdBossPhase03_RailRoadTIA();
            }
            else if (this._lastTIAType == Boss003BeatUpPhaseCtrl.eBoss003Phase03TIA.FRANTIC)
            {
                list = uiiawidgetPattern.CreateAttackSet_ThirdBossPhase03_FranticTIA();
                if (this.HasLastCrush)
                {
                    uiiawidgetPattern.Boss03Ph03_DoWontFailButtonProcess();
                }
            }
            // The attack list is queued and the degree point reset before the widget is
            // initialised and started.
            TimedInputAttackManager.Get().CreateAttackType(list);
            TimedInputAttackManager.Get().ResetTIADegreePoint();
            iawidget.Initial();
            // Shared by both outcomes. Clearing _currentRunningIAWidget is what reopens the guard
            // at the top of this method.
            System.Action destroyCallback = delegate ()
            {
                Object.Destroy(iawidget.gameObject);
                this._currentRunningIAWidget = null;
            };
            // All three event slots are cleared first, so this widget reports nothing further.
            // Timed-tap waits 0.8 before PlayerCtrlPhase4 is told, then 0.2 more before
            // destruction. Other types notify at once and destroy after 0.2.
            iawidget.OnSuccessfulEvents += delegate ()
            {
                iawidget.OnFailEvents = null;
                iawidget.OnSuccessfulEvents = null;
                iawidget.OnProgressSuccessfulEvents = null;
                AnimeLineEffect.Get().DeactivateEffect();
                GenericEventManager.Get().EndTIAEvents.TryInvoke();
                HamsterdamUGUIManager.Get().DisableTIAInputEffects();
                float time = _lastTIAType == Boss003BeatUpPhaseCtrl.eBoss003Phase03TIA.TIMED_TAP ? 0.8f : 0f;
                iawidget.SetDelayCall(time, delegate ()
                {
                    PlayerCtrlPhase4.Instance.TimedInputSuccess();
                    iawidget.SetDelayCall(0.2f, destroyCallback, 0, false);
                }, 0, false);
            };
            // Unlike success, failure clears the queued attack types, tells the player first and
            // destroys the widget immediately.
            iawidget.OnFailEvents += delegate ()
            {
                iawidget.OnFailEvents = null;
                iawidget.OnSuccessfulEvents = null;
                iawidget.OnProgressSuccessfulEvents = null;
                TimedInputAttackManager.Get().CleanQueueAttackType();
                PlayerCtrlPhase4.Instance.TimedInputFailed();
                AnimeLineEffect.Get().DeactivateEffect();
                GenericEventManager.Get().EndTIAEvents.TryInvoke();
                HamsterdamUGUIManager.Get().DisableTIAInputEffects();
                destroyCallback();
            };
            iawidget.OnProgressSuccessfulEvents += delegate (BaseIAWidget progressWidget)
            {
                PlayerCtrlPhase4.Instance.TimedInputProgressSuccess(progressWidget);
            };
            // Fires when the widget begins running, after the handlers above are attached.
            iawidget.OnStartRunningEvents += delegate (BaseIAWidget progressWidget)
            {
                this.TIAWIdgetStartProcess(progressWidget);
            };
            iawidget.StartRunning();
            // Called after StartRunning; the widget is recorded as current only after the
            // begin-TIA events have been raised.
            this.TryPopNextAttackAnimation();
            GenericEventManager.Get().BeginTIAEvents.TryInvoke();
            this._currentRunningIAWidget = iawidget;
        }

        /// <summary>
        /// Only FranticTapButton widgets get tug-of-war targets: the player's AM and this boss's
        /// animator. Other widget types are ignored.
        /// </summary>
        private void TIAWIdgetStartProcess(BaseIAWidget progressWidget)
        {
            if (progressWidget is FranticTapButton)
            {
                (progressWidget as FranticTapButton).SetTugOfWarTargets(PlayerCtrlPhase4.Instance.AM, this._animator);
            }
        }

        public void DoBlockingBreak()
        {
            this.BlockingBreakEvent.TryInvoke();
        }

        public void StartAttacking()
        {
            this.StartAttackingStrategy.TryInvoke();
        }

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        public void TryPopNextAttackAnimation()
        {
            if (this.TryPopNextAttackAnimationEvent != null)
            {
                this.TryPopNextAttackAnimationEvent();
            }
        }

        /// <summary>
        /// The flag only takes effect on the next pattern rebuild. The fury material is driven to
        /// full progress, and Boss003Ctrl.EnableRegularMode resets that same effect.
        /// </summary>
        public void EnableFuryMode()
        {
            this._isInFuryMode = true;
            MaterialEffects componentInChildren = base.GetComponentInChildren<MaterialEffects>();
            MaterialEffect materialEffect = componentInChildren.GetMaterialEffect(HamsterdamDefine.ME_FURY_MODE);
            materialEffect.SetProgressValue(1f);
        }

        /// <summary>
        /// float.MinValue is a sentinel meaning "use current HP". For example, with MaxHP 1000,
        /// NowHP 300 and FuryModeGate 0.3, the ratio is 0.3 &lt;= 0.3, so it returns true. This
        /// only reports and never sets _isInFuryMode.
        /// </summary>
        public bool IsFuryMode(float checkValue = float.MinValue)
        {
            if (checkValue == float.MinValue)
            {
                checkValue = (float) this._hpCtrl.NowHP;
            }
            return checkValue / (float) this._hpCtrl.MaxHP <= this._usingParam.FuryModeGate;
        }

        /// <summary>
        /// Same test against LastCrushModeGate. It does not set _hasLastCrush, which callers must
        /// do through HasLastCrush.
        /// </summary>
        public bool IsSuperFuryMode(float checkValue = float.MinValue)
        {
            if (checkValue == float.MinValue)
            {
                checkValue = (float) this._hpCtrl.NowHP;
            }
            return checkValue / (float) this._hpCtrl.MaxHP <= this._usingParam.LastCrushModeGate;
        }

        /// <summary>
        /// Progress and fill are reset whether the icon is being shown or hidden, so a later show
        /// always starts at a full ring.
        /// </summary>
        public void SetBlockingIconVisible(bool visible)
        {
            this.BlockingDisarmedProgress = 0f;
            this.BlockingProgress.fillAmount = 1f;
            this.BlockingIcon.SetActive(visible);
        }

        /// <summary>
        /// Falls back to a scene search when Awake has not yet run or the instance was lost.
        /// </summary>
        public static Boss003BeatUpPhaseCtrl Get()
        {
            if (Boss003BeatUpPhaseCtrl.ms_Instance == null)
            {
                Boss003BeatUpPhaseCtrl.ms_Instance = Object.FindObjectOfType<Boss003BeatUpPhaseCtrl>();
            }
            return Boss003BeatUpPhaseCtrl.ms_Instance;
        }

        public Animator Animator
        {
            get
            {
                return this._animator;
            }
        }

        public bool IsInFuryMode
        {
            get
            {
                return this._isInFuryMode;
            }
        }

        public CharacterStateMachine StateMachine
        {
            get
            {
                return this._csm;
            }
        }

        public Boss003BeatUpPhaseCtrl.eBoss003Phase03TIA LastTIAType
        {
            get
            {
                return this._lastTIAType;
            }
        }

        public RigDictionary RigDictionary
        {
            get
            {
                return this._rigDictionary;
            }
        }

        public bool HasLastCrush
        {
            get
            {
                return this._hasLastCrush;
            }

            set
            {
                this._hasLastCrush = value;
            }
        }

        public int GetTIABreakCount
        {
            get
            {
                return this._getTIABreakCount;
            }

            set
            {
                this._getTIABreakCount = value;
            }
        }

        public static readonly int ANIMTOR_BLOCKING_LAYER = 1;

        public static readonly int ANIMTOR_DIZZY_LAYER = 2;

        [Header("=====Quick controlling parameters ======")]
        [SerializeField]
        private float _initialTIADelay = 2.5f;

        /// <summary>
        /// Comma-separated pattern names, split in Awake. One name is picked at random for each
        /// opening.
        /// </summary>
        [SerializeField]
        private string _initialTIAPatternString = "SingleSwipeUp";

        [SerializeField]
        private float _nextTIADelay = 2.5f;

        /// <summary>
        /// Each tier's defaults are the same names, so the tiers differ only when the strings are
        /// changed in the inspector.
        /// </summary>
        [Header("===== Regular TIA ======")]
        [SerializeField]
        private string _franticTIAPatternString = "Boss003Phase03_FranticPattern_1";

        [SerializeField]
        private string _swipeTIAPatternString = "Boss003Phase03_SwipePattern_1";

        [SerializeField]
        private string _timedTapTIAPatternString = "Boss003Phase03_TimedTapPattern_1";

        [Header("===== Fury TIA ======")]
        [SerializeField]
        private string _furyFranticTIAPatternString = "Boss003Phase03_FranticPattern_1";

        [SerializeField]
        private string _furySwipeTIAPatternString = "Boss003Phase03_SwipePattern_1";

        [SerializeField]
        private string _furyTimedTapTIAPatternString = "Boss003Phase03_TimedTapPattern_1";

        [Header("===== Super Fury TIA ======")]
        [SerializeField]
        private string _superFuryFranticTIAPatternString = "Boss003Phase03_FranticPattern_1";

        [SerializeField]
        private string _superFurySwipeTIAPatternString = "Boss003Phase03_SwipePattern_1";

        [SerializeField]
        private string _superFuryTimedTapTIAPatternString = "Boss003Phase03_TimedTapPattern_1";

        private static Boss003BeatUpPhaseCtrl ms_Instance;

        public System.Action StartAttackingStrategy;

        public System.Action TryPopNextAttackAnimationEvent;

        public System.Action BlockingBreakEvent;

        private string[] _initialTIAPattern;

        private string[] _franticTIAPattern;

        private string[] _swipeTIAPattern;

        private string[] _timedTapTIAPattern;

        private HPCtrl _hpCtrl;

        private bool _isDead;

        [SerializeField]
        private float _blockingDisarmedProgress;

        [SerializeField]
        private GameObject blockingIcon;

        [SerializeField]
        private Image blockingProgress;

        [SerializeField]
        private GameObject _dizzyStar;

        private int _getTIABreakCount;

        private Boss003BeatUpPhaseCtrl.eBoss003Phase03TIA _lastTIAType;

        private RigDictionary _rigDictionary;

        /// <summary>
        /// Non-null from the end of OpenTIAPattern until that widget's success or fail handler
        /// destroys it.
        /// </summary>
        private BaseIAWidget _currentRunningIAWidget;

        private CharacterStateMachine _csm;

        private ThirdBossFightPhase3Structure _usingParam;

        private bool _hasLastCrush;

        private bool _isInFuryMode;

        /// <summary>
        /// NONE is never assigned in this class. A fresh _lastTIAType defaults to INITIAL, the zero
        /// value.
        /// </summary>
        public enum eBoss003Phase03TIA
        {
            INITIAL,
            SWIPE,
            FRANTIC,
            TIMED_TAP,
            NONE
        }
    }
