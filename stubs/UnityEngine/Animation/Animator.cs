// Stand-in for UnityEngine.Animator: keeps its parameters, layer weights and the state last played on
// each layer (with its normalized time running on the frame clock). Of the clips only their events and position curves
// are played (no poses or root motion); a controller that is an AnimatorStateGraph (the state graph of the asset, built
// by the host) is followed with its state behaviours.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour, IAnimationTicked
    {
        class LayerState
        {
            public string name;
            public int fullPathHash;
            public int shortNameHash;
            public float seconds;
        }

        // Every name given to StringToHash, so a state played by hash can still be named.
        static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();

        readonly Dictionary<int, float> parameterValues = new Dictionary<int, float>();
        readonly Dictionary<int, AnimatorControllerParameterType> parameterTypes = new Dictionary<int, AnimatorControllerParameterType>();
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        readonly Dictionary<int, LayerState> layerStates = new Dictionary<int, LayerState>();

        public float speed { get; set; } = 1f;
        RuntimeAnimatorController controller;

        // A new controller starts over from its own defaults: no state played, parameters and weights unset.
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                if (ReferenceEquals(controller, value)) return;
                controller = value;
                layerStates.Clear();
                parameterValues.Clear();
                parameterTypes.Clear();
                layerWeights.Clear();
                // A controller with a state graph runs it from its default state on the next frames.
                if (value is AnimatorStateGraph && !gameObject.isAsset) AnimationClock.Register(this);
            }
        }
        public bool isInitialized { get { return runtimeAnimatorController != null && isActiveAndEnabled; } }

        // Root motion comes from clips, which are not evaluated here.
        public Vector3 deltaPosition { get { return Vector3.zero; } }
        public Quaternion deltaRotation { get { return Quaternion.identity; } }
        public Vector3 rootPosition { get { return transform.position; } }

        public static int StringToHash(string name)
        {
            int hash = (int)Crc32(name ?? "");
            lock (hashNames)
            {
                hashNames[hash] = name ?? "";
            }
            return hash;
        }

        static uint Crc32(string text)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(text))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return ~crc;
        }

        static string NameOf(int hash)
        {
            string name;
            lock (hashNames)
            {
                return hashNames.TryGetValue(hash, out name) ? name : null;
            }
        }

        // Parameters: the ones set so far, by name hash (else the controller's default); a bool or trigger is 1 or 0,
        // an int is stored as a float.
        float Get(int id)
        {
            float v;
            if (parameterValues.TryGetValue(id, out v)) return v;
            var graph = runtimeAnimatorController as AnimatorStateGraph;
            return graph != null && graph.TryGetDefault(id, out v) ? v : 0f;
        }

        void Set(int id, float value, AnimatorControllerParameterType type)
        {
            parameterValues[id] = value;
            parameterTypes[id] = type;
            Follow();
        }

        // A copy made by Instantiate follows its state graph from its default state, as the engine's does once the
        // copy is enabled (the engine's Instantiate calls this), and also once it is driven.
        internal void Follow()
        {
            if (controller is AnimatorStateGraph && !gameObject.isAsset) AnimationClock.Register(this);
        }

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                var list = new List<AnimatorControllerParameter>();
                foreach (var entry in parameterTypes)
                {
                    list.Add(new AnimatorControllerParameter(NameOf(entry.Key), entry.Key, entry.Value));
                }
                return list.ToArray();
            }
        }

        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { Set(id, value, AnimatorControllerParameterType.Float); }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return Get(id); }

        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { Set(id, value, AnimatorControllerParameterType.Int); }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return (int)Get(id); }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value)
        {
            AnimatorControllerParameterType type;
            if (!parameterTypes.TryGetValue(id, out type) || type != AnimatorControllerParameterType.Trigger)
            {
                type = AnimatorControllerParameterType.Bool;
            }
            Set(id, value ? 1f : 0f, type);
        }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return Get(id) != 0f; }

        // No transitions consume triggers here, so a trigger stays set until ResetTrigger.
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { Set(id, 1f, AnimatorControllerParameterType.Trigger); }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { Set(id, 0f, AnimatorControllerParameterType.Trigger); }

        // Layers: only the base layer is known without the controller's data (a state graph lists its layers).
        public int GetLayerIndex(string layerName)
        {
            var graph = runtimeAnimatorController as AnimatorStateGraph;
            if (graph != null) return graph.LayerIndex(layerName);
            return layerName == "Base Layer" ? 0 : -1;
        }

        public float GetLayerWeight(int layerIndex)
        {
            float w;
            if (layerWeights.TryGetValue(layerIndex, out w)) return w;
            return layerIndex == 0 ? 1f : 0f;
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            if (layerIndex < 0)
            {
                Debug.LogError("Invalid Layer Index '" + layerIndex + "'");
                return;
            }
            layerWeights[layerIndex] = weight;
        }

        // Back to the controller's defaults: no state played, parameters unset.
        public void Rebind()
        {
            layerStates.Clear();
            parameterValues.Clear();
        }

        // States.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            PlayState(stateName, StringToHash(stateName), layer, normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            PlayState(NameOf(stateNameHash), stateNameHash, layer, normalizedTime);
        }

        // As in the engine, a state played from a script is entered at the animator's next update (the state graph's
        // own transitions enter at once, within that update); the last play before the update wins.
        System.Action pendingPlay;

        void PlayState(string stateName, int hash, int layer, float normalizedTime)
        {
            if (isActiveAndEnabled && runtimeAnimatorController is AnimatorStateGraph)
            {
                pendingPlay = () => Enter(stateName, hash, layer, normalizedTime);
                AnimationClock.Register(this);
                return;
            }
            Enter(stateName, hash, layer, normalizedTime);
        }

        internal void Enter(string stateName, int hash, int layer, float normalizedTime)
        {
            if (layer < 0) layer = 0;
            LayerState state;
            layerStates.TryGetValue(layer, out state);
            bool same = state != null && (state.fullPathHash == hash || state.shortNameHash == hash);
            var graph = layer == 0 ? runtimeAnimatorController as AnimatorStateGraph : null;
            if (!same && graph != null && state != null)
            {
                // The behaviours of the state left, then of the state entered (below), as the engine calls them.
                var left = graph.Find(state.name);
                if (left != null)
                    foreach (var b in graph.BehavioursOf(left)) Own(b).OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
            }
            if (!same)
            {
                state = new LayerState();
                if (stateName == null)
                {
                    state.fullPathHash = hash;
                    state.shortNameHash = hash;
                }
                else
                {
                    int dot = stateName.LastIndexOf('.');
                    string shortName = dot >= 0 ? stateName.Substring(dot + 1) : stateName;
                    string fullPath = dot >= 0 ? stateName : (layer == 0 ? "Base Layer." + stateName : stateName);
                    state.name = shortName;
                    state.shortNameHash = StringToHash(shortName);
                    state.fullPathHash = StringToHash(fullPath);
                }
                layerStates[layer] = state;
            }
            // Without a time the state starts from the beginning, or keeps its time if already playing.
            if (!float.IsNegativeInfinity(normalizedTime))
            {
                state.seconds = normalizedTime * StateLength(state);
            }
            else if (!same)
            {
                state.seconds = 0f;
            }
            AnimationClock.Register(this);
            var entered = !same && graph != null ? graph.Find(state.name) : null;
            if (entered != null)
                foreach (var b in graph.BehavioursOf(entered)) Own(b).OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
        }

        // The base layer's state for the state graph: its name (null before any), its time, and whether a
        // parameter is a trigger.
        internal string CurrentStateName
        {
            get { LayerState s; return layerStates.TryGetValue(0, out s) ? s.name : null; }
        }
        internal float CurrentStateSeconds
        {
            get { LayerState s; return layerStates.TryGetValue(0, out s) ? s.seconds : 0f; }
        }
        internal bool IsTrigger(int id)
        {
            AnimatorControllerParameterType type;
            return parameterTypes.TryGetValue(id, out type) && type == AnimatorControllerParameterType.Trigger;
        }

        AnimationClip StateClip(LayerState state)
        {
            if (state == null || state.name == null || runtimeAnimatorController == null) return null;
            var clips = runtimeAnimatorController.animationClips;
            if (clips == null) return null;
            foreach (var clip in clips)
            {
                if (clip != null && clip.name == state.name) return clip;
            }
            return null;
        }

        float StateLength(LayerState state)
        {
            var clip = StateClip(state);
            return clip != null ? clip.length : 0f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            LayerState state;
            if (!layerStates.TryGetValue(layerIndex, out state)) return new AnimatorStateInfo();
            float length = StateLength(state);
            return new AnimatorStateInfo(state.fullPathHash, state.shortNameHash, length > 0f ? state.seconds / length : 0f, length);
        }

        // Transitions are immediate here, so there is never a next state.
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return new AnimatorTransitionInfo(); }
        public bool IsInTransition(int layerIndex) { return false; }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            LayerState state;
            layerStates.TryGetValue(layerIndex, out state);
            var clip = StateClip(state);
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo(clip, 1f) };
        }

        public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }

        // State machine behaviours live in the controller's states: those of a state graph the host built.
        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            var all = GetBehaviours<T>();
            return all.Length > 0 ? all[0] : null;
        }
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            var graph = runtimeAnimatorController as AnimatorStateGraph;
            return graph == null ? new T[0] : System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OfType<T>(System.Linq.Enumerable.Select(graph.Behaviours(), Own)));
        }

        // As in the engine, each animator has its own copy of its controller's state behaviours (their fields hold
        // per-animator state), instantiated on first use from the asset's serialized field values.
        readonly Dictionary<StateMachineBehaviour, StateMachineBehaviour> ownBehaviours = new Dictionary<StateMachineBehaviour, StateMachineBehaviour>();
        StateMachineBehaviour Own(StateMachineBehaviour shared)
        {
            StateMachineBehaviour own;
            if (!ownBehaviours.TryGetValue(shared, out own)) ownBehaviours[shared] = own = Instantiate(shared);
            return own;
        }

        bool IAnimationTicked.Tick(float deltaTime)
        {
            if (isActiveAndEnabled)
            {
                var play = pendingPlay;
                pendingPlay = null;
                if (play != null) play();
                Advance(deltaTime);
                var graph = runtimeAnimatorController as AnimatorStateGraph;
                if (graph != null) graph.Step(this);
                SampleCurves();
            }
            return true;
        }

        // The base layer's clip writes its animated local positions at the state's time (held at its end).
        void SampleCurves()
        {
            LayerState state;
            var clip = layerStates.TryGetValue(0, out state) ? StateClip(state) : null;
            if (clip == null) return;
            float time = Mathf.Min(state.seconds, clip.length);
            for (int axis = 0; axis < 3; axis++)
                foreach (var curve in clip.positionCurves[axis])
                {
                    var t = curve.Key == "" ? transform : transform.Find(curve.Key);
                    if (t == null) continue;
                    var p = t.localPosition;
                    p[axis] = curve.Value.Evaluate(time);
                    t.localPosition = p;
                }
        }

        void Advance(float deltaTime)
        {
            foreach (var state in new List<LayerState>(layerStates.Values))
            {
                float before = state.seconds;
                state.seconds += deltaTime * speed;
                FireEvents(state, before);
            }
        }

        // The events of the state's clip whose time was passed this frame, sent to this object's scripts as the
        // engine sends them (a clip plays once; an event at 0 fires on the state's first frame).
        void FireEvents(LayerState state, float before)
        {
            var clip = StateClip(state);
            if (clip == null) return;
            foreach (var evt in clip.events)
            {
                bool passed = (evt.time > before || (evt.time == 0f && before == 0f)) && evt.time <= state.seconds;
                if (!passed) continue;
                evt.animatorStateInfo = GetCurrentAnimatorStateInfo(0);
                gameObject.SendMessage(evt.functionName, evt, evt.messageOptions);
                LayerState now;
                if (!layerStates.TryGetValue(0, out now) || now != state) return;
            }
        }
    }

    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class AnimatorControllerParameter
    {
        internal AnimatorControllerParameter(string name, int nameHash, AnimatorControllerParameterType type)
        {
            this.name = name ?? "";
            this.nameHash = nameHash;
            this.type = type;
        }

        public string name { get; }
        public int nameHash { get; }
        public AnimatorControllerParameterType type { get; }
    }

    public struct AnimatorStateInfo
    {
        int fullPath;
        int shortName;
        float normalized;
        float stateLength;

        internal AnimatorStateInfo(int fullPathHash, int shortNameHash, float normalizedTime, float length)
        {
            fullPath = fullPathHash;
            shortName = shortNameHash;
            normalized = normalizedTime;
            stateLength = length;
        }

        public int fullPathHash { get { return fullPath; } }
        public int shortNameHash { get { return shortName; } }
        public int nameHash { get { return fullPath; } }
        // Tags are part of the controller's data, which is not loaded here.
        public int tagHash { get { return 0; } }
        public float normalizedTime { get { return normalized; } }
        public float length { get { return stateLength; } }

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return fullPath != 0 && (hash == fullPath || hash == shortName);
        }

        public bool IsTag(string tag) { return tagHash != 0 && Animator.StringToHash(tag) == tagHash; }
    }

    public struct AnimatorTransitionInfo
    {
        public int fullPathHash { get { return 0; } }
        public int nameHash { get { return 0; } }
        public float normalizedTime { get { return 0f; } }
    }

    public struct AnimatorClipInfo
    {
        readonly AnimationClip clipValue;
        readonly float weightValue;

        internal AnimatorClipInfo(AnimationClip clip, float weight)
        {
            clipValue = clip;
            weightValue = weight;
        }

        public AnimationClip clip { get { return clipValue; } }
        public float weight { get { return weightValue; } }
    }
}
