/*
 * Holds the boss during the runner phase: a lazily found singleton that exposes its animator and
 * rig dictionary. Unlike the beat-up controller, it runs the base Awake and Start first.
 */
using UnityEngine;

    public class Boss003RunnerPhaseCtrl : BaseCharacterCtrl
    {
        public Animator Animator
        {
            get
            {
                return this._animator;
            }
        }

        public RigDictionary RigDictionary
        {
            get
            {
                return this._rigDictionary;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            Boss003RunnerPhaseCtrl.ms_Instance = this;
            // The base Awake runs before this line, and _animator must be set by then.
            this._rigDictionary = this.Animator.GetComponent<RigDictionary>();
        }

        protected override void Start()
        {
            base.Start();
        }

        public static Boss003RunnerPhaseCtrl Get()
        {
            if (Boss003RunnerPhaseCtrl.ms_Instance == null)
            {
                Boss003RunnerPhaseCtrl.ms_Instance = Object.FindObjectOfType<Boss003RunnerPhaseCtrl>();
            }
            return Boss003RunnerPhaseCtrl.ms_Instance;
        }

        private static Boss003RunnerPhaseCtrl ms_Instance;

        private RigDictionary _rigDictionary;
    }
