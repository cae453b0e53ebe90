// Stand-in for the legacy UnityEngine.Animation component, AnimationState and AnimationBlendMode: named states
// holding a clip, weight, speed and time; enabled states advance their time on the frame clock.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimationBlendMode
    {
        Blend = 0,
        Additive = 1
    }

    public class AnimationState
    {
        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
        public WrapMode wrapMode { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public int layer { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        public float normalizedSpeed
        {
            get { return length > 0f ? speed / length : 0f; }
            set { speed = value * length; }
        }
    }

    public class Animation : Behaviour, IAnimationTicked
    {
        readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                foreach (var state in states)
                {
                    if (state.name == name) return state;
                }
                return null;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            var state = this[newName];
            if (state == null)
            {
                state = new AnimationState { name = newName };
                states.Add(state);
            }
            state.clip = clip;
            state.wrapMode = WrapMode.Default;
            AnimationClock.Register(this);
        }

        public int GetClipCount() { return states.Count; }

        public void Clear() { states.Clear(); }

        // Plays the named state; other states on its layer stop. A state already playing keeps its time.
        public bool Play(string animation)
        {
            var target = this[animation];
            if (target == null) return false;
            foreach (var state in states)
            {
                if (state != target && state.layer == target.layer) StopState(state);
            }
            target.enabled = true;
            target.weight = 1f;
            return true;
        }

        public void Stop()
        {
            foreach (var state in states) StopState(state);
        }

        public bool IsPlaying(string name)
        {
            var state = this[name];
            return state != null && state.enabled;
        }

        static void StopState(AnimationState state)
        {
            state.enabled = false;
            state.time = 0f;
        }

        bool IAnimationTicked.Tick(float deltaTime)
        {
            if (!isActiveAndEnabled) return true;
            foreach (var state in states)
            {
                if (!state.enabled) continue;
                // Only the time moves; no curve is sampled onto the object, unlike Unity, which
                // applies the clip's values each frame.
                state.time += deltaTime * state.speed;
                // A clip that plays once stops at its end; looping and clamped ones keep going.
                bool once = state.wrapMode == WrapMode.Default || state.wrapMode == WrapMode.Once;
                if (once && state.length > 0f && state.time >= state.length) StopState(state);
            }
            return true;
        }
    }
}
