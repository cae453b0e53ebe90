using UnityEngine;

/// <summary>
/// CharacterAnimator's runtime record of one clip: the legacy AnimationState playing it, the
/// AnimationData it came from, and the blend target that CharacterAnimator.Update moves Weight
/// towards at BlendSpeed per second.
/// </summary>
public class AnimationStateData
{
    private readonly AnimationState state;
    private readonly AnimationData data;

    public AnimationStateData(AnimationState state, AnimationData data)
    {
        this.state = state;
        this.data = data;

        state.layer = data.Layer;
        state.blendMode = data.BlendMode;
        state.speed = data.Speed;
        state.weight = 0f;
        state.enabled = false;

        TargetWeight = 0f;
        BlendSpeed = 0f;
    }

    public AnimationData Data { get { return data; } }

    public int Layer { get { return data.Layer; } }

    /// <summary>
    /// The speed the clip was authored to play at.
    /// </summary>
    public float DefaultSpeed { get { return data.Speed; } }

    public WrapMode ClipWrapMode { get { return state.wrapMode; } }

    public float TargetWeight { get; set; }

    /// <summary>
    /// Weight change per second while blending.
    /// </summary>
    public float BlendSpeed { get; set; }

    public float Weight
    {
        get { return state.weight; }
        set { state.weight = value; }
    }

    public bool Enabled
    {
        get { return state.enabled; }
        set { state.enabled = value; }
    }

    public float Speed
    {
        get { return state.speed; }
        set { state.speed = value; }
    }

    public float Time
    {
        get { return state.time; }
        set { state.time = value; }
    }

    public float NormalizedTime
    {
        get { return state.normalizedTime; }
        set { state.normalizedTime = value; }
    }

    /// <summary>
    /// Seconds one cycle takes at the default speed, e.g. a 2 s clip authored at speed 2 gives 1.
    /// </summary>
    public float NormalizedLength { get { return state.length / data.Speed; } }
}
