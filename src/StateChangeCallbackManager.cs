/*
 * Lets callers queue one-shot callbacks that run when a given animator next enters a state. The
 * first registration for an animator subscribes to its CharacterAnimationStateInfo entry event. If
 * the current clip has a length, it also starts a DOTween delay of clip length plus 0.03 seconds,
 * which fires the callbacks if the animator is still in the same state by then. When either
 * trigger fires, the callback list is copied, the animator is unregistered and unsubscribed, and
 * the callbacks run in registration order. Get creates the singleton on demand.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class StateChangeCallbackManager : MonoBehaviour
{

    // singleton
    // ----------------------------------------

    private static StateChangeCallbackManager Instance;

    /// <summary>
    /// An animator is a key here only while it is subscribed to its entry event.
    /// </summary>
    private IDictionary<Animator, IList<Action>> _registers;

    private void Awake()
    {
        // A second instance keeps _registers null, so its OnDestroy only clears Instance if
        // Instance points to it.
        if (Instance != null)
        {
            return;
        }

        Instance = this;
        Initial();
    }

    private void Initial()
    {
        _registers = new Dictionary<Animator, IList<Action>>();
    }

    private void OnDestroy()
    {
        if (_registers == null)
        {
            if (Instance == this)
            {
                Instance = null;
            }

            return;
        }

        CharacterAnimationStateInfo charToRegister;
        // release from the register animators
        foreach (var pair in _registers)
        {
            if (pair.Key == null)
            {
                continue;
            }

            charToRegister = pair.Key.GetComponent<CharacterAnimationStateInfo>();
            // Unsubscribes so animators that outlive this manager no longer call its handler.
            charToRegister.EnterStateChangeEvent -= EnterStateChangeHandler;
        }

        _registers.Clear();
        Instance = null;
    }

    public void RegisterOnNextAnimState(Animator animator, Action callback)
    {
        // The wrapper registers the real callback when the first trigger fires, so the callback
        // runs on the second trigger. For example, with states A, B and C, it runs on entering C.
        Action animationOverReRegisterCallback = () =>
        {
            this.Register(animator, callback);
        };

        this.Register(animator, animationOverReRegisterCallback);
    }

    /// <summary>
    /// 註冊Enter State Change事件, 當下一個動場進行時就呼叫, 並且只會callback一次依照註冊順序執行
    /// </summary>
    /// <param name="animator"></param>
    /// <param name="callback"></param>
    public void Register(Animator animator, Action callback)
    {
        // Only the first registration per animator sets up the subscription and the timer; later
        // ones just add to the list.
        if (_registers.ContainsKey(animator) == false)
        {
            CharacterAnimationStateInfo charToRegister = animator.GetComponent<CharacterAnimationStateInfo>();
            if(charToRegister == null)
            {
                Debug.LogError(animator.name + " doesn't have a CharacterAnimationStateInfo cmp.");
                return;
            }

            // 檢查fullPathHash也和callback時相同才算是同個動畫
            var id = animator.GetInstanceID() + ", " + animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
            var clips = animator.GetCurrentAnimatorClipInfo(0);
            // Example: a 1.2 s clip gives 1.23 s. No clip, or a null clip, gives 0, and then no
            // timer is started.
            var callbackTime = (clips.Length == 0 || clips[0].clip == null) ? 0 : clips[0].clip.length + 0.03f;

            if (callbackTime != 0)
            {
                // The tween changes no value and serves only as a delay for OnComplete.
                // SetUpdate(false) keeps it on scaled time.
                DOTween.To(
                    // getter only 
                    // use () => 0.0f or () => int.MaxValue will both worked
                    () => { return 0.0f; },
                    // setter only
                    (x) => { x = 0.0f; },
                    0, callbackTime).
                    SetUpdate(false).
                    OnComplete(() =>
                    {
                        var idRightNow = animator.GetInstanceID() + ", " + animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
                        // Matching instance id and state hash mean no transition happened during
                        // the delay. The -1 and 0 arguments are ignored by the handler.
                        if (id.CompareTo(idRightNow) == 0)
                        {
                            this.EnterStateChangeHandler(animator, -1, 0);
                        }
                    });

            }

            charToRegister.EnterStateChangeEvent += this.EnterStateChangeHandler;
            _registers.Add(animator, new List<Action>());
        }

        // Duplicates are allowed, so a delegate added twice runs twice.
        _registers[animator].Add(callback);
    }

    public void Unregister(Animator animator, Action callback)
    {
        if (_registers.ContainsKey(animator) == false)
        {
            return;
        }

        // Removes only the first matching occurrence. The animator stays subscribed even if its
        // list becomes empty.
        if (_registers[animator].Contains(callback))
        {
            _registers[animator].Remove(callback);
        }
    }

    private void EnterStateChangeHandler(Animator animator, int enterStateId, uint customStateId)
    {
        if (_registers.ContainsKey(animator) == false)
        {
            // 有可能, 只是用動畫做過渡而已, 並沒有要直接callback
            return;
        }

        // create a new List to prevent InvalidateOperationException
        IList<Action> newList = new List<Action>();
        foreach (Action callback in _registers[animator])
        {
            newList.Add(callback);
        }

        // clear callbacks, before we call callback()
        _registers[animator].Clear();

        // release animator's register
        var charToRegister = animator.GetComponent<CharacterAnimationStateInfo>();
        charToRegister.EnterStateChangeEvent -= EnterStateChangeHandler;
        // Removed before the callbacks run, so a callback that registers again starts a new
        // subscription and timer rather than joining this batch.
        _registers.Remove(animator);

        foreach (Action callback in newList)
        {
            callback();
        }
    }

    [ContextMenu("Debug_PrintRegisters")]
    private void Debug_PrintRegisters()
    {
        foreach (var pair in _registers)
        {
            if (pair.Key == null)
            {
                continue;
            }

            Debug.Log(pair.Key.name + ", registers: ");

            foreach (var callback in pair.Value)
            {
                Debug.Log(callback.Target + ", " + callback.Method.Name);
            }

            Debug.Log("------------------------------");
        }
    }

    /// <summary>
    /// Reuses or creates the shared named GameObject and adds the manager to it. Initial is called
    /// explicitly so _registers is set whether or not Awake already ran.
    /// </summary>
    public static StateChangeCallbackManager Get()
    {
        if (Instance == null)
        {
            GameObject hamsterdamManager = GameObject.Find(HamsterdamDefine.SINGLETON_NAME);

            if (hamsterdamManager == null)
            {
                hamsterdamManager = new GameObject();
                hamsterdamManager.name = HamsterdamDefine.SINGLETON_NAME;
            }

            Instance = hamsterdamManager.AddComponent<StateChangeCallbackManager>();
            Instance.Initial();
        }

        return Instance;
    }

}
