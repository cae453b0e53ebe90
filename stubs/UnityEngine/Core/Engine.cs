// Stand-in for the engine's player loop: the registry of live objects, the script lifecycle, coroutines, Invoke,
// Destroy at the end of the frame, Instantiate, scene loading and the frame step that the host (Player, tests) calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame advances time by exactly this step, whatever real time passed, unlike Unity,
        /// where deltaTime measures the actual frame.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static string pendingScene;
        static int suspended;
        static List<MonoBehaviour> sceneWakes;
        static float fixedAccumulator;
        internal static bool CreatingAsset;

        class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float due, repeat;
        }

        /// <summary>True once Application.Quit was called.</summary>
        public static bool QuitRequested { get; internal set; }
        public static string ActiveScene { get; private set; } = "";
        public static IEnumerable<string> SceneNames { get { return sceneOrder; } }

        public static void RegisterScene(string name, Action builder)
        {
            if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
            sceneBuilders[name] = builder;
        }

        /// <summary>Adds a component as a scene object's: its serialized fields get the values that Unity's
        /// deserializer would give them before Awake runs.</summary>
        public static T AddSceneComponent<T>(GameObject go) where T : Component
        {
            return (T)AddSceneComponent(go, typeof(T));
        }
        public static Component AddSceneComponent(GameObject go, Type type)
        {
            return AddComponent(go, type, SerializedFields.Fill);
        }

        /// <summary>Creates a root GameObject holding a scene script, as a scene would.</summary>
        public static T CreateSceneObject<T>(string name) where T : Component
        {
            return AddSceneComponent<T>(new GameObject(name));
        }

        /// <summary>Builds an asset (a prefab): its objects are not in the scene and their scripts don't run.</summary>
        public static GameObject CreateAsset(Func<GameObject> builder)
        {
            bool before = CreatingAsset;
            CreatingAsset = true;
            try { return builder(); }
            finally { CreatingAsset = before; }
        }

        /// <summary>Destroys every object and clears timers, queues and time (a fresh start, for tests).</summary>
        public static void Reset()
        {
            // Objects made while the others are torn down (a handler that adds its raiser) go in a further pass.
            for (int pass = 0; pass < 3; pass++)
                foreach (var go in objects.ToArray()) if (go && go.transform.parent == null) DestroyGameObject(go);
            objects.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); operations.Clear();
            pendingScene = null; ActiveScene = ""; QuitRequested = false; fixedAccumulator = 0f;
            Time.Reset();
            Input.Reset();
        }

        internal static void RequestScene(string name, AsyncOperation op)
        {
            if (!sceneBuilders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pendingScene = name;
            if (op != null) { op.onActivate = () => LoadPending(); operations.Add(op); }
        }

        internal static int SceneIndex(string name) { return sceneOrder.IndexOf(name); }
        internal static string SceneName(int index) { return index >= 0 && index < sceneOrder.Count ? sceneOrder[index] : null; }

        static void LoadPending()
        {
            if (pendingScene == null) return;
            string name = pendingScene;
            pendingScene = null;
            foreach (var go in objects.ToArray())
                if (go && go.transform.parent == null && !go.keptOnLoad) DestroyGameObject(go);
            ActiveScene = name;
            Time.levelLoaded = Time.time;
            // A loaded scene holds all its objects before any of them wakes: the builder's scripts wake after it returns,
            // in the order they came in.
            sceneWakes = new List<MonoBehaviour>();
            try { sceneBuilders[name](); }
            finally
            {
                var wakes = sceneWakes;
                sceneWakes = null;
                foreach (var mb in wakes) if (mb && mb.gameObject.activeInHierarchy) Awaken(mb);
            }
            SceneManagement.SceneManager.RaiseLoaded(name);
        }

        /// <summary>Runs frames one after another.</summary>
        public static void Step(int frames)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        /// <summary>Runs one frame: scene load, Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate,
        /// end-of-frame coroutines, then the objects destroyed during the frame go.</summary>
        public static void Step()
        {
            if (operations.Count == 0) LoadPending();
            Time.Advance(FrameTime);
            Input.BeginFrame();

            fixedAccumulator += Time.deltaTime;
            // Catch-up is capped at five FixedUpdate passes per frame, whereas Unity bounds it
            // through Time.maximumDeltaTime. With the default fixed step of 0.02 and a frame of
            // 1/60, a frame usually runs zero or one pass.
            for (int n = 0; fixedAccumulator >= Time.fixedDeltaTime && n < 5; n++)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                foreach (var mb in Running()) Call(mb, "FixedUpdate");
            }
            foreach (var mb in Running()) Call(mb, "Update");
            RunInvokes();
            RunCoroutines(false);
            // An async load finishes on the first frame that its activation is allowed, without
            // the frames Unity spends loading.
            foreach (var op in operations.ToArray()) if (op.TryFinish()) operations.Remove(op);
            foreach (var mb in Running()) Call(mb, "LateUpdate");
            RunCoroutines(true);

            foreach (var item in destroyQueue.ToArray())
            {
                if (item.Value > Time.time) continue;
                destroyQueue.Remove(item);
                if (item.Key) item.Key.DestroyNow();
            }
            Input.EndFrame();
        }

        // The scripts whose Update runs this frame; Start is called first for those not started yet.
        static List<MonoBehaviour> Running()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects.ToArray())
            {
                if (!go || !go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb == null || !mb || !mb.enabled || !mb.awoken) continue;
                    if (!mb.started)
                    {
                        mb.started = true;
                        var r = Call(mb, "Start") as IEnumerator;
                        if (r != null && mb) StartCoroutine(mb, r, null);
                    }
                    if (mb && mb.enabled && go.activeInHierarchy) list.Add(mb);
                }
            }
            return list;
        }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(o => o); }

        internal static GameObject Find(string path)
        {
            bool rootOnly = path.StartsWith("/");
            var parts = path.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var go in objects)
            {
                if (!go || !go.activeInHierarchy || go.name != parts[0]) continue;
                if (rootOnly && go.transform.parent != null) continue;
                if (parts.Length == 1) return go;
                var t = FindActive(go.transform, parts[1]);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        // A path below an object through active children only (an inactive child of the same name is passed over).
        static Transform FindActive(Transform parent, string path)
        {
            var parts = path.Split(new[] { '/' }, 2);
            foreach (Transform child in parent)
            {
                if (child.name != parts[0] || !child.gameObject.activeInHierarchy) continue;
                var t = parts.Length == 1 ? child : FindActive(child, parts[1]);
                if (t != null) return t;
            }
            return null;
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
                return objects.Where(g => g && (includeInactive || g.activeInHierarchy)).Cast<Object>().ToList();
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                return ScriptableObject.live.Where(o => o && type.IsInstanceOfType(o)).Cast<Object>().ToList();
            return objects.Where(g => g && (includeInactive || g.activeInHierarchy))
                .SelectMany(g => g.components).Where(c => c && type.IsInstanceOfType(c)).Cast<Object>().ToList();
        }

        // ---- lifecycle ----

        internal static Component AddComponent(GameObject go, Type type, Action<Component> beforeAwake)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            foreach (var required in RequiredComponents(type))
                if (go.GetComponent(required) == null) AddComponent(go, required, beforeAwake);
            var c = (Component)Activator.CreateInstance(type, true);
            c.name = go.name;
            if (c is Transform t) ReplaceTransform(go, t);
            else go.Attach(c);
            beforeAwake?.Invoke(c);
            if (go.activeInHierarchy && !go.isAsset && suspended == 0)
            {
                if (c is MonoBehaviour mb) Wake(mb);
                else if (c is ParticleSystem ps) ps.Awoken();
            }
            return c;
        }

        static IEnumerable<Type> RequiredComponents(Type type)
        {
            foreach (var a in type.GetCustomAttributes(true))
            {
                if (a.GetType().Name != "RequireComponent") continue;
                foreach (var f in a.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.FieldType == typeof(Type) && f.GetValue(a) is Type req && typeof(Component).IsAssignableFrom(req) && !req.IsAbstract) yield return req;
            }
        }

        static void ReplaceTransform(GameObject go, Transform t)
        {
            var old = go.transform;
            t.owner = go;
            go.components[0] = t;
            t.localPosition = old.localPosition; t.localRotation = old.localRotation; t.localScale = old.localScale;
            foreach (Transform child in old.children.ToArray()) child.SetParentRaw(t);
            old.ReplaceInParent(t);
            old.destroyed = true;
        }

        static void Wake(MonoBehaviour mb)
        {
            if (sceneWakes != null) sceneWakes.Add(mb);
            else Awaken(mb);
        }

        static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb && mb.enabled && !mb.onEnableCalled && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnableCalled) return;
            mb.onEnableCalled = false;
            Call(mb, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || b.gameObject == null || !b.gameObject.activeInHierarchy || b.gameObject.isAsset || suspended > 0) return;
            if (b.enabled) Wake(mb);
            else Disable(mb);
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            if (go.isAsset || suspended > 0) return;
            if (nowActive) foreach (var ps in go.components.OfType<ParticleSystem>().ToArray()) ps.Awoken();
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!mb) continue;
                if (nowActive) Wake(mb);
                else { Disable(mb); StopCoroutines(mb, c => true); }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) HierarchyActiveChanged(child.gameObject, nowActive);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray()) if (mb) Disable(mb);
            foreach (Transform child in go.transform.children.ToArray()) DestroyGameObject(child.gameObject);
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                if (mb && mb.awoken && !go.isAsset) Call(mb, "OnDestroy");
            foreach (var c in go.components) { c.destroyed = true; Forget(c); }
            go.transform.SetParentRaw(null);
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.gameObject.name + "'."); return; }
            if (c is MonoBehaviour mb)
            {
                Disable(mb);
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
            c.gameObject?.components.Remove(c);
            Forget(c);
        }

        static void Forget(Component c)
        {
            coroutines.RemoveAll(co => co.owner == c);
            invokes.RemoveAll(i => i.target == c);
        }

        // ---- magic methods and messages ----

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            Dictionary<string, MethodInfo> cache;
            if (!methodCache.TryGetValue(type, out cache)) methodCache[type] = cache = new Dictionary<string, MethodInfo>();
            string key = name + "/" + parameters;
            MethodInfo found;
            if (cache.TryGetValue(key, out found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition);
            cache[key] = found;
            return found;
        }

        internal static object CallScript(object target, string name)
        {
            var m = FindMethod(target.GetType(), name, 0);
            return m == null ? null : Invoke(target, m, null);
        }

        static object Call(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, 0);
            return m == null ? null : Invoke(mb, m, null);
        }

        static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(m.IsStatic ? null : target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        /// <summary>Calls methodName on each script of the object (as SendMessage and animation events do).</summary>
        internal static bool Message(GameObject go, string methodName, object value)
        {
            bool any = false;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!mb) continue;
                var one = FindMethod(mb.GetType(), methodName, 1);
                var none = FindMethod(mb.GetType(), methodName, 0);
                if (one != null && (value != null || none == null))
                {
                    var p = one.GetParameters()[0].ParameterType;
                    object arg = value;
                    // An animation event sent by name carries its argument in an AnimationEvent.
                    if (p == typeof(AnimationEvent) && !(arg is AnimationEvent))
                        arg = new AnimationEvent { functionName = methodName, stringParameter = arg as string ?? "" };
                    // A clip's event calling a function of another parameter type passes its value of that type.
                    else if (arg is AnimationEvent evt && p != typeof(AnimationEvent))
                        arg = typeof(Object).IsAssignableFrom(p) ? (p.IsInstanceOfType(evt.objectReferenceParameter) ? evt.objectReferenceParameter : null)
                            : p == typeof(string) ? evt.stringParameter : p == typeof(float) ? (object)evt.floatParameter : p == typeof(int) ? (object)evt.intParameter : arg;
                    // A trigger or collision sent by name names the other object: its GameObject or its component.
                    if (arg is string other && (p == typeof(GameObject) || typeof(Component).IsAssignableFrom(p)) && Find(other) is GameObject og)
                        arg = p == typeof(GameObject) ? (object)og : og.GetComponentInChildren(p);
                    if (arg == null) arg = p.IsValueType ? Activator.CreateInstance(p) : null;
                    else if (!p.IsInstanceOfType(arg))
                    {
                        try { arg = p.IsEnum ? Enum.ToObject(p, arg) : Convert.ChangeType(arg, p); }
                        catch (Exception) { if (none == null) { Debug.LogError("Failed to call function " + methodName + " of class " + mb.GetType().Name); continue; } arg = null; one = null; }
                    }
                    if (one != null) { Invoke(mb, one, new[] { arg }); any = true; continue; }
                }
                if (none != null) { Invoke(mb, none, null); any = true; }
            }
            return any;
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            invokes.Add(new Invocation { target = mb, method = method, due = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvokes(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => i.target == mb && (method == null || i.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return invokes.Any(i => i.target == mb && (method == null || i.method == method));
        }
        static void RunInvokes()
        {
            foreach (var i in invokes.OrderBy(x => x.due).ToArray())
            {
                if (!invokes.Contains(i) || i.due > Time.time) continue;
                if (!i.target) { invokes.Remove(i); continue; }
                if (i.repeat > 0f) i.due += i.repeat; else invokes.Remove(i);
                var m = FindMethod(i.target.GetType(), i.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
                else Invoke(i.target, m, null);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner && which(c)).ToArray()) { c.done = true; coroutines.Remove(c); }
        }

        static void Advance(Coroutine c)
        {
            while (c.stack.Count > 0 && !c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); break; }
                if (c.done) return;
                if (!moved) { c.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                c.waitingOn = y;
                c.resumeFrame = Time.frameCount;
                if (y is WaitForSeconds w) c.resumeTime = Time.time + w.seconds;
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || !coroutines.Contains(c)) continue;
                if (!c.owner) { coroutines.Remove(c); continue; }
                var y = c.waitingOn;
                bool ready;
                // WaitForFixedUpdate has no case of its own, so it falls to the last branch and
                // resumes like a yielded null after the next Update. Unity resumes it after the
                // next FixedUpdate pass instead.
                if (y is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (c.resumeFrame >= Time.frameCount) ready = false;
                else if (y is WaitForSeconds) ready = Time.time >= c.resumeTime;
                else if (y is CustomYieldInstruction cy) ready = !cy.keepWaiting;
                else if (y is Coroutine other) ready = other.done;
                else if (y is AsyncOperation op) ready = op.isDone;
                else ready = true;
                if (ready) Advance(c);
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null) return SerializedFields.CopyObject(original);

            var map = new Dictionary<Object, Object>();
            suspended++;
            GameObject root;
            try
            {
                root = CloneTree(srcRoot, map);
                root.name = srcRoot.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component src && !(src is Transform)) SerializedFields.Copy(src, (Component)pair.Value, map);
                if (parent != null) root.transform.SetParentRaw(parent);
                if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation.Value; }
                else if (parent != null && worldPositionStays)
                {
                    root.transform.position = srcRoot.transform.position;
                    root.transform.rotation = srcRoot.transform.rotation;
                }
            }
            finally { suspended--; }
            if (root.activeInHierarchy) HierarchyActiveChanged(root, true);
            foreach (var copy in map.Values) if (copy is Animator animator) animator.Follow();
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            bool asset = CreatingAsset;
            CreatingAsset = false;
            var go = new GameObject(src.name);
            CreatingAsset = asset;
            go.tag = src.tag;
            go.layer = src.layer;
            if (!src.activeSelf) go.SetActive(false);
            map[src] = go;
            foreach (var c in src.components)
            {
                if (!c) continue;
                if (c is Transform st)
                {
                    Transform t = go.transform;
                    if (st.GetType() != typeof(Transform)) { t = (Transform)AddComponent(go, st.GetType(), null); SerializedFields.Copy(st, t, map); }
                    t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
                    map[st] = t;
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.name = go.name;
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children.ToArray())
                CloneTree(child.gameObject, map).transform.SetParentRaw(go.transform);
            return go;
        }
    }
}
