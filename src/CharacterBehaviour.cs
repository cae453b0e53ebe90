/*
 * Abstract base for characters that sends damage, animation events, triggers and collisions to a
 * swappable state object, and moves the character toward waypoints using grounded turning,
 * acceleration and capped gravity. Each event method casts State to ICharacterState and calls the
 * matching method, passing this behaviour as context. CharacterState<T> then as-casts that context
 * to the concrete behaviour type and calls typed, overridable methods. CharacterState.FixedUpdate
 * runs DoMovement, which gets a direction from CalculateMovement, turns and accelerates, adds
 * gravity, and moves through whichever controller Awake found. NullCharacterState and
 * HitLockedState are shared static instances, so all per-character data lives in this behaviour's
 * fields, which the nested states read and write directly.
 */
using System;
using UnityEngine;

/// <summary>
/// Generic behaviour class for Character behaviour.
/// </summary>
public abstract class CharacterBehaviour : StateBasedBehaviour
{
    [SerializeField]
    protected GameObject graphicsObject;    

    /// <summary>
    /// Gets all reel animations.
    /// </summary>
    public string[] ReelAnimationNames { get { return characterData.reelAnimationNames; } }
    /// <summary>
    /// Gets/sets the current movement direction. This is used to compute character rotation.
    /// </summary>
    public Vector3 MovementDirection { get { return movementDirection; } set { movementDirection = value; } }

    /// <summary>
    /// Gets/sets the current health.
    /// </summary>
    public virtual int CurrentHealth { get { return currentHealth; } protected set { currentHealth = value; } }
    /// <summary>
    /// Gets/sets the currentWaypoint.
    /// </summary>
    public Waypoint CurrentWaypoint { get { return currentWaypoint; } set { currentWaypoint = value; } }

    /// <summary>
    /// Cap on the size of the accumulated gravitational velocity in DoMovement. With Unity's
    /// default gravity of 9.81 downward, the cap is reached after about 0.2 seconds of falling
    /// (9.81 × 0.2 ≈ 2).
    /// </summary>
    public const float TerminalVelocity = 2f;
    public const float TerminalVelocitySq = 4f;

    /// <summary>
    /// Gets the maximum health for this character.
    /// </summary>
    public int MaxHealth { get { return characterData.maxHealth; } }

    /// <summary>
    /// Indexed by animation name. GetTimeToAttackForAnimation treats a null result as a missing
    /// animation.
    /// </summary>
    [SerializeField]
    protected CharacterAnimator characterAnimator;
    /// <summary>
    /// Tuning asset that supplies max health, reel names, waypoint radius, turn thresholds and
    /// speeds, acceleration and max speed. OnEnable reads MaxHealth from it, so it must be assigned
    /// before the component is enabled.
    /// </summary>
    [SerializeField]
    protected CharacterData characterData;
    /// <summary>
    /// Set by HitLockedState.Enter to the reel clip's normalized length, and compared against
    /// TimeInState in its Update.
    /// </summary>
    protected float animationRunTime;
    protected Waypoint currentWaypoint; 
    /// <summary>
    /// Index into ReelAnimationNames. It starts at 0 and only changes through AdvanceReel, which
    /// wraps it.
    /// </summary>
    private int reelAnimationIdx;
    /// <summary>
    /// Reference facing for measuring the turn angle. DoMovement overwrites it with Forward after
    /// each rotation step.
    /// </summary>
    private Vector3 movementDirection;
    /// <summary>
    /// Horizontal displacement for the current step. Reset to zero at the start of every
    /// DoMovement.
    /// </summary>
    private Vector3 movementTotal;
    /// <summary>
    /// Accumulated fall velocity carried between steps. Its y is zeroed whenever a move ends with
    /// contact below.
    /// </summary>
    private Vector3 gravitationalVelocity;
    /// <summary>
    /// Result of the last Move. CollidedBelow reads it, so grounding at the start of a step
    /// reflects the previous step's move.
    /// </summary>
    private CollisionFlags movementFlags;
    /// <summary>
    /// Forward speed. It ramps up by acceleration to maxSpeed, and resets to 0 while pivoting or
    /// when there is no target.
    /// </summary>
    private float velocity;
    private float turnAngle;
    /// <summary>
    /// Result of the last turn test. It also chooses which threshold the next test uses, so
    /// entering and leaving the pivot can use different angles.
    /// </summary>
    private bool pivoting;
    private int currentHealth;
    /// <summary>
    /// Filled in by Awake and left null when the component is absent. Move prefers
    /// characterController when both exist.
    /// </summary>
    protected MuseCharacterController museCharacterController;
    protected CharacterController characterController;
    protected Rigidbody rigidbody;

