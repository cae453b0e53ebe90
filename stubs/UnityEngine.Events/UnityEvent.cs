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

        // A copy, so listeners may add or remove listeners while being called.
        protected Delegate[] Snapshot()
        {
            return m_Listeners.ToArray();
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
