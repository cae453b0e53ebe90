/*
 * Extends the state contract with per-frame Update, LateUpdate and FixedUpdate hooks. The generic
 * form inherits both the base interfaces, so an implementer must provide the object-typed and the
 * context-typed overloads.
 */
using UnityEngine;

public interface IBehaviourState : IState
{
    void Update(StateBasedBehaviour context);
    void LateUpdate(StateBasedBehaviour context);
    void FixedUpdate(StateBasedBehaviour context);
}

public interface IBehaviourState<TStateBehaviour> : IState<TStateBehaviour>, IBehaviourState where TStateBehaviour : StateBasedBehaviour
{
    void Update(TStateBehaviour context);
    void LateUpdate(TStateBehaviour context);
    void FixedUpdate(TStateBehaviour context);
}
