/*
 * Base state for every state of the first boss. On entry it finds the Boss001Ctrl on the state
 * machine's object and caches the animator's CharacterAnimationStateInfo. It then subscribes its
 * three HP handlers to the controller's damage request and to the HP controller's over and change
 * events. OnExit removes the same three subscriptions. Subclasses override the virtual handlers;
 * by default a damage request goes straight to HpCtrl.ReduceHP.
 */
using UnityEngine;

namespace Character.State.Boss
{
    public class BaseStateOfBoss001 : BaseState
    {
        protected Boss001Ctrl _controller;
        protected CharacterAnimationStateInfo _charAnimInfo;

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
            
            _controller = _stateMachine.GetComponent<Boss001Ctrl>();
            if (_controller == null)
            {
                Debug.LogError(_stateMachine.gameObject.name + " doesn't have a Boss001Ctrl component.");
                // Without a controller the machine is parked in DummyState, and the return skips
                // the HP subscriptions.
                _stateMachine.SetState(new DummyState());
                return;
            }
            
            _charAnimInfo = _controller.Animator.GetComponent<CharacterAnimationStateInfo>();
            if (_charAnimInfo == null)
            {
                Debug.LogError(_stateMachine.gameObject.name + " doesn't have a CharacterAnimationStateInfo component.");
            }
            
            // Each subscription here has a matching removal in OnExit, so a state left and entered
            // again is never subscribed twice.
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

        protected virtual void ReduceHPHandler(int reduceValue)
        {
            _controller.HpCtrl.ReduceHP(reduceValue);
        }

        protected virtual void HPOverHandler()
        {
            
        }

        protected virtual void HPChangedHandler(float HPChangeValue)
        {
            
        }
    }
}
