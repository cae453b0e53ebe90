// Stand-in for PlayMaker's state actions (HutongGames.PlayMaker.FsmStateAction and a few of its actions): the actions a
// state of an FSM graph holds run when the state is entered and each frame until they finish; when all have finished,
// the FSM gets its FINISHED event. The graphs are authored with the prefabs (the host builds them as the assets hold them).
using System;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; internal set; }
        public GameObject Owner { get { return Fsm == null ? null : Fsm.GameObject; } }
        public bool Finished { get; internal set; }

        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnExit() { }

        public void Finish()
        {
            Finished = true;
        }

        // A variable an action names is the FSM's own variable of that name (each FSM instance has its own).
        protected FsmFloat Variable(FsmFloat v)
        {
            FsmFloat own = v == null || v.Name == "" ? null : Fsm.Variables.FindFsmFloat(v.Name);
            return own ?? v;
        }
    }
}

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>Sends a message to the FSM's owner (or the given object), as the SendMessage action does.</summary>
    public class SendMessage : FsmStateAction
    {
        public GameObject gameObject;
        public string functionName;

        public override void OnEnter()
        {
            (gameObject != null ? gameObject : Owner).SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
            Finish();
        }
    }

    /// <summary>Stores a float property (or field) of the owner's scripts in an FSM variable, as GetProperty does.</summary>
    public class GetProperty : FsmStateAction
    {
        public string propertyName;
        public FsmFloat storeResult;

        public override void OnEnter()
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var c in Owner.GetComponents<Component>())
            {
                var p = c.GetType().GetProperty(propertyName, all);
                var f = p == null ? c.GetType().GetField(propertyName, all) : null;
                if (p == null && f == null) continue;
                Variable(storeResult).Value = Convert.ToSingle(p != null ? p.GetValue(c) : f.GetValue(c));
                break;
            }
            Finish();
        }
    }

    /// <summary>Waits the time (game time, or real time), then finishes and sends its finish event if it has one.</summary>
    public class Wait : FsmStateAction
    {
        public FsmFloat time;
        public FsmEvent finishEvent;
        public bool realTime;
        float _elapsed;

        public override void OnEnter()
        {
            _elapsed = 0f;
            if (Variable(time).Value <= 0f) Done();
        }

        public override void OnUpdate()
        {
            _elapsed += realTime ? Time.unscaledDeltaTime : Time.deltaTime;
            if (_elapsed >= Variable(time).Value) Done();
        }

        void Done()
        {
            Finish();
            if (finishEvent != null) Fsm.Event(finishEvent);
        }
    }

    /// <summary>Adds to a float variable, once or every frame (then it never finishes), as FloatAdd does.</summary>
    public class FloatAdd : FsmStateAction
    {
        public FsmFloat floatVariable;
        public float add;
        public bool everyFrame;

        public override void OnEnter()
        {
            OnUpdate();
            if (!everyFrame) Finish();
        }

        public override void OnUpdate()
        {
            Variable(floatVariable).Value += add;
        }
    }
}