    /// <summary>
    /// When true, ApplyDamage drops the damage before the state sees it, so health and
    /// CharacterDefeated are untouched.
    /// </summary>
    protected bool invincible = false;

    /// <summary>
    /// Precondition: State implements ICharacterState. For CharacterState, this subtracts the
    /// damage from health, clamps at 0 and calls CharacterDefeated.
    /// </summary>
    public virtual void ApplyDamage(int damageAmount)
    {
        if (!this.invincible)
            (this.State as ICharacterState).ApplyDamage(this, damageAmount);
        else
            Debug.Log("Masking this damage!");
    }

    /// <summary>
    /// When neither controller exists it returns CollisionFlags.None, which DoMovement reads as
    /// airborne, so such a character never gets horizontal movement.
    /// </summary>
    public CollisionFlags Move(Vector3 amount)
    {
        if (characterController != null) return characterController.Move(amount);
        if (museCharacterController != null) return museCharacterController.Move(amount);
        return CollisionFlags.None;
    }

    /// <summary>
    /// Receives animation events and passes them to the current state. CharacterState's default
    /// only logs the event's string parameter.
    /// </summary>
    public void HandleAnimationSignal(AnimationEvent ev)
    {
        (this.State as ICharacterState).HandleAnimationSignal(this, ev);
    }

    /// <summary>
    /// Returns the time of the AttackHit cue point in the named animation. It returns 0 when the
    /// animation or the cue is missing, so a missing cue can't be told apart from a cue at time 0.
    /// </summary>
    public float GetTimeToAttackForAnimation(string name)
    {
        float retVal = 0;
        AnimationStateData animationData = characterAnimator[name];
        if (animationData != null)
        {
            AnimationCuepoint cuepoint = animationData.Data.GetCuepointWithStringParameter("AttackHit");
            if (cuepoint != null)
                retVal = cuepoint.Time;
        }

        return retVal;
    }
    /// <summary>
    /// Runs on every enable, so re-enabling a defeated character restores it to MaxHealth.
    /// </summary>
    protected virtual void OnEnable()
    {
        currentHealth = MaxHealth;
    }

