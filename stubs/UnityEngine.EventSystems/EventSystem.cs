// Stand-in for UnityEngine.EventSystems (EventSystem, UIBehaviour): keeps the selected object and sends select/deselect to its handlers.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public virtual bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }

    /// <summary>
    /// No input modules run here, so no pointer, drag or submit events are raised, and the
    /// selection changes only through SetSelectedGameObject.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        // The first enabled event system is the current one, as in Unity.
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;

        public static EventSystem current
        {
            get
            {
                s_Systems.RemoveAll(s => s == null);
                return s_Systems.Count > 0 ? s_Systems[0] : null;
            }
            set
            {
                int index = s_Systems.IndexOf(value);
                if (index >= 0)
                {
                    s_Systems.RemoveAt(index);
                    s_Systems.Insert(0, value);
                }
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        public bool alreadySelecting
        {
            get { return m_SelectionGuard; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Systems.Add(this);
        }

        protected override void OnDisable()
        {
            s_Systems.Remove(this);
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            if (selected == m_CurrentSelected)
            {
                m_SelectionGuard = false;
                return;
            }
            GameObject previous = m_CurrentSelected;
            EventDispatch.Send<IDeselectHandler>(previous, h => h.OnDeselect(pointer));
            m_CurrentSelected = selected;
            EventDispatch.Send<ISelectHandler>(selected, h => h.OnSelect(pointer));
            m_SelectionGuard = false;
        }
    }

    // Calls a handler interface on each active, enabled component of an object (what ExecuteEvents does).
    internal static class EventDispatch
    {
        public static bool Send<T>(GameObject target, System.Action<T> call) where T : class, IEventSystemHandler
        {
            if (target == null)
            {
                return false;
            }
            bool handled = false;
            foreach (Component c in target.GetComponents<Component>())
            {
                T handler = c as T;
                if (handler == null)
                {
                    continue;
                }
                Behaviour b = c as Behaviour;
                if (b != null && !(b.enabled && b.gameObject.activeInHierarchy))
                {
                    continue;
                }
                // An exception thrown by a handler leaves this loop and reaches the caller, so the
                // remaining components are skipped; Unity's ExecuteEvents logs the exception and
                // goes on to the next handler.
                call(handler);
                handled = true;
            }
            return handled;
        }
    }
}
