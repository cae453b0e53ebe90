using System;
using UnityEngine;

/// <summary>
/// Passes this object's trigger entries on to code: OnTriggerEnterEvent gets this object's
/// collider and the collider that entered it.
/// </summary>
public class TriggerEvent : MonoBehaviour
{
    public event Action<Collider, Collider> OnTriggerEnterEvent;

    private Collider _collider;

    private void Awake()
    {
        _collider = GetComponent<Collider>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (OnTriggerEnterEvent != null)
        {
            OnTriggerEnterEvent(_collider, other);
        }
    }
}
