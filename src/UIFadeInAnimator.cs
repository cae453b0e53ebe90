/*
 * Plays a one-shot transition each time the component is enabled, moving every configured UI
 * target from a stored start value to a stored end value. Six serialized lists hold per-target
 * configs for visibility, scale, anchors, size delta, Graphic color and CanvasGroup alpha, and
 * Configs chains them so every operation walks all of them in that order. OnEnable disables any
 * Animator on the object, snaps everything to progress 0 and starts the timer. Update then drives
 * progress with scaled time until it reaches 1. SetCurrentAsStart and SetCurrentAsEnd record the
 * targets' present values as the two endpoints, and ViewStart and ViewEnd apply those endpoints
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIFadeInAnimator : MonoBehaviour
{
    /// <summary>
    /// Seconds for the full start-to-end transition. With zero or less, Update never advances, so
    /// targets stay at the start values applied in OnEnable.
    /// </summary>
    public float transitionLength          = 0.25f;
    
    public List<ToggleConfig>       visibilityChanges    = new List<ToggleConfig>();
    public List<ScaleConfig>        scaleChanges         = new List<ScaleConfig>();
    public List<AnchorConfig>       anchorChanges        = new List<AnchorConfig>();
    public List<SizeDeltaConfig>    sizeDeltaChanges     = new List<SizeDeltaConfig>();
    public List<ColorConfig>        colorChanges         = new List<ColorConfig>();
    public List<CanvasAlphaConfig>  canvasAlphaChanges   = new List<CanvasAlphaConfig>();
    
    /// <summary>
    /// Elapsed time of the running transition. A value of -1 means idle, and Update only advances
    /// the timer while it is zero or more.
    /// </summary>
    private float                   lerpTimer = -1;
    
    private IEnumerable<FadeInConfig> Configs
    {
        get
        {
            // The chain is deferred, so it is rebuilt on every access and list edits take effect
            // on the next call.
            return visibilityChanges.Cast<FadeInConfig>()
                .Concat(scaleChanges.Cast<FadeInConfig>())
                .Concat(anchorChanges.Cast<FadeInConfig>())
                .Concat(sizeDeltaChanges.Cast<FadeInConfig>())
                .Concat(colorChanges.Cast<FadeInConfig>())
                .Concat(canvasAlphaChanges.Cast<FadeInConfig>());
        }
    }
    
    public IEnumerable<UnityEngine.Object> Targets
    {
        get
        {
            return Configs.Select(c => c.GetTarget(gameObject)).Where(o=>o!=null);
        }
    }
    
    private void OnEnable()
    {
        if (GetComponent<Animator>() != null) GetComponent<Animator>().enabled = false;
        
        lerpTimer           = 0;
        
        // Snapping to progress 0 first means the first visible frame already shows the start
        // values.
        Configs.ForEach(c=>c.Lerp(gameObject, 0));
    }
    
    private void Update()
    {
        if (lerpTimer >= 0 && transitionLength > 0)
        {
            lerpTimer += Time.deltaTime;
            // With transitionLength 0.25, a timer of 0.1 gives progress 0.4. An overshoot to 0.26
            // gives 1.04, which is clamped to 1, so the end values are applied exactly on the last
            // frame.
            Configs.ForEach(c=>c.Lerp(gameObject, Mathf.Clamp01(lerpTimer / transitionLength)));
            
            if (lerpTimer >= transitionLength)
            {
                // Setting -1 stops the transition until the next OnEnable restarts it.
                lerpTimer = -1;
            }
        }
    }
    
    public void SetCurrentAsStart()
    {
        Configs.ForEach(c=>c.SetCurrentAsStart(gameObject));
    }
    
    public void SetCurrentAsEnd()
    {
        Configs.ForEach(c=>c.SetCurrentAsEnd(gameObject));
    }
    
    public void ViewStart()
    {
        Configs.ForEach(c=>c.Lerp(gameObject, 0));
    }
    
    public void ViewEnd()
    {
        Configs.ForEach(c=>c.Lerp(gameObject, 1));
    }
    
    public abstract class FadeInConfig : UIAnimatorConfig
    {
        public FadeInConfig(Type type) : base(type)
        {
        }
        
        public abstract void Lerp(GameObject parent, float progress);
        public abstract void SetCurrentAsStart(GameObject parent);
        public abstract void SetCurrentAsEnd(GameObject parent);
    }
    
    /// <summary>
    /// Resolves the target of type TTarget on the parent. The Property singleton chosen by each
    /// subclass handles interpolating, reading and writing the value.
    /// </summary>
    public abstract class GenericFadeInConfig<TTarget, TProperty> : FadeInConfig
        where TTarget : UnityEngine.Object
        
    {
        public TProperty startState;
        public TProperty endState;

        public abstract UIAnimatorProperty<TTarget, TProperty> Property { get; }
        
        public GenericFadeInConfig() : base(typeof(TTarget))
        {
        }
        
        public override void Lerp(GameObject parent, float progress)
        {
            var target = (TTarget)GetTarget(parent);
            
            // A target that does not resolve is skipped without error, both here and in the two
            // capture methods.
            if (target != null)
            {
                Property.SetTargetState(target, Property.Lerp(startState, endState, progress));
            }
        }
        
        public override void SetCurrentAsStart(GameObject parent)
        {
            var target = (TTarget)GetTarget(parent);
            
            if (target != null)
            {
                startState = Property.GetTargetState(target);
            }
        }
        
        public override void SetCurrentAsEnd(GameObject parent)
        {
            var target = (TTarget)GetTarget(parent);
            
            if (target != null)
            {
                endState = Property.GetTargetState(target);
            }
        }
    }
    
    /// <summary>
    /// Marked Serializable so Unity stores these lists with the component. Each subclass only picks
    /// the Property that reads and writes its value.
    /// </summary>
    [Serializable]
    public class ToggleConfig : GenericFadeInConfig<GameObject, bool>
    {
        public override UIAnimatorProperty<GameObject, bool> Property { get { return UIAnimatorToggleProperty.Instance; } }
    }
    
    [Serializable]
    public class ScaleConfig : GenericFadeInConfig<RectTransform, Vector2>
    {
        public override UIAnimatorProperty<RectTransform, Vector2> Property { get { return UIAnimatorScaleProperty.Instance; } }
    }
    
    [Serializable]
    public class AnchorConfig : GenericFadeInConfig<RectTransform, Vector2>
    {
        public override UIAnimatorProperty<RectTransform, Vector2> Property { get { return UIAnimatorAnchorProperty.Instance; } }
    }
    
    [Serializable]
    public class SizeDeltaConfig : GenericFadeInConfig<RectTransform, Vector2>
    {
        public override UIAnimatorProperty<RectTransform, Vector2> Property { get { return UIAnimatorSizeDeltaProperty.Instance; } }
    }
    
    [Serializable]
    public class ColorConfig : GenericFadeInConfig<Graphic, Color>
    {
        public override UIAnimatorProperty<Graphic, Color> Property { get { return UIAnimatorColorProperty.Instance; } }
    }
    
    [Serializable]
    public class CanvasAlphaConfig : GenericFadeInConfig<CanvasGroup, float>
    {
        public override UIAnimatorProperty<CanvasGroup, float> Property { get { return UIAnimatorCanvasAlphaProperty.Instance; } }
    }
}
