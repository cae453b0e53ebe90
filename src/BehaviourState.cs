/// <summary>
/// Base of a state of a StateBasedBehaviour. Subclasses override the typed hooks; the untyped
/// IState / IBehaviourState members pass the context on to them (a context of another type
/// arrives as null). StateFlags are the bits a state stands for: RepresentesState(flag) is true
/// when any bit of flag is among them.
/// </summary>
public abstract class BehaviourState<TStateBehaviour> : IBehaviourState<TStateBehaviour>
    where TStateBehaviour : StateBasedBehaviour
{
    public virtual uint StateFlags { get { return 0; } }

    public virtual bool RepresentesState(uint stateFlag)
    {
        return (StateFlags & stateFlag) != 0;
    }

    public virtual void Enter(TStateBehaviour context)
    {
    }

    public virtual void Exit(TStateBehaviour context)
    {
    }

    public virtual void Update(TStateBehaviour context)
    {
    }

    public virtual void LateUpdate(TStateBehaviour context)
    {
    }

    public virtual void FixedUpdate(TStateBehaviour context)
    {
    }

    void IState.Enter(object context) { Enter(context as TStateBehaviour); }
    void IState.Exit(object context) { Exit(context as TStateBehaviour); }
    void IBehaviourState.Update(StateBasedBehaviour context) { Update(context as TStateBehaviour); }
    void IBehaviourState.LateUpdate(StateBasedBehaviour context) { LateUpdate(context as TStateBehaviour); }
    void IBehaviourState.FixedUpdate(StateBasedBehaviour context) { FixedUpdate(context as TStateBehaviour); }
}

/// <summary>
/// A state wrapped around an inner state: by default every hook and the state flags are the inner
/// state's, and a subclass overrides the hooks it changes.
/// </summary>
public abstract class CompositeBehaviourState<TInnerState, TStateBehaviour> : BehaviourState<TStateBehaviour>
    where TInnerState : class, IBehaviourState<TStateBehaviour>
    where TStateBehaviour : StateBasedBehaviour
{
    private readonly TInnerState _innerState;

    protected CompositeBehaviourState(TInnerState inner)
    {
        _innerState = inner;
    }

    public TInnerState InnerState { get { return _innerState; } }

    public override uint StateFlags { get { return _innerState.StateFlags; } }

    public override void Enter(TStateBehaviour context)
    {
        _innerState.Enter(context);
    }

    public override void Exit(TStateBehaviour context)
    {
        _innerState.Exit(context);
    }

    public override void Update(TStateBehaviour context)
    {
        _innerState.Update(context);
    }

    public override void LateUpdate(TStateBehaviour context)
    {
        _innerState.LateUpdate(context);
    }

    public override void FixedUpdate(TStateBehaviour context)
    {
        _innerState.FixedUpdate(context);
    }
}
