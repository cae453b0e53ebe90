/*
 * Drives a Selectable's look by blending configured values between four states: Normal,
 * Highlighted, Pressed and Disabled. Pointer and selection events set flags, Update polls
 * interactable for changes, and MarkAsSelected and MarkAsLocked add conditions from outside. Every
 * such change goes through TryTransitionState, which derives the state from the flags with
 * DetermineState. A state change either starts a timed blend from the previous state to the new
 * one, advanced in Update with unscaled time, or snaps at once when transitionLength is zero or
 * less. Per-target configs in six serialized lists store one value per state and apply them
 * through shared Property singletons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Selectable))]
public class UIStateAnimator : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
{
    public enum State
    {
        Normal,
        Highlighted,
        Pressed,
        Disabled
    }
    
    /// <summary>
    /// Seconds per state blend. Zero or less makes TryTransitionState switch instantly instead of
    /// starting the timer.
    /// </summary>
    public float transitionLength          = 0.1f;
    
    public List<ToggleConfig>       visibilityChanges    = new List<ToggleConfig>();
    public List<ScaleConfig>        scaleChanges         = new List<ScaleConfig>();
    public List<AnchorConfig>       anchorChanges        = new List<AnchorConfig>();
    public List<SizeDeltaConfig>    sizeDeltaChanges     = new List<SizeDeltaConfig>();
    public List<ColorConfig>        colorChanges         = new List<ColorConfig>();
    public List<CanvasAlphaConfig>  canvasAlphaChanges   = new List<CanvasAlphaConfig>();
    
    private Selectable              selectable;
    private bool                    markAsSelected;
    private bool                    markAsLocked;
    /// <summary>
    /// Last seen value of selectable.interactable, compared each frame to detect a change.
    /// </summary>
    private bool                    wasInteractable;
    private bool                    mouseIn;
    private bool                    mouseClicked;
    private State                   previousState;
    private State                   currentState;
    /// <summary>
    /// Elapsed blend time. A value of -1 means no blend is running.
    /// </summary>
    private float                   lerpTimer = -1;
    
    private IEnumerable<StateConfig> Configs
    {
        get
        {
            return visibilityChanges.Cast<StateConfig>()
                .Concat(scaleChanges.Cast<StateConfig>())
                .Concat(anchorChanges.Cast<StateConfig>())
                .Concat(sizeDeltaChanges.Cast<StateConfig>())
                .Concat(colorChanges.Cast<StateConfig>())
                .Concat(canvasAlphaChanges.Cast<StateConfig>());
        }
    }
    
    public IEnumerable<UnityEngine.Object> Targets
    {
        get
        {
            return Configs.Select(c => c.GetTarget(gameObject)).Where(o=>o!=null);
        }
    }

    /// <summary>
    /// While this flag is set and no click or hover overrides it, DetermineState reports Pressed.
    /// </summary>
    public bool MarkAsSelected
    {
        get { return markAsSelected; }
        set
        {
            if (markAsSelected != value)
            {
                markAsSelected = value;
                
                // Before Awake has cached the Selectable, only the flag is stored. OnEnable later
                // picks it up through DetermineState.
                if (selectable != null)
                {
                    TryTransitionState();
                }
            }
        }
    }
    
    /// <summary>
    /// Locking forces Disabled whatever the pointer is doing.
    /// </summary>
    public bool MarkAsLocked
    {
        get { return markAsLocked; }
        set
        {
            if (markAsLocked != value)
            {
                markAsLocked = value;
                
                TryTransitionState();
            }
        }
    }
    
    private void Awake()
    {
        selectable              = GetComponent<Selectable>();
    }
    
    private void OnEnable()
    {
        if (GetComponent<Animator>() != null) GetComponent<Animator>().enabled = false;
        
        wasInteractable     = selectable.interactable;
        // Pointer flags start cleared on each enable, so a hover or press recorded before
        // disabling cannot carry over.
        mouseIn             = mouseClicked = false;
        // Both states are set equal and applied through ViewState, so enabling shows the current
        // state without a blend.
        previousState = currentState = DetermineState();
        ViewState(currentState);
    }
    
    private void Update()
    {
        if (wasInteractable != selectable.interactable)
        {
            // Calling TryTransitionState before wasInteractable is updated lets a change to or
            // from Disabled start its blend in this same frame.
            TryTransitionState();
            wasInteractable = selectable.interactable;
        }
        
        if (lerpTimer >= 0 && transitionLength > 0)
        {
            // Unscaled time keeps blends running while Time.timeScale is 0.
            lerpTimer += Time.unscaledDeltaTime;
            // With transitionLength 0.1 and 0.05 s elapsed, each target is set halfway between the
            // previous and current state's values.
            Configs.ForEach(c=>c.LerpToState(gameObject, previousState, currentState, lerpTimer / transitionLength));
            
            if (lerpTimer >= transitionLength)
            {
                lerpTimer = -1;
            }
        }
    }
    
    /// <summary>
    /// Checks conditions in priority order. Lock or non-interactable gives Disabled, then an active
    /// click gives Pressed, then hover or selection gives Highlighted, then MarkAsSelected gives
    /// Pressed, and otherwise the state is Normal. A hovered but locked button therefore still
    /// yields Disabled.
    /// </summary>
    private State DetermineState()
    {
        State state;
        
        if (markAsLocked || !selectable.interactable)
        {
            state = State.Disabled;
        }
        else if (mouseClicked)
        {
            state = State.Pressed;
        }
        else if (mouseIn)
        {
            state = State.Highlighted;
        }
        else if (markAsSelected)
        {
            state = State.Pressed;
        }
        else
        {
            state = State.Normal;
        }

        return state;
    }
    
    private void TryTransitionState()
    {
        var newState = DetermineState();
        
        // Repeated events that leave the derived state unchanged do nothing, so a running blend is
        // not restarted.
        if (newState != currentState)
        {
            previousState = currentState;
            currentState = newState;
            
            if (transitionLength > 0)
            {
                // From the next frame on, Update advances the blend from here.
                lerpTimer = 0;
            }
            else
            {
                Configs.ForEach(c=>c.SwitchToState(gameObject, currentState));
            }
        }
    }
    
    /// <summary>
    /// Records each target's present value as the given state's value in its config.
    /// </summary>
    public void SetCurrentAsState(UIStateAnimator.State state)
    {
        Configs.ForEach(c=>c.SetCurrentAsState(gameObject, state));
    }
    
    /// <summary>
    /// Applies the given state's values at once, without touching currentState or the timer.
    /// </summary>
    public void ViewState(UIStateAnimator.State state)
    {
        Configs.ForEach(c=>c.SwitchToState(gameObject, state));
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        mouseIn = true;
        TryTransitionState();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        mouseIn = false;
        TryTransitionState();
    }
    
    public void OnPointerDown(PointerEventData eventData)
    {
        mouseClicked = true;
        TryTransitionState();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        mouseClicked = false;
        TryTransitionState();
    }
    
    /// <summary>
    /// Selection by keyboard or other navigation sets the same flag as hover, which gives
    /// Highlighted.
    /// </summary>
    public void OnSelect(BaseEventData eventData)
    {
        mouseIn = true;
        TryTransitionState();
    }
    
    public void OnDeselect(BaseEventData eventData)
    {
        mouseIn = false;
        TryTransitionState();
    }
    
    public abstract class StateConfig : UIAnimatorConfig
    {
        public StateConfig(Type type) : base(type)
        {
        }
        
        /// <summary>
        /// Blending a state with itself at progress 0 yields exactly that state's value.
        /// </summary>
        public virtual void SwitchToState(GameObject parent, State state)
        {
            LerpToState(parent, state, state, 0);
        }
        
        public abstract void LerpToState(GameObject parent, State from, State to, float progress);
        public abstract void SetCurrentAsState(GameObject parent, State state);
    }
    
    public abstract class GenericStateConfig<TTarget, TProperty> : StateConfig
        where TTarget : UnityEngine.Object
    {
        public TProperty normalState;
        public TProperty highlightedState;
        public TProperty pressedState;
        public TProperty disabledState;

        public abstract UIAnimatorProperty<TTarget, TProperty> Property { get; }
        
        public GenericStateConfig() : base(typeof(TTarget))
        {
        }
        
        private TProperty GetValue(State state)
        {
            switch (state)
            {
                case State.Normal: return normalState;
                case State.Highlighted: return highlightedState;
                case State.Pressed: return pressedState;
                // Any state not matched above, including Disabled, maps to disabledState.
                default: return disabledState;
            }
        }
        
        public override void LerpToState(GameObject parent, State from, State to, float progress)
        {
            var target = (TTarget)GetTarget(parent);
            
            // Targets that do not resolve on the parent are skipped, both here and in
            // SetCurrentAsState.
            if (target != null)
            {
                Property.SetTargetState(target, Property.Lerp(GetValue(from), GetValue(to), progress));
            }
        }
        
        public override void SetCurrentAsState(GameObject parent, State state)
        {
            var target = (TTarget)GetTarget(parent);
            
            if (target != null)
            {
                switch (state)
                {
                    case State.Normal:      normalState      = Property.GetTargetState(target); break;
                    case State.Highlighted: highlightedState = Property.GetTargetState(target); break;
                    case State.Pressed:     pressedState     = Property.GetTargetState(target); break;
                    case State.Disabled:    disabledState    = Property.GetTargetState(target); break;
                }
            }
        }
    }
    
    /// <summary>
    /// Marked Serializable so these lists are stored with the component. Each subclass only binds a
    /// target type and a value type to its Property singleton.
    /// </summary>
    [Serializable]
    public class ToggleConfig : GenericStateConfig<GameObject, bool>
    {
        public override UIAnimatorProperty<GameObject, bool> Property { get { return UIAnimatorToggleProperty.Instance; } }
    }
    
    [Serializable]
    public class ScaleConfig : GenericStateConfig<RectTransform, Vector2>
    {
        public override UIAnimatorProperty<RectTransform, Vector2> Property { get { return UIAnimatorScaleProperty.Instance; } }
    }
    
    [Serializable]
    public class AnchorConfig : GenericStateConfig<RectTransform, Vector2>
    {
        public override UIAnimatorProperty<RectTransform, Vector2> Property { get { return UIAnimatorAnchorProperty.Instance; } }
    }
    
    [Serializable]
    public class SizeDeltaConfig : GenericStateConfig<RectTransform, Vector2>
    {
        public override UIAnimatorProperty<RectTransform, Vector2> Property { get { return UIAnimatorSizeDeltaProperty.Instance; } }
    }
    
    [Serializable]
    public class ColorConfig : GenericStateConfig<Graphic, Color>
    {
        public override UIAnimatorProperty<Graphic, Color> Property { get { return UIAnimatorColorProperty.Instance; } }
    }
    
    [Serializable]
    public class CanvasAlphaConfig : GenericStateConfig<CanvasGroup, float>
    {
        public override UIAnimatorProperty<CanvasGroup, float> Property { get { return UIAnimatorCanvasAlphaProperty.Instance; } }
    }
}
