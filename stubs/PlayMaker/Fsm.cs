// Stand-in for PlayMaker (HutongGames.PlayMaker): an FSM keeps its variables, states and the last event; the graph itself is authored in scenes, so states and transitions are only those added here. Entering a state runs its actions (FsmStateAction.cs); when they have all finished, the FSM gets FINISHED.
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
        public UnityEngine.GameObject GameObject { get; set; }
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
                Enter(GetState(StartState));
            }
        }

        // Leaves the active state (its actions' OnExit) and enters the next: its actions start, and once all have
        // finished the FSM gets FINISHED.
        private void Enter(FsmState state)
        {
            if (state == null) return;
            if (activeState != null)
                foreach (FsmStateAction action in activeState.Actions) action.OnExit();
            activeState = state;
            foreach (FsmStateAction action in state.Actions)
            {
                action.Fsm = this;
                action.Finished = false;
            }
            foreach (FsmStateAction action in state.Actions)
            {
                if (activeState != state) return;
                action.OnEnter();
            }
            CheckFinished(state);
        }

        // One frame of the active state's actions that have not finished yet.
        public void Update()
        {
            FsmState state = activeState;
            if (state == null || System.Array.TrueForAll(state.Actions, a => a.Finished)) return;   // FINISHED was sent
            foreach (FsmStateAction action in state.Actions)
            {
                if (activeState != state) return;
                if (!action.Finished) action.OnUpdate();
            }
            CheckFinished(state);
        }

        private void CheckFinished(FsmState state)
        {
            if (activeState != state) return;
            foreach (FsmStateAction action in state.Actions)
                if (!action.Finished) return;
            Event("FINISHED");
        }

        public void SetState(string stateName)
        {
            Enter(GetState(stateName));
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
                    Enter(GetState(transition.ToState));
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

        // A copy of an FSM (Instantiate) gets its own states and actions.
        private FsmState()
        {
        }

        public Fsm Fsm { get; }
        public string Name { get; set; }

        private FsmStateAction[] actions = new FsmStateAction[0];

        public FsmStateAction[] Actions
        {
            get { return actions; }
            set { actions = value ?? new FsmStateAction[0]; }
        }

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
