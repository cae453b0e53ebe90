using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Provides access to a super-powered mecanim alternative for characters. May not be suitable for all types of characters.
/// </summary>
public class CharacterAnimator : MonoBehaviour
{
    /// <summary>
    /// Animations assigned to this layer will always be played, no matter what, and not subject to blending.
    /// This is intended to mimic the Unity Bind layer, which is always playing unless another animation overrides it.
    /// </summary>
    [AnimationLayer(DisplayName="Bind")]
    public const int BindAnimationLayer = -1;

    /// <summary>
    /// This is the serialized array behind an IList, so Add throws. Entries are only registered in
    /// Awake.
    /// </summary>
    public IList<AnimationData> AnimationData { get { return animationData; } }

    /// <summary>
    /// Returns the blend weight of the specified animation.
    /// </summary>
    /// <returns>The blend weight.</returns>
    /// <param name="name">Name.</param>
    public float GetBlendWeight(string name)
    {
        // Unknown names also return 0, the same value as a stopped animation.
        AnimationStateData data = GetStateDataByName(name);
        if(data != null)
        {
            return data.Weight;
        }

        return 0f;
    }

    /// <summary>
    /// Sets the blend weight of the specified animation. Has no effect if animation does not exist.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="targetWeight">Target weight.</param>
    public void SetBlendWeight(string name, float targetWeight)
    {
        AnimationStateData data = GetStateDataByName(name);
        if (data != null)
        {
            if(verboseLogging)
            {
                Debug.Log(string.Format("{2}: Old weight {0} new weight {1} (Set)", data.TargetWeight, targetWeight, name), gameObject);
            }

            // Weight snaps to the target, so Update has nothing to blend.
            data.Enabled = true;
            data.TargetWeight = targetWeight;
            data.Weight = data.TargetWeight;
        }
    }

    /// <summary>
    /// Used to adjust the speed of a currently-playing animation.
    /// If the animation is not playing this value has no effect, but will impact the next animation to play.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="targetSpeed">Target speed.</param>
    public void SetPlaybackSpeed(string name, float targetSpeed)
    {
        AnimationStateData data = GetStateDataByName(name);
        if (data != null)
        {
            // Scales DefaultSpeed rather than the current speed, so two calls with 2 give 2x, not
            // 4x.
            data.Speed = data.DefaultSpeed * targetSpeed;
        }
    }

    /// <summary>
    /// Checks whether an animation clip with the given name exists.
    /// </summary>
    /// <returns><c>true</c>, if animation exists, <c>false</c> otherwise.</returns>
    /// <param name="name">Name - as per the associated clip's name.</param>
    public bool Contains(string name)
    {
        // Keys are clip names. Unlike the other lookups, a miss here is never logged.
        return clipNameToStateData.ContainsKey(name);
    }

    /// <summary>
    /// Plays the animation by the given name.
    /// If the animation is already playing the animation will be restarted.
    /// Animations that play on the same layer will be stopped.
    /// </summary>
    /// <param name="name">Name.</param>
    public void Play(string name)
    {
        AnimationStateData data = GetStateDataByName(name);
        if (data != null)
        {
            // This also stops the named animation if it is already playing, so Play always
            // restarts it from time 0.
            StopLayer(data.Layer);

            data.Speed = data.DefaultSpeed;
            data.TargetWeight = 1f;
            data.Time = 0f;
            data.Weight = 1f;
            data.Enabled = true;
        }
    }

