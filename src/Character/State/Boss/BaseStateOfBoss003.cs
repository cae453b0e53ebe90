/*
 * Base state for the third boss's states. It follows the same lifecycle as the first boss's base:
 * find the controller or fall back to DummyState, cache the animation info, subscribe the HP
 * handlers on entry and remove them on exit. Unlike that base, ReduceHPHandler takes a float and
 * does nothing by default. Damage requests therefore change HP only where a subclass overrides it.
 */
using UnityEngine;

namespace Character.State.Boss
{
    public class BaseStateOfBoss003 : BaseState
    {
        protected Boss003Ctrl _controller;
        protected CharacterAnimationStateInfo _charAnimInfo;

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);

            _controller = _stateMachine.GetComponent<Boss003Ctrl>();
            if (_controller == null)
            {
                Debug.LogError(_stateMachine.gameObject.name + " doesn't have a Boss003Ctrl component.");
                // The return skips the subscriptions, so no HP callback reaches this state.
                _stateMachine.SetState(new DummyState());
                return;
            }
            
            _charAnimInfo = _controller.Animator.GetComponent<CharacterAnimationStateInfo>();
            if (_charAnimInfo == null)
            {
                Debug.LogError(_stateMachine.gameObject.name + " doesn't have a CharacterAnimationStateInfo component.");
            }

            _controller.ReduceHPEvent += ReduceHPHandler;
            _controller.HpCtrl.HPOverEvent += HPOverHandler;
            _controller.HpCtrl.HPChangeEvent += HPChangedHandler;
        }
        
        internal override void OnExit()
        {
            base.OnExit();
            
            _controller.ReduceHPEvent -= ReduceHPHandler;
            _controller.HpCtrl.HPOverEvent -= HPOverHandler;
            _controller.HpCtrl.HPChangeEvent -= HPChangedHandler;
        }
        public override void Update()
        {
            base.Update();
        }
        
        protected virtual void HPOverHandler()
        {
            
        }
        
        /// <summary>
        /// An empty default means a ReduceHPEvent is swallowed unless the concrete state forwards
        /// it to HpCtrl.
        /// </summary>
        protected virtual void ReduceHPHandler(float reduceValue)
        {
            
        }
        
        protected virtual void HPChangedHandler(float HPChangeValue)
        {
            
        }
    }
}