    protected virtual void OnDisable()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        museCharacterController = GetComponent<MuseCharacterController>();
        characterController = GetComponent<CharacterController>();
        velocity = 0.0f;
        rigidbody = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Subclasses will need to call this base implementation in their own Start() calls in order to play the bind animation.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        // Bind plays only if the animator has it. Characters without a Bind animation skip it with
        // no error.
        if (characterAnimator.Contains("Bind"))
        {
            characterAnimator.Play("Bind");
        }
    }

    protected void OnTriggerEnter(Collider other)
    {
        // A StateFlags value of 0 marks NullCharacterState, so the initial state never receives
        // triggers or collisions.
        if (State.StateFlags != 0)
            (this.State as ICharacterState).OnTriggerEnter(this, other);
    }

    protected void OnCollisionEnter(Collision collision)
    {
        if (State.StateFlags != 0)
            (this.State as ICharacterState).OnCollisionEnter(this, collision);
    }


    protected virtual void CharacterDefeated()
    {
    }


    protected string ReelAnimationName { get { return ReelAnimationNames[reelAnimationIdx]; } }

    /// <summary>
    /// Advances the index and wraps it. With three names the index goes 0, 1, 2, 0. If
    /// ReelAnimationNames is empty, the modulo by zero throws DivideByZeroException.
    /// </summary>
    protected string AdvanceReel()
    {
        reelAnimationIdx = (reelAnimationIdx + 1) % ReelAnimationNames.Length;
        return ReelAnimationName;
    }

    protected CollisionFlags Flags { get { return movementFlags; } }
    protected bool CollidedBelow { get { return ((Flags & CollisionFlags.Below) != 0); } }
    /// <summary>
    /// Characters start in NullCharacterState, which neither moves them nor receives triggers or
    /// collisions.
    /// </summary>
    protected override IBehaviourState InitialState { get { return NullCharacterState.Instance; } }

    /// <summary>
    /// Layer indices, spaced four apart from Movement at 0 up to Effected at 16, each registered
    /// with a display name through AnimationLayer.
    /// </summary>
    [AnimationLayer(DisplayName = "Effected")]
    public const int EffectedAnimationLayer = 16;
    [AnimationLayer(DisplayName = "Attack")]
    public const int AttackAnimationLayer = 12;
    [AnimationLayer(DisplayName = "Additive")]
    public const int AdditiveAnimationLayer = 8;
    [AnimationLayer(DisplayName = "Stance")]
    public const int StanceAnimationLayer = 4;
    [AnimationLayer(DisplayName = "Movement")]
    public const int MovementAnimationLayer = 0;

    /// <summary>
    /// Non-generic entry point. The behaviour's event methods reach the state through a cast of
    /// State to this interface.
    /// </summary>
    protected interface ICharacterState : IBehaviourState
    {
        void ApplyDamage(CharacterBehaviour context, int damageAmount);
        void HandleAnimationSignal(CharacterBehaviour context, AnimationEvent ev);
        void OnTriggerEnter(CharacterBehaviour context, Collider other);
        void OnCollisionEnter(CharacterBehaviour context, Collision collision);
    }

    /// <summary>
    /// Adds overloads typed to the concrete behaviour, so states can use subclass members without
    /// casting.
    /// </summary>
    protected interface ICharacterState<TCharacterBehaviour> : IBehaviourState<TCharacterBehaviour>, ICharacterState
        where TCharacterBehaviour : CharacterBehaviour
    {
        void ApplyDamage(TCharacterBehaviour context, int damageAmount);
        void HandleAnimationSignal(TCharacterBehaviour context, AnimationEvent ev);
        void OnTriggerEnter(TCharacterBehaviour context, Collider other);
        void OnCollisionEnter(TCharacterBehaviour context, Collision collision);
    }

    /// <summary>
    /// Idle state. Its StateFlags of 0 makes the trigger and collision handlers skip it, and its
    /// empty FixedUpdate skips DoMovement, so no movement or gravity is applied.
    /// </summary>
    protected class NullCharacterState : CharacterState<CharacterBehaviour>
    {
        public static NullCharacterState Instance = new NullCharacterState();

        public override uint StateFlags { get { return 0; } }

        public override void FixedUpdate(CharacterBehaviour context)
        {
        }
    }

    /// <summary>
    /// Plays the next reel animation when a hit lands. Enter switches clips and blends the new one
    /// in over 0.1 seconds, and Update starts blending it out shortly before the clip ends. It
    /// inherits CharacterState.FixedUpdate, so movement and gravity keep running.
    /// </summary>
    protected class HitLockedState : CharacterState<CharacterBehaviour>
    {
        public static readonly HitLockedState Instance = new HitLockedState();
        public override uint StateFlags
        {
            get
            {
                return EffectedAnimationLayer;
            }
        }

        public override void Enter(CharacterBehaviour context)
        {
            // If the current reel clip still has a non-zero target weight, it is frozen and faded
            // out first, so back-to-back hits cross-fade from one reel clip to the next.
            if (context.characterAnimator[context.ReelAnimationName].TargetWeight != 0)
            {
                context.characterAnimator[context.ReelAnimationName].Speed = 0;
                context.characterAnimator.Blend(context.ReelAnimationName, 0, 0.1f);
            }
            // The reel advances before the lines below read ReelAnimationName, so they target the
            // new clip. Because the index starts at 0, the first hit plays index 1 when there are
            // two or more names.
            context.AdvanceReel();
            context.characterAnimator[context.ReelAnimationName].Speed = 1f;
            context.animationRunTime = context.characterAnimator[context.ReelAnimationName].NormalizedLength;
            // Rewinding makes a reused clip start from its beginning instead of resuming where it
            // stopped.
            context.characterAnimator.Rewind(context.ReelAnimationName);
            context.characterAnimator.Blend(context.ReelAnimationName, 1f, 0.1f);
        }

        public override void Exit(CharacterBehaviour context)
        {
        }

        public override void Update(CharacterBehaviour context)
        {
            // Blending out starts once TimeInState passes the clip length minus 0.1. For example,
            // a 0.8-second clip begins fading at 0.7 seconds. The weight check skips the call once
            // the target is already 0.
            if (context.characterAnimator[context.ReelAnimationName].TargetWeight != 0 &&
                context.TimeInState > context.animationRunTime - 0.1f)
            {
                context.characterAnimator.Blend(context.ReelAnimationName, 0, 0.1f);
            }
        }
    }

    /// <summary>
    /// Adapts the non-generic calls by as-casting the context. A behaviour that isn't a
    /// TCharacterBehaviour reaches the typed method as null.
    /// </summary>
    protected abstract class CharacterState<TCharacterBehaviour> : BehaviourState<TCharacterBehaviour>, ICharacterState<TCharacterBehaviour>
        where TCharacterBehaviour : CharacterBehaviour
    {
        public void ApplyDamage(CharacterBehaviour context, int damageAmount) { ApplyDamage(context as TCharacterBehaviour, damageAmount); }
        public void HandleAnimationSignal(CharacterBehaviour context, AnimationEvent ev) { HandleAnimationSignal(context as TCharacterBehaviour, ev); }
        public void OnTriggerEnter(CharacterBehaviour context, Collider other) { OnTriggerEnter(context as TCharacterBehaviour, other); }
        public void OnCollisionEnter(CharacterBehaviour context, Collision collision) { OnCollisionEnter(context as TCharacterBehaviour, collision); }


        /// <summary>
        /// Example: 5 health and 8 damage gives -3, stored as 0. Because the test is &lt;= 0, any
        /// further damage to a character already at 0, even 0 damage, calls CharacterDefeated
        /// again. Negative amounts raise health with no upper clamp.
        /// </summary>
        public virtual void ApplyDamage(TCharacterBehaviour context, int damageAmount)
        {
            context.CurrentHealth -= damageAmount;
            if (context.CurrentHealth <= 0)
            {
                context.CurrentHealth = 0;
                context.CharacterDefeated();
            }
        }

        public virtual void HandleAnimationSignal(TCharacterBehaviour context, AnimationEvent ev)
        {
            Debug.Log("Unhandled animation signal " + ev.stringParameter);
        }

        /// <summary>
        /// Moves first, then checks waypoint arrival. Inside waypointDetectionRadius the waypoint's
        /// Delay counts down. Once Delay is 0 or less, GetNextWaypoint replaces the waypoint, and
        /// the default null ends waypoint following. Delay is decremented on the Waypoint object
        /// itself, so the countdown is shared with anything else holding that waypoint.
        /// </summary>
        public override void FixedUpdate(TCharacterBehaviour context)
        {
            DoMovement(context);

            if (context.currentWaypoint != null)
            {
                float distanceFromWaypoint = Vector3.Distance(context.position, context.currentWaypoint.position);
                if (distanceFromWaypoint < context.characterData.waypointDetectionRadius)
                {
                    if (context.currentWaypoint.Delay > 0.0f) 
                        context.currentWaypoint.Delay -= Time.deltaTime;
                    else 
                        context.currentWaypoint = GetNextWaypoint(context);
                }
            }
        }

        public virtual void OnTriggerEnter(TCharacterBehaviour context, Collider other)
        {
        }

        public virtual void OnCollisionEnter(TCharacterBehaviour context, Collision collision)
        {
        }

        protected virtual Waypoint GetNextWaypoint(TCharacterBehaviour context)
        {
			return null;
        }

        /// <summary>
        /// Returns the raw vector to the current waypoint only when InState(1u) holds and a
        /// waypoint is set. Inside the radius it stays zero while Delay is positive, so the
        /// character stands still during the wait.
        /// </summary>
        protected virtual Vector3 CalculateMovement(TCharacterBehaviour context)
        {
            Vector3 movement = new Vector3();
            if (context.InState(1u) && context.currentWaypoint != null)
            {
                var distanceFromWaypoint = Vector3.Distance(context.position, context.currentWaypoint.position);
                if (distanceFromWaypoint > context.characterData.waypointDetectionRadius || context.currentWaypoint.Delay <= 0.0f)
                    movement = context.currentWaypoint.position - context.position;
            }
            return movement;
        }

        /// <summary>
        /// One physics step: horizontal steering and speed when grounded, then gravity, then a
        /// single Move of both combined, whose flags decide grounding for the next step.
        /// </summary>
        protected void DoMovement(TCharacterBehaviour context)
        {
            context.movementTotal = new Vector3();
            // Horizontal movement needs contact below from the previous Move. Airborne characters
            // keep movementTotal at zero and only fall.
            if (context.CollidedBelow)
            {
				//Being grounded IS required to move
                var candidateMovement = CalculateMovement(context);
                // Flattening keeps steering horizontal. A target straight above or below
                // normalizes to zero, so the character stops.
                candidateMovement.y = 0f;
                candidateMovement.Normalize();
                if(!candidateMovement.IsZero())
                {
                    float turnThreshold = context.pivoting ? context.characterData.turnThresholdPivot : context.characterData.turnThresholdRunning;
                    // Example: a 90-degree turn with turnThresholdRunning of 60 switches to
                    // pivoting. The character then stays pivoting until the angle falls below
                    // turnThresholdPivot.
                    context.turnAngle = Vector3.Angle(context.movementDirection, candidateMovement);
                    context.pivoting = context.turnAngle >= turnThreshold;
                    float rotationSpeed = context.pivoting ? context.characterData.turnSpeedPivot : context.characterData.turnSpeedRunning;
                    // RotateTowards limits the turn to rotationSpeed degrees per second, scaled by
                    // the step time.
                    context.rotation = Quaternion.RotateTowards(context.rotation, Quaternion.LookRotation(candidateMovement), rotationSpeed * Time.deltaTime);
                    context.movementDirection = context.Forward;
                    if (!context.pivoting)
                    {
                        // Example: acceleration 10, maxSpeed 5 and a 0.02-second step add 0.2 per
                        // step, so the cap is reached after 25 steps.
                        context.velocity = Mathf.Min(context.velocity + (context.characterData.acceleration * Time.deltaTime), context.characterData.maxSpeed);
                        // Character movement is only allowed when we're on the ground
                        context.movementTotal = context.movementDirection * context.velocity * Time.deltaTime;
                    }
                    else
                    {
                        // A pivoting character turns in place, and its speed restarts from 0 when
                        // the run resumes.
                        context.velocity = 0;
                        context.movementTotal = MathLib.V3Zero;
                    }
                }
                else
                {
                    context.velocity = 0;
                    context.movementTotal = MathLib.V3Zero;
                }
            }

            // Gravity
            Vector3 newGravVelocity = context.gravitationalVelocity + (Physics.gravity * Time.deltaTime);
            // Once clamped, the velocity is reset to TerminalVelocity along gravity's direction,
            // so fall speed stops growing.
            if (newGravVelocity.magnitude > TerminalVelocity)
            {
                newGravVelocity = Physics.gravity.normalized * TerminalVelocity;
            }

            context.gravitationalVelocity = newGravVelocity;
            // Gravitational velocity is scaled by deltaTime to give the displacement for this step.
            context.movementFlags = context.Move(context.movementTotal + context.gravitationalVelocity * Time.deltaTime);
            // Zeroing y on landing means the next fall builds up gravity from rest instead of from
            // the last fall speed.
            if (context.CollidedBelow)
            {
                context.gravitationalVelocity.y = 0f;
            }
        }
    }

    /// <summary>
    /// Wraps an inner character state and forwards each typed character event to InnerState.
    /// Subclasses can override the typed methods to act before or after forwarding.
    /// </summary>
    protected abstract class CompositeCharacterState<TInnerState, TCharacterBehaviour> : CompositeBehaviourState<TInnerState, TCharacterBehaviour>, ICharacterState<TCharacterBehaviour>
        where TInnerState : class, ICharacterState<TCharacterBehaviour>
        where TCharacterBehaviour : CharacterBehaviour
    {
        protected CompositeCharacterState(TInnerState inner) : base(inner) { }
        public void ApplyDamage(CharacterBehaviour context, int damageAmount) { ApplyDamage(context as TCharacterBehaviour, damageAmount); }
        public void HandleAnimationSignal(CharacterBehaviour context, AnimationEvent ev) { HandleAnimationSignal(context as TCharacterBehaviour, ev); }
        public void OnTriggerEnter(CharacterBehaviour context, Collider other) { OnTriggerEnter(context as TCharacterBehaviour, other); }
        public void OnCollisionEnter(CharacterBehaviour context, Collision collision) { OnCollisionEnter(context as TCharacterBehaviour, collision); }

        public virtual void ApplyDamage(TCharacterBehaviour context, int damageAmount)
        {
            InnerState.ApplyDamage(context, damageAmount);
        }

        public virtual void HandleAnimationSignal(TCharacterBehaviour context, AnimationEvent ev)
        {
            InnerState.HandleAnimationSignal(context, ev);
        }

        public virtual void OnTriggerEnter(TCharacterBehaviour context, Collider other)
        {
            InnerState.OnTriggerEnter(context, other);
        }

        public virtual void OnCollisionEnter(TCharacterBehaviour context, Collision collision)
        {
            InnerState.OnCollisionEnter(context, collision);
        }
    }
}
