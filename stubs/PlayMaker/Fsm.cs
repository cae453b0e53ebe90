// Stand-in for PlayMaker (HutongGames.PlayMaker): an FSM keeps its variables, states and the last event; the graph itself is authored in scenes, so states and transitions are only those added here.
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
    public class Fsm
    {
        private FsmState[] states = new FsmState[0];
        private FsmState activeState;

        public Fsm()
        {
            Name = "FSM";
            StartState = string.Empty;
            Variables = new FsmVariables();
        }

        public string Name { get; set; }
        public string StartState { get; set; }
        public FsmVariables Variables { get; set; }
        public FsmEvent LastEvent { get; private set; }

        public FsmState[] States
        {
            get { return states; }
            set { states = value ?? new FsmState[0]; }
        }

        public FsmState ActiveState
        {
            get { return activeState; }
        }

        public string ActiveStateName
        {
            get { return activeState == null ? string.Empty : activeState.Name; }
        }

        public FsmState GetState(string stateName)
        {
            foreach (FsmState state in states)
            {
                if (state.Name == stateName)
                {
                    return state;
                }
            }
            return null;
        }

        public void Start()
        {
            if (activeState == null)
            {
                activeState = GetState(StartState);
            }
        }

        public void SetState(string stateName)
        {
            FsmState state = GetState(stateName);
            if (state != null)
            {
                activeState = state;
            }
        }

        public void Event(string eventName)
        {
            Event(FsmEvent.GetFsmEvent(eventName));
        }

        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent == null)
            {
                return;
            }
            LastEvent = fsmEvent;
            if (activeState == null)
            {
                return;
            }
            foreach (FsmTransition transition in activeState.Transitions)
            {
                if (transition.EventName == fsmEvent.Name)
                {
                    FsmState next = GetState(transition.ToState);
                    if (next != null)
                    {
                        activeState = next;
                    }
                    return;
                }
            }
        }
    }

    public class FsmState
    {
        private FsmTransition[] transitions = new FsmTransition[0];

        public FsmState(Fsm fsm)
        {
            Fsm = fsm;
            Name = string.Empty;
        }

        public Fsm Fsm { get; private set; }
        public string Name { get; set; }

        public FsmTransition[] Transitions
        {
            get { return transitions; }
            set { transitions = value ?? new FsmTransition[0]; }
        }
    }

    public class FsmTransition
    {
        public FsmEvent FsmEvent { get; set; }
        public string ToState { get; set; }

        public string EventName
        {
            get { return FsmEvent == null ? string.Empty : FsmEvent.Name; }
        }
    }

    public class FsmEvent
    {
        private static readonly Dictionary<string, FsmEvent> events = new Dictionary<string, FsmEvent>();

        public FsmEvent(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        // Events are shared by name, as PlayMaker's global event list does.
        public static FsmEvent GetFsmEvent(string eventName)
        {
            if (eventName == null)
            {
                return null;
            }
            FsmEvent fsmEvent;
            if (!events.TryGetValue(eventName, out fsmEvent))
            {
                fsmEvent = new FsmEvent(eventName);
                events[eventName] = fsmEvent;
            }
            return fsmEvent;
        }
    }
}
