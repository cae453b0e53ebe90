// Stand-in for UnityEngine.RuntimeAnimatorController, AnimatorOverrideController, AnimationClipPair, Motion,
// AnimationClip and StateMachineBehaviour: plain holders; clips carry a name, a length, their events and the curves of
// the animated transform's local position (which the Animator samples), nothing else is sampled.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Motion : Object
    {
    }

    public class AnimationClip : Motion
    {
        // Unity reads the length from the clip's curves; with no curves here the host sets it.
        public float length { get; set; }

        // The clip's animation events, sent to the animated object as its time passes them.
        AnimationEvent[] clipEvents = new AnimationEvent[0];
        public AnimationEvent[] events
        {
            get { return (AnimationEvent[])clipEvents.Clone(); }
            set { clipEvents = value ?? new AnimationEvent[0]; }
        }
        public void AddEvent(AnimationEvent evt)
        {
            var list = new List<AnimationEvent>(clipEvents) { evt };
            list.Sort((x, y) => x.time.CompareTo(y.time));
            clipEvents = list.ToArray();
        }

        // The clip's curves of a transform's local position ("localPosition.x", .y, .z) at a path below the animated
        // object ("" for the object itself), as SetCurve puts them on a clip; the Animator samples them.
        internal readonly List<KeyValuePair<string, AnimationCurve>>[] positionCurves =
            { new List<KeyValuePair<string, AnimationCurve>>(), new List<KeyValuePair<string, AnimationCurve>>(), new List<KeyValuePair<string, AnimationCurve>>() };
        public void SetCurve(string relativePath, System.Type type, string propertyName, AnimationCurve curve)
        {
            int axis = System.Array.IndexOf(new[] { "localPosition.x", "localPosition.y", "localPosition.z" }, propertyName);
            if (type == typeof(Transform) && axis >= 0)   // only positions are sampled here
                positionCurves[axis].Add(new KeyValuePair<string, AnimationCurve>(relativePath ?? "", curve));
        }
    }

    public class RuntimeAnimatorController : Object
    {
        protected RuntimeAnimatorController()
        {
        }

        // A controller's own states and clips are asset data, not loaded here.
        public virtual AnimationClip[] animationClips { get { return new AnimationClip[0]; } }
    }

    public class AnimationClipPair
    {
        public AnimationClip originalClip;
        public AnimationClip overrideClip;
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        AnimationClipPair[] pairs = new AnimationClipPair[0];

        public AnimatorOverrideController()
        {
        }

        public AnimationClipPair[] clips
        {
            get { return pairs; }
            set { pairs = value ?? new AnimationClipPair[0]; }
        }

        // The clips played: each original clip replaced by its override when it has one.
        public override AnimationClip[] animationClips
        {
            get
            {
                var result = new List<AnimationClip>();
                foreach (var pair in pairs)
                {
                    if (pair == null) continue;
                    result.Add(pair.overrideClip != null ? pair.overrideClip : pair.originalClip);
                }
                return result.ToArray();
            }
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }
}
