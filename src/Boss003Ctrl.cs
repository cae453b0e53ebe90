/*
 * Controls the main boss body for the whole fight. Awake caches an HPCtrl, adding one if none is
 * found, plus the animator and state machine. Start sets max HP from parameters and builds the HP
 * bar under the life meter, which the beat-up phase later searches. Start also routes HP changes
 * to a bouncing damage number and the boss HP UI, routes HP reaching its end to the dead flag,
 * then starts phase 1 through ThirdBossFightManager. It also plays material effects driven by the
 * animator's normalized time, each kept as a paired update and destroy callback and torn down on
 * state change, on StopNormalizedTimeEffect or on destroy.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Ellerel.CustomCamera;
using TMPro;
using UnityEngine;

    public class Boss003Ctrl : BaseCharacterCtrl
    {
        public bool IsAbleToRegularWindUp
        {
            get
            {
                return this._isAbleToRegularWindUp;
            }

            set
            {
                this._isAbleToRegularWindUp = value;
            }
        }

        public bool IsAbleToBeRegularAttack
        {
            get
            {
                return this._isAbleToBeRegularAttack;
            }

            set
            {
                this._isAbleToBeRegularAttack = value;
            }
        }

        protected override void Awake()
        {
            Boss003Ctrl.ms_Instance = this;
            this._isDead = false;
            this._hpCtrl = base.GetComponentInChildren<HPCtrl>();
            if (this._hpCtrl == null)
            {
                this._hpCtrl = base.gameObject.AddComponent<HPCtrl>();
            }
            this._animator = base.GetComponentInChildren<Animator>();
            // Gives the first ShowDamageValue call an existing tween to kill.
            this._damageTextTween = HamsterdamExtensions.CreateDummyTween();
            this._charStateMachine = base.GetComponentInChildren<CharacterStateMachine>();
        }

        protected override void Start()
        {
            // Max HP comes from Boss1Parameter, and the boss HP UI is sized from the value HPCtrl
            // ends up holding.
            this._hpCtrl.SetMaxHP(HamsterdamParameter.Instance.UsingParam.Boss1Parameter.MaxHP);
            UIBossHP.Instance.Init(this._hpCtrl.MaxHP);
            GameObject gameObject = Object.Instantiate<GameObject>(PrototypePhase4Manager.Instance.UIHPBarPrefab_NEW);
            gameObject.transform.SetParent(UILifeMeter.Instance.gameObject.transform);
            gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            gameObject.transform.localPosition = new Vector3(0f, 120f, 60f);
            this._goHpBar = gameObject;
            this._goHpBar.transform.Find("pic_BarBG").gameObject.SetActive(false);
            // The bar is built hidden with its background off; other code must activate it.
            this._goHpBar.SetActive(false);
            this._damageText = this._goHpBar.transform.Find("lab_Damage").gameObject;
            this._damageOutlineText = this._damageText.transform.Find("lab_Damage_outline").GetComponent<TextMeshProUGUI>();
            // Only the outline label is cleared here, while ShowDamageValue writes to
            // UIEnemyHpBar.DamageText.
            this._damageOutlineText.text = string.Empty;
            // The change is rounded before display, so 12.6 shows as "13".
            this._hpCtrl.HPChangeEvent += new System.Action<float>(delegate (float Subtrahend)
            {
                this.ShowDamageValue(Mathf.RoundToInt(Subtrahend));
                UIBossHP.Instance.SetHP(this._hpCtrl.NowHP);
            });
            this._hpCtrl.HPOverEvent += delegate ()
            {
                this._isDead = true;
            };
            this.EnableRegularMode();
            // Any running attacks are stopped before phase 1 attacks are started.
            ThirdBossFightManager.Get().StopBoss003Attacking();
            ThirdBossFightManager.Get().StartDoPhase1Attack();
        }

        public void Destroy()
        {
            Object.Destroy(base.gameObject);
        }

        /// <summary>
        /// Setting the HP events to null drops every subscriber, not only the two added in Start.
        /// </summary>
        protected override void OnDestroy()
        {
            Boss003Ctrl.ms_Instance = null;
            this.StopNormalizedTimeEffect();
            this._hpCtrl.HPChangeEvent = null;
            this._hpCtrl.HPOverEvent = null;
        }

        protected override void Update()
        {
        }

        public void DoGetHitByBomb()
        {
            if (this.DoGetHitByBombEvent != null)
            {
                this.DoGetHitByBombEvent();
            }
        }

        /// <summary>
        /// The ratio is clamped first, so 1.5 sets HP to MaxHP and -0.2 sets it to 0.
        /// </summary>
        public void SetHPRatio(float ratio)
        {
            ratio = Mathf.Clamp01(ratio);
            this._hpCtrl.SetNowHP(ratio * (float) this._hpCtrl.MaxHP);
        }

        /// <summary>
        /// Does not touch HP itself; whatever subscribes to ReduceHPEvent applies the reduction.
        /// </summary>
        public void ReduceHP(float reduceValue)
        {
            this.ReduceHPEvent.TryInvoke(reduceValue);
        }

        public void EnableRegularMode()
        {
            MaterialEffects componentInChildren = base.GetComponentInChildren<MaterialEffects>();
            MaterialEffect materialEffect = componentInChildren.GetMaterialEffect(HamsterdamDefine.ME_FURY_MODE);
            materialEffect.ResetMaterial();
        }

        public void ResetAttackAnimatorParameters()
        {
            this._animator.SetInteger("Column", -1);
            this._animator.SetInteger("Row", -1);
            this._animator.SetFloat("LeftPunchIndex", -1f);
            this._animator.SetFloat("RightPunchIndex", -1f);
        }

        /// <summary>
        /// The scale is reset to 1 and the previous tween killed without completing, so its
        /// OnComplete does not blank the new number. The label then bounces to 1.3 over 0.3 and is
        /// cleared when the tween finishes.
        /// </summary>
        private void ShowDamageValue(float damageValue)
        {
            UIEnemyHpBar component = this._goHpBar.GetComponent<UIEnemyHpBar>();
            component.DamageText.text = damageValue.ToString();
            this._damageText.transform.localScale = Vector3.one;
            Transform scaleTransform = this._damageText.transform;
            this._damageTextTween.Kill(false);
            this._damageTextTween = DOTween.To(() => scaleTransform.localScale, delegate (Vector3 value)
            {
                scaleTransform.localScale = value;
            }, new Vector3(1.3f, 1.3f, 1f), 0.3f).SetEase(Ease.OutBounce).OnComplete(delegate
            {
                component.DamageText.text = string.Empty;
            });
        }

        public void SetState(System.Type type)
        {
            this._charStateMachine.SetState(type);
        }

        public bool IsInState<T>()
        {
            return this._charStateMachine.IsInState<T>();
        }

        /// <summary>
        /// Does nothing when the named effect is absent. The effect is driven by a repeating update
        /// callback and ended by a destroy callback; both are kept in lists, and the destroy
        /// callback is also registered with StateChangeCallbackManager for this animator.
        /// </summary>
        public void PlayNormalizedTimeEffect(string effectName, float customScaleTime, float offsetTime)
        {
            MaterialEffects component = this._animator.GetComponent<MaterialEffects>();
            MaterialEffect materialEffect = component.GetMaterialEffect(effectName);
            if (materialEffect == null)
            {
                return;
            }
            MaterialEffect ntMaterialEffect = materialEffect;
            float ntMaterialEffectOffsetTime = offsetTime;
            float ntMaterialEffectScaleTime = customScaleTime;
            System.Action updateCallback = null;
            // Both delegates are declared before assignment so each can refer to the other.
            System.Action destroyCallback = null;
            updateCallback = delegate ()
            {
                // Ends the effect once the object or animator is gone, or once the effect
                // reference has been cleared.
                if (base.gameObject == null || this._animator == null)
                {
                    destroyCallback.TryInvoke();
                    return;
                }
                if (!this.UpdateNormalizedTimeEffect(ntMaterialEffect, ntMaterialEffectOffsetTime, ntMaterialEffectScaleTime))
                {
                    destroyCallback.TryInvoke();
                    return;
                }
            };
            // Returns early unless still listed, so a second call, for example from the
            // state-change manager after StopNormalizedTimeEffect, does nothing. Otherwise it
            // unregisters everything and resets the material.
            destroyCallback = delegate ()
            {
                if (!this._ntMaterialEffectDestroyCallbacks.Contains(destroyCallback))
                {
                    return;
                }
                this._ntMaterialEffectUpdateCallbacks.Remove(updateCallback);
                this._ntMaterialEffectDestroyCallbacks.Remove(destroyCallback);
                StateChangeCallbackManager.Get().Unregister(this._animator, destroyCallback);
                this.RemoveDelayCall(updateCallback);
                if (ntMaterialEffect != null)
                {
                    ntMaterialEffect.ResetMaterial();
                    ntMaterialEffect = null;
                }
            };
            this.SetDelayCall(0f, updateCallback, -1, false);
            StateChangeCallbackManager.Get().Register(this._animator, destroyCallback);
            this._ntMaterialEffectUpdateCallbacks.Add(updateCallback);
            this._ntMaterialEffectDestroyCallbacks.Add(destroyCallback);
        }

        private bool UpdateNormalizedTimeEffect(MaterialEffect ntMaterialEffect, float ntMaterialEffectOffsetTime, float ntMaterialEffectScaleTime)
        {
            if (ntMaterialEffect == null)
            {
                return false;
            }
            // Multiplication binds first. For example, normalized time 0.5, scale 2 and offset 0.1
            // give 1 - 1 + 0.1 = 0.1, and the result is clamped to 0 to 1.
            float progress = 1f - this._animator.GetFloat(HashIDs.NormalizedTime) * ntMaterialEffectScaleTime + ntMaterialEffectOffsetTime;
            progress = Mathf.Clamp(progress, 0f, 1f);
            ntMaterialEffect.SetProgressValue(progress);
            return true;
        }

        public void StopNormalizedTimeEffect()
        {
            // Iterates a copy because each destroy callback removes itself from the list being
            // walked.
            IList<System.Action> list = new List<System.Action>(this._ntMaterialEffectDestroyCallbacks);
            foreach (System.Action action in list)
            {
                action();
            }
            this._ntMaterialEffectDestroyCallbacks.Clear();
        }

        public bool IsDead
        {
            get
            {
                return this._isDead;
            }
        }

        public HPCtrl HpCtrl
        {
            get
            {
                return this._hpCtrl;
            }
        }

        public GameObject GoHpBar
        {
            get
            {
                return this._goHpBar;
            }
        }

        public Animator Animator
        {
            get
            {
                return this._animator;
            }
        }

        public int GetHitByBomb
        {
            get
            {
                return this._getHitByBomb;
            }

            set
            {
                this._getHitByBomb = value;
            }
        }

        /// <summary>
        /// Animation event of the cage fight's attack clips (the wind-up, then the hit): the next step of the
        /// manager's action queue (the very-danger hint, then the attack landing on the cages).
        /// </summary>
        private void Boss003_DequeueAttackAction(AnimationEvent e)
        {
            ThirdBossFightManager.Get().DequeueActionQueue();
        }

        public static Boss003Ctrl Get()
        {
            if (Boss003Ctrl.ms_Instance == null)
            {
                Boss003Ctrl.ms_Instance = Object.FindObjectOfType<Boss003Ctrl>();
            }
            return Boss003Ctrl.ms_Instance;
        }

        private static Boss003Ctrl ms_Instance;

        private const string DEFAULT_BOSS_ID = "Boss003";

        public System.Action DoGetHitByBombEvent;

        public System.Action<float> ReduceHPEvent;

        private bool _isAbleToRegularWindUp;

        private bool _isAbleToBeRegularAttack;

        public System.Action<UnityEngine.AnimationEvent> RegularAttackEnd_AnimEvent;

        public System.Action<UnityEngine.AnimationEvent> RegularAttackHitPim_AnimEvent;

        private int _getHitByBomb;

        private bool _isDead;

        private HPCtrl _hpCtrl;

        private GameObject _goHpBar;

        private GameObject _damageText;

        private Tween _damageTextTween;

        private TextMeshProUGUI _damageOutlineText;

        private CharacterStateMachine _charStateMachine;

        private IList<System.Action> _ntMaterialEffectUpdateCallbacks = new List<System.Action>();

        /// <summary>
        /// Doubles as the set of live effects: a destroy callback only acts while it is listed
        /// here.
        /// </summary>
        private IList<System.Action> _ntMaterialEffectDestroyCallbacks = new List<System.Action>();
    }
