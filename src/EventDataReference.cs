/*
 * Keeps the event assets in a serialized list and, for each event, a duplicate-free list of the
 * places that use it. Those usage lists live in a plain Dictionary, which Unity does not
 * serialize. EventDataReference pairs a game object with an animation clip name.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventDataCollection : ScriptableObject
{
    public List<EventData> events = new List<EventData>();

    private Dictionary<EventData, List<EventDataReference>> references =
        new Dictionary<EventData, List<EventDataReference>>();

    public void AddReference(EventData e, EventDataReference refrence)
    {
        // Creates the event's list the first time a reference is added.
        if (!references.ContainsKey(e)) references[e] = new List<EventDataReference>();
        if (!references[e].Contains(refrence))
        {
            references[e].Add(refrence);
        }
    }

    /// <summary>
    /// Removing a reference from an event that has no list, or a reference that is not in its list,
    /// does nothing.
    /// </summary>
    public void RemoveRefernce(EventData e, EventDataReference refrence)
    {
        if (references.ContainsKey(e)) references[e].Remove(refrence);
    }
}

public class EventDataReference
{
    public GameObject gameObject;
    public string animationClipName;
}
