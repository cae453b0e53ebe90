/*
 * Slows a list of animators for a timed window while the main camera's motion blur is on, then
 * restores them. The static call stores timing on the instance set in Awake, and the coroutine
 * reads it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimatorEffectManager : MonoBehaviour 
{
    static AnimatorEffectManager instance;
    float _slowMoDelayStart;
    float _slowMoDuration;
    
    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Needs an instance whose Awake has run. A new call stops the running coroutine by name and
    /// then starts it again.
    /// </summary>
    public static void SlowMoEffect(List<Animator> animators, float delayStart = 0.15f, float duration = 0.5f)
    {
        instance._slowMoDelayStart = delayStart;
        instance._slowMoDuration = duration;

        instance.StopCoroutine("DoSlowMoEffect");
        instance.StartCoroutine("DoSlowMoEffect", animators);
    }

    IEnumerator DoSlowMoEffect(List<Animator> animators)
    {
        UnityStandardAssets.ImageEffects.MotionBlur motionBlur;
        motionBlur = Camera.main.GetComponent<UnityStandardAssets.ImageEffects.MotionBlur>();
        // If the main camera has no MotionBlur, the animators are never slowed.
        if( motionBlur == null ) 
            yield break;
        
        yield return new WaitForSeconds(_slowMoDelayStart);

        foreach (var item in animators)
        {
            // Speed 0.3 plays the animators at 30% of their normal rate until the second wait
            // ends.
            item.speed = 0.3f;
        }
        motionBlur.enabled = true;

        yield return new WaitForSeconds(_slowMoDuration);

        foreach (var item in animators)
        {
            item.speed = 1;
        }
        motionBlur.enabled = false;
    }
}
