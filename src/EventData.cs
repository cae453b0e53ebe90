/*
 * Base asset for animation events: subclasses supply a function name and an argument string, both
 * empty here, and each asset keeps a hidden list of named object references.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class EventData : ScriptableObject
{
    [HideInInspector]
    public List<ReferenceEventDataInfo> references = new List<ReferenceEventDataInfo>();

    public virtual string functionName
    {
        get { return string.Empty; }
    }

    public virtual string argument
    {
        get { return string.Empty; }
    }
}

[Serializable]
public class ReferenceEventDataInfo
{
    public string name;
    public GameObject refObject;

    public ReferenceEventDataInfo(string n, GameObject o)
    {
        name = n;
        refObject = o;
    }
}
