// Stand-in for UnityEngine.Events (UnityEvent, UnityAction): runtime listeners kept in order and called by Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Runtime listeners are not serialized: the list is readonly so a clone made by Instantiate starts
    // with an empty one (as in Unity).
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        private readonly List<Delegate> m_Listeners = new List<Delegate>();

        protected void AddDelegate(Delegate call)
        {
            if (call != null)
            {
                m_Listeners.Add(call);
            }
        }

        protected void RemoveDelegate(Delegate call)
        {
            if (call == null)
            {
                return;
            }
            // Removes every registration of the same target and method.
            m_Listeners.RemoveAll(d => d.Equals(call));
        }

        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }

        // The listeners wired in the inspector (persistent calls): kept as their target object and method, serialized
        // with the event, so a clone made by Instantiate calls the clone's target. Called before the runtime ones.
        [Serializable]
        sealed class PersistentCall
        {
            public Object target;
            public System.Reflection.MethodInfo method;
            public Type delegateType;
        }

        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// <summary>The host's side (what the scene or prefab file holds): a listener wired in the inspector; its
        /// target must be a scene object.</summary>
        public void AddPersistentListener(Delegate call)
        {
            m_PersistentCalls.Add(new PersistentCall { target = (Object)call.Target, method = call.Method, delegateType = call.GetType() });
        }

        // A copy, so listeners may add or remove listeners while being called.
        protected Delegate[] Snapshot()
        {
            var calls = new List<Delegate>();
            foreach (var p in m_PersistentCalls)
                if (p.target) calls.Add(Delegate.CreateDelegate(p.delegateType, p.target, p.method));
            calls.AddRange(m_Listeners);
            return calls.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveDelegate(call);
        }

        public void Invoke()
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveDelegate(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
