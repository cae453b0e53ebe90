/*
 * State contract with enter and exit hooks and uint flags; the generic form adds Enter and Exit
 * overloads typed to the context.
 */
using UnityEngine;

public interface IState
{
    // State Switching methods
    void Enter(object context);
    void Exit(object context);

    bool RepresentesState(uint stateFlag);
    uint StateFlags { get; }
}

public interface IState<TContext> : IState
{
    void Enter(TContext context);
    void Exit(TContext context);
}
