/*
 * Forwards Unity's trigger enter, stay and exit callbacks to three events set in the inspector,
 * passing along the other collider. It also tracks which colliders have entered but not yet
 * exited.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ellerel.Utility.CustomStructure;

/// <summary>
/// 當GameObject碰撞時，會丟出對應的message
/// </summary>
public class TriggerMessenger : MonoBehaviour
{
    [SerializeField] private bool _showEnterColliders;
    /// <summary>
    /// Inspector snapshot of the tracked list, refreshed only on enter and exit while
    /// _showEnterColliders is set.
    /// </summary>
    [SerializeField] private Collider[] _debugEnterColliders;

    [SerializeField] private CustomTriggerEvent _onTriggerEnter;
    [SerializeField] private CustomTriggerEvent _onTriggerStay;
    [SerializeField] private CustomTriggerEvent _onTriggerExit;


    /// <summary>
    /// A collider that enters twice without exiting appears twice; each exit removes one
    /// occurrence, and removing an absent one does nothing.
    /// </summary>
    IList<Collider> _enterColliderList = new List<Collider>();

    Collider _collider;

    private void Awake()
    {
        _collider = GetComponent<Collider>();
    }

    private void OnTriggerEnter(Collider other)
    {
        _enterColliderList.Add(other);

        if(_showEnterColliders) {
            Debug_UpdateaEnterCollidersArray();
        }

        _onTriggerEnter.Invoke(other);
    }

    private void OnTriggerStay(Collider other)
    {
        _onTriggerStay.Invoke(other);
    }

    private void OnTriggerExit(Collider other)
    {
        _enterColliderList.Remove(other);

        if (_showEnterColliders) {
            Debug_UpdateaEnterCollidersArray();
        }

        _onTriggerExit.Invoke(other);
    }

    void Debug_UpdateaEnterCollidersArray()
    {
        _debugEnterColliders = _enterColliderList.ToArray();
    }
}