    /// <summary>
    /// Plays the animation by the given name, taking over or blending with other animations over time.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="targetWeight">Target weight.</param>
    /// <param name="blendTime">Blend time.</param>
    public void Blend(string name, float targetWeight, float blendTime)
    {
        // A blendTime of 0 gives infinite speed, and Update then snaps the weight to the target in
        // one frame.
        float speed = 1f / blendTime;
        AnimationStateData data = GetStateDataByName(name);
        if (data != null)
        {
            if (data.Layer == BindAnimationLayer)
            {
                Debug.LogWarning("Cannot blend animations on the bind layer!", gameObject);
                // Falls back to Play, which ignores targetWeight and blendTime and stops the other
                // bind-layer animations.
                Play(name);
            }
            else
            {
                if(verboseLogging)
                {
                    Debug.Log(string.Format("{2}: Old weight {0} new weight {1} (Blend)", data.TargetWeight, targetWeight, name), gameObject);
                }

                // Asking for the same target again is a no-op, so a new blendTime has no effect on
                // a blend already in progress.
                if (data.TargetWeight != targetWeight)
                {
                    // Update forces TargetWeight to 0 for a looping state at weight 0. The small
                    // nudge keeps that from cancelling this blend-in on the next frame.
                    if(data.Weight == 0f && data.ClipWrapMode == WrapMode.Loop)
                    {
                        data.Weight = 0.01f;
                    }

                    data.TargetWeight = targetWeight;
                    data.BlendSpeed = speed;
                    data.Enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Causes all animations on the specied layer to begin blending to a target weight of 0 over the provided time.
    /// </summary>
    /// <param name="layer">Layer.</param>
    /// <param name="blendTime">Blend time.</param>
    public void BlendOutLayer(int layer, float blendTime)
    {
        // States are not disabled. Only their target drops to 0.
        float speed = 1f / blendTime;

        for (int i = 0; i < stateData.Count; ++i)
        {
            AnimationStateData state = stateData[i];
            if (state.Layer == layer)
            {
                state.TargetWeight = 0f;
                state.BlendSpeed = speed;
            }
        }
    }

    /// <summary>
    /// Rewinds the animation by the given name.
    /// </summary>
    /// <param name="name">Name.</param>
    public void Rewind(string name)
    {
        AnimationStateData data = GetStateDataByName(name);
        if (data != null)
        {
            // Weight and Enabled are left as they were.
            data.Time = 0f;
        }
    }

    /// <summary>
    /// Stops all animations.
    /// </summary>
    public void StopAll()
    {
        // This includes the bind layer.
        for (int i = 0; i < stateData.Count; ++i)
        {
            StopData(stateData[i]);
        }
    }

    /// <summary>
    /// Stops the specified layer.
    /// </summary>
    /// <param name="layer">Layer.</param>
    public void StopLayer(int layer)
    {
        for (int i = 0; i < stateData.Count; ++i)
        {
            AnimationStateData state = stateData[i];
            if (state.Layer == layer)
            {
                // Stopping is immediate, with no blend-out.
                StopData(state);
            }
        }
    }

    /// <summary>
    /// Stops the specified animation.
    /// </summary>
    /// <param name="name">Name.</param>
    public void Stop(string name)
    {
        AnimationStateData data = GetStateDataByName(name);
        if (data != null)
        {
            StopData(data);
        }
    }

    /// <summary>
    /// Synchronize the specified animations, gradually over the given time period.
    /// Using Sync always use from before to values, even on the way back.
    /// </summary>
    /// <param name="from">From animation.</param>
    /// <param name="to">To animations.</param>
    /// <param name="weight">Weight.</param>
    /// <param name="blendTime">Blend time.</param>
    /// <param name="masterWeight">Master weight.</param>
    public void Sync(string from, string to, float weight, float blendTime, float masterWeight = 1f)
    {
        // Speeds below are derived from DefaultSpeed, so an earlier SetPlaybackSpeed is
        // overwritten.
        float speed = 1f / blendTime;

        AnimationStateData fromData = GetStateDataByName(from);
        AnimationStateData toData = GetStateDataByName(to);

        if(fromData != null && toData != null)
        {
            // first sync to the same normalized time
            float diff = fromData.NormalizedTime - toData.NormalizedTime;
            // Drift up to SYNC_TOLERANCE is left alone. Past it, 'to' jumps to 'from''s normalized
            // time.
            if (Mathf.Abs(diff) > SYNC_TOLERANCE)
            {
                toData.NormalizedTime = fromData.NormalizedTime;
            }

            // now calculate the simple sync
            fromData.TargetWeight = masterWeight * (1f - weight);
            // With masterWeight 1 and weight 0.25, from targets 0.75 and to targets 0.25.
            toData.TargetWeight = masterWeight * weight;

            // Nudge stopped loops above 0 so Update does not cancel their blend-in.
            if (fromData.Weight == 0f && fromData.ClipWrapMode == WrapMode.Loop && fromData.TargetWeight > 0f)
            {
                fromData.Weight = 0.01f;
            }
            if (toData.Weight == 0f && toData.ClipWrapMode == WrapMode.Loop && toData.TargetWeight > 0f)
            {
                toData.Weight = 0.01f;
            }

            float fWeight = 1f - weight;
            float tWeight = weight;

            // and adjust for animation length
            fromData.BlendSpeed = speed;
            toData.BlendSpeed = speed;

            // Example: NormalizedLength 1 for from, 2 for to, weight 0.5. Then nLength = 2/1.5 ≈
            // 1.33 and fromNormalizeSpeed = 0.5. To runs at 1.33x and from at 0.67x its default,
            // and each length divided by its factor gives 1.5, the weighted mean.
            float nLength = (toData.NormalizedLength / (fromData.NormalizedLength * fWeight + toData.NormalizedLength * tWeight));
            float fromNormalizeSpeed = (fromData.NormalizedLength / toData.NormalizedLength);

            toData.Speed = toData.DefaultSpeed * nLength;
            fromData.Speed = fromData.DefaultSpeed * nLength * fromNormalizeSpeed;

            fromData.Enabled = true;
            toData.Enabled = true;
        }
    }

    /// <summary>
    /// Synchronize the specified animations, gradually over the given time period.
    /// Using Sync always use from before to values, even on the way back.
    /// </summary>
    /// <param name="from">From animation.</param>
    /// <param name="to">To animations.</param>
    /// <param name="from2">From (other) animation.</param>
    /// <param name="to2">To (other) animations.</param>
    /// <param name="weight">Weight.</param>
    /// <param name="weight2">Weight 2 (other).</param>
    /// <param name="blendTime">Blend time.</param>
    public void Sync(string from, string to, string from2, string to2, float weight, float weight2, float blendTime)
    {
        float speed = 1f / blendTime;

        AnimationStateData fromData = GetStateDataByName(from);
        AnimationStateData toData = GetStateDataByName(to);
        AnimationStateData from2Data = GetStateDataByName(from2);
        AnimationStateData to2Data = GetStateDataByName(to2);

        if (fromData != null && toData != null && from2Data != null && to2Data != null)
        {
            // first sync to the same normalized time
            float diff = fromData.NormalizedTime - toData.NormalizedTime;
            if (Mathf.Abs(diff) > SYNC_TOLERANCE)
            {
                toData.NormalizedTime = fromData.NormalizedTime;
            }

            // sync the alternate pair
            from2Data.NormalizedTime = fromData.NormalizedTime;
            to2Data.NormalizedTime = toData.NormalizedTime;

            // now calculate the simple sync
            fromData.TargetWeight = (1f - weight2) * (1f - weight);
            // The four targets always sum to 1. For weight 0.5 and weight2 0.2 they are 0.4, 0.4,
            // 0.1 and 0.1.
            toData.TargetWeight = (1f - weight2) * weight;

            from2Data.TargetWeight = weight2 * (1f - weight);
            to2Data.TargetWeight = weight2 * weight;

            // Nudge stopped loops above 0 so Update does not cancel their blend-in.
            foreach (AnimationStateData data in new[] { fromData, toData, from2Data, to2Data })
            {
                if (data.Weight == 0f && data.ClipWrapMode == WrapMode.Loop && data.TargetWeight > 0f)
                {
                    data.Weight = 0.01f;
                }
            }

            float fWeight = 1f - weight;
            float tWeight = weight;

            // and adjust for animation length
            fromData.BlendSpeed = speed;
            toData.BlendSpeed = speed;
            from2Data.BlendSpeed = speed;
            to2Data.BlendSpeed = speed;

            float nLength = (toData.NormalizedLength / (fromData.NormalizedLength * fWeight + toData.NormalizedLength * tWeight));
            float fromNormalizeSpeed = (fromData.NormalizedLength / toData.NormalizedLength);

            toData.Speed = toData.DefaultSpeed * nLength;
            fromData.Speed = fromData.DefaultSpeed * nLength * fromNormalizeSpeed;
            // The second pair copies the first pair's speeds, and its own lengths are never
            // considered.
            to2Data.Speed = toData.Speed;
            from2Data.Speed = fromData.Speed;

            fromData.Enabled = true;
            toData.Enabled = true;
            from2Data.Enabled = true;
            to2Data.Enabled = true;
        }
    }

    /// <summary>
    /// Gets the <see cref="AnimationStateData"/> with the specified clipName.
    /// </summary>
    /// <param name="clipName">The clip name, which may differ from its animation data name.</param>
    public AnimationStateData this[string clipName]
    {
        get
        {
            // Returns null for unknown clip names. It logs only when logBadLookups is set.
            return GetStateDataByName(clipName);
        }
    }

    private void BlendOutAll(float blendTime)
    {
        float speed = 1f / blendTime;

        for(int i = 0; i < stateData.Count; ++i)
        {
            AnimationStateData state = stateData[i];
            state.TargetWeight = 0f;
            state.BlendSpeed = speed;
        }
    }

    private AnimationStateData GetStateDataByName(string name)
    {
        AnimationStateData data = null;
        // Dictionary lookup throws on a null name.
        clipNameToStateData.TryGetValue(name, out data);

        if(data == null && logBadLookups)
        {
            Debug.LogWarning("Lookup failed for " + name, gameObject);
        }

        return data;
    }

    private void MarkCuepoint(AnimationEvent ev)
    {
    }

    private void AddAnimation(AnimationData d)
    {
        // Keyed by clip name, so a second entry for the same clip is dropped along with its layer,
        // speed and cuepoints.
        if(!clipNameToStateData.ContainsKey(d.Name))
        {
            animation.AddClip(d.Clip, d.Name);
            AnimationState state = animation[d.Name];
            if(state != null)
            {
                // add state data
                AnimationStateData data = new AnimationStateData(state, d);
                stateData.Add(data);
                clipNameToStateData.Add(d.Name, data);
            }
        }
        else
        {
            Debug.LogWarning(string.Format("Attempted to add AnimationData '{0}' more than once; ignoring repeat assignment.", d.Name), gameObject);
        }
    }

    private void StopData(AnimationStateData data)
    {
        // Weight and time reset at once. A later Play or Blend starts from zero.
        data.TargetWeight = 0f;
        data.Weight = 0f;
        data.Enabled = false;
        data.Time = 0f;
    }

    private void Awake()
    {
        // Disabling the component in Awake stops Update from running for this misconfigured
        // object.
        if (animationData == null || animationData.Length == 0)
        {
            Debug.LogError("Misconfigured CharacterAnimatior: no AnimationData specified.", gameObject);
            enabled = false;
            return;
        }

        if (animation == null)
        {
            Debug.LogWarning("CharacterAnimator as no animation; attempting to resolve locally", gameObject);
            animation = GetComponent<Animation>();

            if (animation == null)
            {
                Debug.LogWarning("Local resolution failed, attempting to resolve in children", gameObject);
                animation = GetComponentInChildren<Animation>();

                if (animation == null)
                {
                    Debug.LogError("Misconfigured CharacterAnimator: Animation not assigned and could not be resolved.", gameObject);
                    enabled = false;
                    return;
                }
            }
        }

        // Clears any clips already on the Animation, so it holds only the AnimationData entries
        // and AddClip names do not collide.
        if (animation.GetClipCount() != 0)
        {
            Debug.LogWarning("CharacterAnimatior has reference to non-empty animation; clearing!", gameObject);
            animation.Clear();
        }

        foreach (var d in animationData)
        {
            AddAnimation(d);
        }
    }

    private void Update()
    {
        for (int i = 0; i < stateData.Count; ++i)
        {
            AnimationStateData data = stateData[i];

            // A loop that has reached weight 0 stays out until Blend nudges it above 0.
            if(data.Weight == 0f && data.ClipWrapMode == WrapMode.Loop)
            {
                data.TargetWeight = 0f;
            }

            // Weight moves toward the target by BlendSpeed per second without overshooting. For
            // example, blendTime 0.5 gives speed 2, so a frame of 0.1 s moves it 0.2.
            if (data.Weight != data.TargetWeight)
            {
                float diff = data.TargetWeight - data.Weight;
                float speed = data.BlendSpeed * Time.deltaTime;

                if (Mathf.Abs(diff) > speed)
                {
                    data.Weight = data.Weight + (Mathf.Sign(diff) * speed);
                }
                else
                {
                    data.Weight = data.TargetWeight;
                }
            }
        }
    }

    /// <summary>
    /// The Animation component is enabled and disabled together with this one.
    /// </summary>
    private void OnEnable()
    {
        animation.enabled = true;
    }

    private void OnDisable()
    {
        animation.enabled = false;
    }

    [SerializeField]
    private Animation animation;

    [SerializeField]
    private AnimationData[] animationData = new AnimationData[0];

    [SerializeField]
    private bool logBadLookups;

    [SerializeField]
    private bool verboseLogging;

    private List<AnimationStateData> stateData = new List<AnimationStateData>();
    private Dictionary<string, AnimationStateData> clipNameToStateData = new Dictionary<string, AnimationStateData>();

    /// <summary>
    /// Measured in normalized time, so 0.1 is a tenth of a cycle.
    /// </summary>
    const float SYNC_TOLERANCE = 0.1f;
}
