/*
 * Turns animator float parameters into callbacks and keeps listed bool parameters reset. Each
 * configured AnimatorEvent names a float parameter; every LateUpdate compares that parameter with
 * last frame's value. When it leaves exactly 0, the listeners registered for that name receive the
 * Animator and the stored AnimationEvent. Bools named in triggers are set back to false at the end
 * of each LateUpdate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AnimatorEvent
{
    public string name = string.Empty;
    public float floatParameter = 0;
    public int intParameter = 0;
    public string stringParameter = string.Empty;
    public UnityEngine.Object objectReferenceParameter = null;
    public SendMessageOptions messageOptions = SendMessageOptions.DontRequireReceiver;

    /// <summary>
    /// Copies every argument field except name, which instead serves as the dictionary key in
    /// AnimatorEventManager.
    /// </summary>
    public AnimationEvent ToAnimationEvent()
    {
        return new AnimationEvent()
        {
            floatParameter = floatParameter,
            intParameter = intParameter,
            stringParameter = stringParameter,
            objectReferenceParameter = objectReferenceParameter,
            messageOptions = messageOptions
        };
    }
}

public class AnimatorEventManager : MonoBehaviour
{
    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private AnimatorEvent[] events;

    [SerializeField]
    private string[] triggers;

    [SerializeField]
    private bool reload;

    private Dictionary<string, AnimationEvent> _eventArguments = new Dictionary<string, AnimationEvent>();

    /// <summary>
    /// Holds the last seen value per event name; an entry appears only after the first LateUpdate,
    /// so no callback fires on that first frame.
    /// </summary>
    private Dictionary<string, float> _eventStates = new Dictionary<string, float>();

    private HashSet<int> _hashedTriggers = new HashSet<int>();

    private Dictionary<string, System.Action<Animator, AnimationEvent>> _eventCallbacks = new Dictionary<string, System.Action<Animator, AnimationEvent>>();

    // Use this for initialization
    private void Awake()
    {
        if (_animator == null)
        {
            _animator = GetComponentInChildren<Animator>();
        }

        if (_animator == null)
        {
            Debug.LogError("Can't find Animator component.");
        }

        // Dictionary.Add throws on a repeated key, so event names must be unique.
        foreach (var e in events)
        {
            _eventArguments.Add(e.name, e.ToAnimationEvent());
        }

        foreach (var triggerName in triggers)
        {
            _hashedTriggers.Add(Animator.StringToHash(triggerName));
        }
    }

    private void LateUpdate()
    {
        // While reload stays set, the arguments are rebuilt from the Inspector array every frame,
        // picking up edits made during play.
        if (reload)
        {
            _eventArguments.Clear();

            foreach (var e in events)
            {
                _eventArguments.Add(e.name, e.ToAnimationEvent());
            }
        }

        foreach (var eventName in _eventArguments.Keys)
        {
            float value = _animator.GetFloat(eventName);
            float oldValue = -1;

            // Fires only on a change away from exactly 0: 0 to 0.5 fires, 0.5 to 1 and 1 to 0 do
            // not, and a later 0 to 0.3 fires again.
            if (_eventStates.TryGetValue(eventName, out oldValue) && oldValue != value && oldValue == 0)
            {
                System.Action<Animator, AnimationEvent> callback = null;

                if (_eventCallbacks.TryGetValue(eventName, out callback))
                {
                    // Removing the last listener leaves a null delegate in the dictionary, hence
                    // this check.
                    if (callback != null)
                    {
                        callback(_animator, _eventArguments[eventName]);
                    }
                }
            }

            _eventStates[eventName] = value;
        }

        foreach (var hash in _hashedTriggers)
        {
            // Any listed bool found true is cleared here, so a true value lasts at most until this
            // frame's LateUpdate.
            if (_animator.GetBool(hash))
            {
                _animator.SetBool(hash, false);
            }
        }
    }

    public void AddEventListener(string parameterName, System.Action<Animator, AnimationEvent> callback)
    {
        System.Action<Animator, AnimationEvent> existingCallback = null;

        if (_eventCallbacks.TryGetValue(parameterName, out existingCallback))
        {
            // Delegates are combined, so adding the same callback twice makes it run twice per
            // firing.
            _eventCallbacks[parameterName] = existingCallback + callback;
        }
        else
        {
            _eventCallbacks[parameterName] = callback;
        }
    }

    public void RemoveEventListener(string parameterName, System.Action<Animator, AnimationEvent> callback)
    {
        System.Action<Animator, AnimationEvent> existingCallback = null;

        if (_eventCallbacks.TryGetValue(parameterName, out existingCallback))
        {
            _eventCallbacks[parameterName] = existingCallback - callback;
        }
    }
}
