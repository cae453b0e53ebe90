// Stand-in for the state graph that an animator controller asset holds (what the editor's AnimatorController keeps):
// base-layer states with their clip length and StateMachineBehaviours, and the transitions between them with their
// conditions. The host builds it as the asset would hold it and gives it to an Animator, which follows it each frame:
// the first transition whose conditions hold (Any State ones first) is taken at once, its triggers are consumed, and
// the behaviours of the state left and of the state entered get OnStateExit / OnStateEnter.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class AnimatorStateGraph : RuntimeAnimatorController
    {
        internal sealed class State
        {
            public string name;
            public AnimationClip clip;
            public StateMachineBehaviour[] behaviours;
        }

        sealed class Condition
        {
            public int hash;
            public string op;      // "" (trigger or bool true), "=", "!=", ">", "<"
            public float value;
        }

        sealed class Transition
        {
            public string from;    // null: Any State
            public string to;
            public bool exitTime;  // only once the state's clip has played through
            public Condition[] conditions;
        }

        readonly List<State> states = new List<State>();
        readonly List<Transition> transitions = new List<Transition>();

        readonly Dictionary<int, float> defaults = new Dictionary<int, float>();

        /// <summary>A parameter's default value in the controller (a float, an int, or 1 for a bool that starts
        /// true); parameters not given here start at 0.</summary>
        public AnimatorStateGraph AddParameter(string name, float defaultValue)
        {
            defaults[Animator.StringToHash(name)] = defaultValue;
            return this;
        }

        readonly List<string> layers = new List<string> { "Base Layer" };

        /// <summary>A further layer of the controller (its index follows the layers added before); only the base
        /// layer has states here.</summary>
        public AnimatorStateGraph AddLayer(string name)
        {
            layers.Add(name);
            return this;
        }

        internal int LayerIndex(string name)
        {
            return layers.IndexOf(name);
        }

        internal bool TryGetDefault(int hash, out float value)
        {
            return defaults.TryGetValue(hash, out value);
        }

        /// <summary>The state entered first; the first state added unless set.</summary>
        public string DefaultState;

        public AnimatorStateGraph() { }

        /// <summary>A state, its clip length in seconds (0: no clip) and its behaviours.</summary>
        public AnimatorStateGraph AddState(string name, float length, params StateMachineBehaviour[] behaviours)
        {
            var clip = new AnimationClip { name = name, length = length };
            states.Add(new State { name = name, clip = clip, behaviours = behaviours ?? new StateMachineBehaviour[0] });
            if (DefaultState == null) DefaultState = name;
            return this;
        }

        /// <summary>A transition from a state (null: Any State) on conditions, each "Param" (a trigger, or a bool that
        /// is true), "Param=v", "Param!=v", "Param&gt;v" or "Param&lt;v"; "exit" waits for the end of the state's clip.</summary>
        public AnimatorStateGraph AddTransition(string from, string to, params string[] conditions)
        {
            var t = new Transition { from = from, to = to };
            var list = new List<Condition>();
            foreach (var c in conditions)
            {
                if (c == "exit") { t.exitTime = true; continue; }
                string op = "";
                foreach (var candidate in new[] { "!=", "=", ">", "<" })
                    if (c.Contains(candidate)) { op = candidate; break; }
                string name = op == "" ? c : c.Substring(0, c.IndexOf(op, StringComparison.Ordinal));
                string value = op == "" ? "1" : c.Substring(c.IndexOf(op, StringComparison.Ordinal) + op.Length);
                float v = value == "true" ? 1f : value == "false" ? 0f : float.Parse(value, CultureInfo.InvariantCulture);
                list.Add(new Condition { hash = Animator.StringToHash(name), op = op, value = v });
            }
            t.conditions = list.ToArray();
            transitions.Add(t);
            return this;
        }

        /// <summary>An animation event on a state's clip: the function called on the animated object at that time.</summary>
        public AnimatorStateGraph AddEvent(string state, float time, string function, string stringParameter = "", int intParameter = 0)
        {
            Find(state).clip.AddEvent(new AnimationEvent { time = time, functionName = function, stringParameter = stringParameter ?? "", intParameter = intParameter });
            return this;
        }

        /// <summary>A curve of a state's clip on the animated object's local position axis ("localPosition.x", ...).</summary>
        public AnimatorStateGraph AddCurve(string state, string property, AnimationCurve curve)
        {
            Find(state).clip.SetCurve("", typeof(Transform), property, curve);
            return this;
        }

        public override AnimationClip[] animationClips
        {
            get { return states.ConvertAll(s => s.clip).ToArray(); }
        }

        internal State Find(string name)
        {
            return states.Find(s => s.name == name);
        }

        readonly List<StateMachineBehaviour> layerBehaviours = new List<StateMachineBehaviour>();

        /// <summary>A behaviour on the base layer's state machine itself: the engine calls it for each of its states.</summary>
        public AnimatorStateGraph AddLayerBehaviour(StateMachineBehaviour behaviour)
        {
            layerBehaviours.Add(behaviour);
            return this;
        }

        // A state's own behaviours, then those of its state machine.
        internal IEnumerable<StateMachineBehaviour> BehavioursOf(State state)
        {
            foreach (var b in state.behaviours) yield return b;
            foreach (var b in layerBehaviours) yield return b;
        }

        internal IEnumerable<StateMachineBehaviour> Behaviours()
        {
            foreach (var b in layerBehaviours) yield return b;
            foreach (var s in states)
                foreach (var b in s.behaviours)
                    yield return b;
        }

        // One step of the graph on an animator: the default state first, then at most one transition.
        internal void Step(Animator animator)
        {
            string current = animator.CurrentStateName;
            if (current == null)
            {
                if (DefaultState != null) animator.Enter(DefaultState, Animator.StringToHash(DefaultState), 0, float.NegativeInfinity);
                return;
            }
            foreach (var anyState in new[] { true, false })
            {
                foreach (var t in transitions)
                {
                    if ((t.from == null) != anyState) continue;
                    if (!anyState && t.from != current) continue;
                    if (anyState && t.to == current) continue;
                    if (t.exitTime && animator.CurrentStateSeconds < (Find(current)?.clip.length ?? 0f)) continue;
                    if (!Holds(animator, t)) continue;
                    foreach (var c in t.conditions)
                        if (c.op == "" && animator.IsTrigger(c.hash)) animator.ResetTrigger(c.hash);
                    animator.Enter(t.to, Animator.StringToHash(t.to), 0, 0f);
                    return;
                }
            }
        }

        static bool Holds(Animator animator, Transition t)
        {
            foreach (var c in t.conditions)
            {
                float v = animator.GetFloat(c.hash);
                bool ok = c.op == "" ? v != 0f
                    : c.op == "=" ? Mathf.Approximately(v, c.value)
                    : c.op == "!=" ? !Mathf.Approximately(v, c.value)
                    : c.op == ">" ? v > c.value
                    : v < c.value;
                if (!ok) return false;
            }
            return true;
        }
    }
}
