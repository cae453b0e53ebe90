/*
 * UnityEvent with a Collision argument, serializable so listeners can be set in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Ellerel.Utility.CustomStructure
{
    [System.Serializable]
    class CustomCollisionEvent : UnityEvent<Collision>
    {

    }
}
