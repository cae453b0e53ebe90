/*
 * Runs a MonoBehaviour state machine that passes Unity's Update, FixedUpdate and LateUpdate calls
 * to whichever BaseState is current. Every transition goes through SetState(BaseState). The
 * outgoing state gets OnExit, then the new state gets OnEnter with the machine passed in, then
 * OnPostEnter. A state keeps that machine reference so it can ask for its own transition by type.
 * CharacterStateMachine chooses its first state in Start from a serialized name, which the manager
 * turns into a full type name.
 */
using UnityEngine;
using System;

#region base

public class BaseState {
    /// <summary>
    /// Assigned only in OnEnter, so SetState(Type) works only after the machine has entered this
    /// state.
    /// </summary>
    protected BaseStateMachine _stateMachine;

    protected string name;
    public string Name {
        get { return name; }
    }

    public BaseState()
    {
        // This is the namespace-qualified type name, which appears in debug logs and in
        // CharacterStateMachine's debug field.
        name = GetType().FullName;
    }

    /// <summary>
    /// Overrides must call base, or _stateMachine stays unset and SetState(Type) cannot reach the
    /// machine.
    /// </summary>
    internal virtual void OnEnter(BaseStateMachine sm) {
        _stateMachine = sm;
    }
    
    /// <summary>
    /// By the time this runs, the machine has already swapped _currentState and OnEnter has
    /// returned, so this state is now the current one.
    /// </summary>
    internal virtual void OnPostEnter() {

    }
    
    internal virtual void OnExit() {

    }

    public virtual void Update() {

    }

    public virtual void FixedUpdate() {

    }

    public virtual void LateUpdate() {

    }

    /// <summary>
    /// Creates a fresh instance through the type's parameterless constructor. A type that is not a
    /// BaseState still gets built, but the cast yields null, so the request is logged and dropped.
    /// </summary>
    protected void SetState(Type type) {
        var instance = Activator.CreateInstance(type) as BaseState;
        if (instance == null) {
            Debug.LogError("'" + type.Name + "'" + " is not a BaseState.");
            return;
        }
        _stateMachine.SetState(instance);
    }
}

public class BaseStateMachine : MonoBehaviour {
    [SerializeField]
    private bool _debugFeatures;

    protected BaseState _previousState;
    protected BaseState _currentState;

    public BaseState GetCurrentState() {
        return _currentState;
    }

    #region unity methods

    /// <summary>
    /// Both fields start as DummyState, so SetState's Name and OnExit calls and the forwarded
    /// Update calls never hit null before the first real state.
    /// </summary>
    protected virtual void Awake() {
        _previousState = new DummyState();
        _currentState = new DummyState();
    }

    /// <summary>
    /// Moving to a DummyState on destroy gives the live state its OnExit call.
    /// </summary>
    protected virtual void OnDestroy() {
        SetState(new DummyState());
    }

    #endregion

    public virtual void SetState(Type type) {
        var instance = Activator.CreateInstance(type) as BaseState;
        if (instance == null) {
            Debug.LogError("'" + type.Name + "'" + " is not a BaseState.");
            return;
        }
        SetState(instance);
    }

    public virtual void SetState(BaseState state) {
        if (state == null) {
            return;
        }

        if (_debugFeatures) {
            Debug.Log("<color=#51B735>" + _currentState.Name + "OnExit" + "</color>");
            Debug.Log("<color=#40DF15>" + state.Name + "OnEnter" + "</color>");
        }

        // The machine is still in the old state while it runs OnExit, and the new state is
        // installed before its OnEnter. Passing the current instance again re-runs both hooks on
        // it and makes previous equal current.
        _previousState = _currentState;

        _currentState.OnExit();
        _currentState = state;
        _currentState.OnEnter(this);
        _currentState.OnPostEnter();
    }

    /// <summary>
    /// This is an exact type match, so a subclass of T returns false.
    /// </summary>
    public bool IsInState<T>() {
        return _currentState.GetType() == typeof(T);
    }

    public bool CheckPreviousState<T>() {
        return _previousState.GetType() == typeof(T);
    }

    /// <summary>
    /// Compares by reference, not by type.
    /// </summary>
    public bool EqualCurrentState(BaseState state) {
        return _currentState == state;
    }

    protected void Update() {
        _currentState.Update();
    }

    protected void FixedUpdate() {
        _currentState.FixedUpdate();
    }

    protected void LateUpdate() {
        _currentState.LateUpdate();
    }
}

public class CharacterStateMachine : BaseStateMachine {
    [SerializeField]
    protected string _initialState;

    [SerializeField]
    protected string _debugStateName;

    protected virtual void Start() {
        // Only null is rejected here; an empty string passes through to the name lookup.
        if (_initialState == null) {
            Debug.LogError(gameObject.name + "'s StateMachine doesn't have a initial State.");
            return;
        }

        var type = PrototypePhase4Manager.Instance.GetStateFullTypeByName(_initialState);
        var instance = Activator.CreateInstance(System.Type.GetType(type)) as BaseState;
        SetState(instance);
    }

    public string DebugName {
        get { return _debugStateName; }
    }

    /// <summary>
    /// Copies the entered state's name into the serialized field so it shows in the inspector.
    /// </summary>
    public override void SetState(BaseState state) {
        base.SetState(state);
        _debugStateName = state.Name;
    }
}

#endregion

#region custom state

/// <summary>
/// Start only overwrites the name without building a state, and SetState ignores every call, so
/// this machine stays on the DummyState from Awake.
/// </summary>
public class DummyStateMachine : CharacterStateMachine {
    protected override void Start() {
        _initialState = "DummyStateMachine";
    }

    public override void SetState(BaseState state) {
        return;
    }
}

public class DummyState : BaseState {}


#endregion
